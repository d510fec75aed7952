/*
 * Loads the active profile's options into four numeric up-down controls and tags each one, so that
 * a single change handler can tell them apart. Music volume is applied live while the player edits
 * it. Three tabs each show one panel, and a tab press hides all panels before showing the matching
 * one. Save copies the control values, the body metrics from a ProfileMetricsView and a child
 * component's settings into the profile, then persists it and goes back. Cancel goes back without
 * saving and restores the music volume that was changed live.
 */
using UnityEngine;


[AddComponentMenu("Scripts/GUI/Options/Options Screen")]
public class OptionsScreen : MenuScreenBase
{
    /// <summary>
    /// Found under this screen in Start. Each up-down control joins it, and when it is null no
    /// control is hooked to the change handler.
    /// </summary>
    private UIFocusGroup optionsFocusGroup = null;

    /// <summary>
    /// Found once in Start. The live volume change and Cancel both skip the music update when it is
    /// null.
    /// </summary>
    private MusicManager musicManager = null;

    /// <summary>
    /// OnChangeTab compares these by reference to decide which panel to show.
    /// </summary>
    private UISelectableBox generalTabBox = null;
    private UISelectableBox personalDataTabBox = null;
    private UISelectableBox facebookTabBox = null;

    private UISelectableBox webPageBox = null;

    private UISelectableBox saveBox = null;
    private UISelectableBox cancelBox = null;

    private void Start()
    {
        Init();

        SetupCommonGUI("Options");
        SetUpBackButton(true, "Main_Menu_Scene");

        // Controls start from the saved profile values. Each set clamps and fires ValueChanged,
        // but the handler is attached only further down, so the music volume is not touched here.
        SetValueForNumericUpDownControl("MusicVolume", Singleton<ProfileManager>.Instance.ActiveProfile.Options.MusicVolume);
        SetValueForNumericUpDownControl("SoundEffectVolume", Singleton<ProfileManager>.Instance.ActiveProfile.Options.SoundEffectsVolume);
        SetValueForNumericUpDownControl("BrightnessLevel", Singleton<ProfileManager>.Instance.ActiveProfile.Options.BrightnessLevel);
        SetValueForNumericUpDownControl("ResistanceLevel", Singleton<ProfileManager>.Instance.ActiveProfile.Options.ResistanceLevel);

        // OnNumericUpDownChanged switches on these tags. Only Music and Sound have a live effect;
        // the other two are only read back on save.
        SetTagForNumericUpDownControl("MusicVolume", "Music");
        SetTagForNumericUpDownControl("SoundEffectVolume", "Sound");
        SetTagForNumericUpDownControl("BrightnessLevel", "Brightness");
        SetTagForNumericUpDownControl("ResistanceLevel", "Resistance");

        // Set up the value converter for resistance levels.
        UINumericUpDown resUD = FindWidgetByName<UINumericUpDown>(transform, "ResistanceLevel");
        if (resUD != null)
        {
            // Assigning the converter re-runs the value setter, so the label is redrawn through
            // the converter at once.
            resUD.ValueConverter = new FloatToResistanceLevelValueConverter();
        }
        
        optionsFocusGroup = GetComponentInChildren<UIFocusGroup>();
        if (optionsFocusGroup != null)
        {
            // Searches the whole scene. Each control found joins the focus group, has its arrows
            // registered with the cursor and reports changes to this screen.
            UINumericUpDown[] upDowns = (UINumericUpDown[])FindObjectsOfType(typeof(UINumericUpDown));
            foreach (UINumericUpDown nud in upDowns)
            {
                optionsFocusGroup.AddControl(nud);
                nud.RegisterButtonsAsContainers(selectionCursor);
                nud.ValueChanged += OnNumericUpDownChanged;
            }
        }

        musicManager = (MusicManager)GameObject.FindObjectOfType(typeof(MusicManager));

        generalTabBox = FindWidgetByName<UISelectableBox>(transform, "GeneralOptionsTab");
        if (generalTabBox != null)
        {
            generalTabBox.OnPressed += OnChangeTab;
        }

        personalDataTabBox = FindWidgetByName<UISelectableBox>(transform, "PersonalOptionsTab");
        if (personalDataTabBox != null)
        {
            personalDataTabBox.OnPressed += OnChangeTab;
        }

        facebookTabBox = FindWidgetByName<UISelectableBox>(transform, "FacebookOptionsTab");
        if (facebookTabBox != null)
        {
            facebookTabBox.OnPressed += OnChangeTab;
        }

        // Only the tab highlight is set here; panel visibility is left as the scene has it.
        SetTabSelection(generalTabBox.gameObject, true);

        webPageBox = FindWidgetByName<UISelectableBox>(transform, "WebButton");
        if (webPageBox != null)
        {
            webPageBox.OnPressed += OpenWebBrowser;
        }

        saveBox = FindWidgetByName<UISelectableBox>(transform, "SaveButton");
        if (saveBox != null)
        {
            saveBox.OnPressed += OnSaveOptions;
        }


        cancelBox = FindWidgetByName<UISelectableBox>(transform, "CancelButton");
        if (cancelBox != null)
        {
            cancelBox.OnPressed += OnCancel;
        }
    }


    public override void OnExiting()
    {
    }

    private void SetValueForNumericUpDownControl(string name, float val)
    {
        UINumericUpDown upDown = FindWidgetByName<UINumericUpDown>(transform, name);
        if (upDown != null)
        {
            upDown.CurrentValue = val;
        }
    }

    private float GetValueFromNumericUpDownControl(string name)
    {
        UINumericUpDown upDown = FindWidgetByName<UINumericUpDown>(transform, name);
        if (upDown != null)
            return upDown.CurrentValue;
        return 0;
    }

    private void SetTagForNumericUpDownControl(string name, string tag)
    {
        UINumericUpDown upDown = FindWidgetByName<UINumericUpDown>(transform, name);
        if (upDown != null)
        {
            upDown.Tag = tag;
        }
    }

    /// <summary>
    /// Divides the value by 100, so 75 becomes a volume of 0.75. Music goes to the MusicManager.
    /// Sound goes into the control's own AudioVolume, so its click plays at the new level.
    /// Brightness and resistance have no live effect.
    /// </summary>
    private void OnNumericUpDownChanged(GameObject go, float floatValue)
    {
        UINumericUpDown upDown = go.GetComponent<UINumericUpDown>();
        if (upDown != null)
        {
            if (upDown.Tag == "Music")
            {
                if (musicManager != null)
                {
                    musicManager.MusicVolume = floatValue / 100.0f;
                }
            }
            else if (upDown.Tag == "Sound")
            {
                upDown.AudioVolume = floatValue / 100.0f;
            }
        }
    }

    private void SaveOptions()
    {
        // The cast truncates, so a control value of 62.9 is stored as 62.
        Singleton<ProfileManager>.Instance.ActiveProfile.Options.MusicVolume = (int)GetValueFromNumericUpDownControl("MusicVolume");
        Singleton<ProfileManager>.Instance.ActiveProfile.Options.SoundEffectsVolume = (int)GetValueFromNumericUpDownControl("SoundEffectVolume");
        Singleton<ProfileManager>.Instance.ActiveProfile.Options.BrightnessLevel = (int)GetValueFromNumericUpDownControl("BrightnessLevel");
        Singleton<ProfileManager>.Instance.ActiveProfile.Options.ResistanceLevel = (int)GetValueFromNumericUpDownControl("ResistanceLevel");

        // GetComponent looks only on this object, unlike the child search below, so metrics are
        // copied only when the view sits here.
        ProfileMetricsView metricsView = GetComponent<ProfileMetricsView>();
        if (metricsView != null)
        {
            Singleton<ProfileManager>.Instance.ActiveProfile.Age = metricsView.GetAge();
            Singleton<ProfileManager>.Instance.ActiveProfile.Height = metricsView.GetHeight();
            Singleton<ProfileManager>.Instance.ActiveProfile.Weight = metricsView.GetWeight();
            Singleton<ProfileManager>.Instance.ActiveProfile.Male = metricsView.IsMale();
        }

        // Runs before SaveActiveProfile below, so anything this child component writes is
        // persisted with the rest.
        OptionsFacebook yuckFB = GetComponentInChildren<OptionsFacebook>();
        if (yuckFB != null)
        {
            yuckFB.SaveOptions();
        }

        // Nothing is persisted until this call; Cancel skips SaveOptions entirely and puts the
        // music volume, changed live, back to the saved one.
        Singleton<ProfileManager>.Instance.SaveActiveProfile();
    }

    private void OpenWebBrowser(object sender)
    {
        // Hands a fixed address to Application.OpenURL; nothing on the screen changes.
        Application.OpenURL("http://www.boxing-store.example/shop/");
    }

    private void OnSaveOptions(object sender)
    {
        // Writes and persists the profile first, then leaves through the base class's GoBack.
        SaveOptions();
        GoBack();
    }

    private void OnCancel(object sender)
    {
        // Only music needs restoring, because it is the one setting applied outside this screen
        // while editing. Sound only changed the control's own click volume.
        if (musicManager != null)
        {
            musicManager.MusicVolume = Singleton<ProfileManager>.Instance.ActiveProfile.Options.MusicVolume / 100.0f;
        }
        GoBack();
    }

    private void OnChangeTab(object sender)
    {
        // Clears every highlight and hides every panel, then turns on the pair that matches the
        // sender. A sender that matches no tab leaves everything hidden.
        SetAllTabsInactive();
        SetAllScreensInactive();

        if (sender == generalTabBox)
        {
            SetTabSelection(generalTabBox.gameObject, true);
            SetGeneralScreenVisible(true);
        }
        else if (sender == personalDataTabBox)
        {
            SetTabSelection(personalDataTabBox.gameObject, true);
            SetPersonalDataVisible(true);
        }
        else if (sender == facebookTabBox)
        {
            SetTabSelection(facebookTabBox.gameObject, true);
            SetFacebookVisible(true);
        }
    }

    private void SetTabSelection(GameObject tabObject, bool selected)
    {
        // A tab object without a UITab component is left unchanged.
        UITab tab = tabObject.GetComponent<UITab>();
        if (tab != null)
        {
            tab.SetSelected(selected);
        }
    }

    private void SetAllTabsInactive()
    {
        SetTabSelection(generalTabBox.gameObject, false);
        SetTabSelection(personalDataTabBox.gameObject, false);
        SetTabSelection(facebookTabBox.gameObject, false);
    }

    private void SetAllScreensInactive()
    {
        SetGeneralScreenVisible(false);
        SetPersonalDataVisible(false);
        SetFacebookVisible(false);
    }

    private void SetGeneralScreenVisible(bool visible)
    {
        // Each call finds the panel by path under this screen; a missing panel is ignored.
        GameObject go = GUIHelper.FindGameObjectByName(transform, "GeneralPanel/GeneralParent");
        if (go != null)
        {
            go.SetActive(visible);
        }
    }

    private void SetPersonalDataVisible(bool visible)
    {
        GameObject go = GUIHelper.FindGameObjectByName(transform, "PersonalDataPanel");
        if (go != null)
        {
            go.SetActive(visible);
        }
    }

    private void SetFacebookVisible(bool visible)
    {
        GameObject go = GUIHelper.FindGameObjectByName(transform, "FacebookPanel");
        if (go != null)
        {
            go.SetActive(visible);
        }
    }
}
