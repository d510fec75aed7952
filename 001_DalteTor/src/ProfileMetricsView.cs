/*
 * Fills four popup lists (age, height, weight, gender) with fixed choices in Start and reads the
 * chosen entries back as profile numbers. useDefaultValues decides whether each list starts on a
 * preset value or on the active profile's value. The getters parse the same string formats that
 * setup writes. Each getter falls back to a Profile default when its list is not found.
 * OptionsScreen calls the getters when saving.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class ProfileMetricsView : MonoBehaviour
{
    /// <summary>
    /// When true, the lists show the presets 30, 1.60m, 65 kg and Male instead of the profile's
    /// values.
    /// </summary>
    public bool useDefaultValues = true;

    void Start()
    {
        SetupComboBoxes();
    }
    
    private void SetupComboBoxes()
    {
        // Age
        UIPopupScrollList ageBox = GUIHelper.FindWidgetByName<UIPopupScrollList>(transform, "ComboBox_Age/Popup List");
        if (ageBox != null)
        {
            List<string> ageVals = new List<string>();
            // The upper bound is exclusive, giving ages 5 to 74 (70 entries).
            for (int i = 5; i < 75; ++i)
            {
                ageVals.Add(i.ToString());
            }            
            ageBox.items = ageVals;

            if (useDefaultValues)
            {
                ageBox.selection = "30";
            }
            else
            {
                ageBox.selection = Singleton<ProfileManager>.Instance.ActiveProfile.Age.ToString();
            }
        }

        // Height
        UIPopupScrollList heightBox = GUIHelper.FindWidgetByName<UIPopupScrollList>(transform, "ComboBox_Height/Popup List");
        if (heightBox != null)
        {
            List<string> heightVals = new List<string>();
            float hMin = 1.20f;
            float hMax = 2.10f;
            // Profile height is in centimetres; dividing by 100 makes it comparable with the metre
            // entries.
            float profileMetersHeight = Singleton<ProfileManager>.Instance.ActiveProfile.Height/100.0f;
            float smallestRange = float.MaxValue;
            string closest = string.Empty;
            // Each entry has two decimals and an m suffix, the form GetHeight parses. The loop
            // tracks the entry nearest the profile height: 173 cm gives 1.73, which is 0.02 from
            // 1.75 and 0.03 from 1.70, so 1.75m wins. The strict less-than keeps the earlier,
            // lower entry on an exact tie.
            for (float i = hMin; i <= hMax; i += 0.05f)
            {
                heightVals.Add(i.ToString("F2") + "m");
                float range = Mathf.Abs(profileMetersHeight - i);
                if (range < smallestRange)
                {
                    smallestRange = range;
                    closest = heightVals[heightVals.Count-1];
                }
            }

            heightBox.items = heightVals;

            if (useDefaultValues)
            {
                heightBox.selection = "1.60m";
            }
            else
            {
                heightBox.selection = closest;
            }
        }

        // Weight
        UIPopupScrollList weightBox = GUIHelper.FindWidgetByName<UIPopupScrollList>(transform, "ComboBox_Weight/Popup List");
        if (weightBox != null)
        {
            List<string> weightVals = new List<string>();
            int wMin = 40;
            int wMax = 130;
            // 40 to 130 inclusive (91 entries), each written as a number followed by kg, which
            // matches the regex in GetWeight.
            for (int i = wMin; i <= wMax; ++i)
            {
                weightVals.Add(i + " kg");
            }
            weightBox.items = weightVals;

            if (useDefaultValues)
            {
                weightBox.selection = "65 kg";
            }
            else
            {
                // Built with the same format as the entries, so it matches one of them.
                weightBox.selection = Singleton<ProfileManager>.Instance.ActiveProfile.Weight.ToString() + " kg";
            }
        }
        
        // Gender.
        UIPopupScrollList genderBox = GUIHelper.FindWidgetByName<UIPopupScrollList>(transform, "ComboBox_Gender/Popup List");
        if (genderBox != null)
        {
            // Male must stay at index 0 and Female at index 1, because both branches below pick by
            // index.
            List<string> genderVals = new List<string>(new string[] {"Male", "Female"});
            genderBox.items = genderVals;

            if (useDefaultValues)
            {
                genderBox.selection = genderVals[0];
            }
            else
            {
                if (Singleton<ProfileManager>.Instance.ActiveProfile.Male)
                {
                    genderBox.selection = genderVals[0];
                }
                else
                {
                    genderBox.selection = genderVals[1];
                }
            }
        }
    }

    public int GetAge()
    {
        UIPopupScrollList ageBox = GUIHelper.FindWidgetByName<UIPopupScrollList>(transform, "ComboBox_Age/Popup List");
        if (ageBox != null)
        {
            // Age entries are bare numbers such as "30", so they parse directly.
            return int.Parse(ageBox.selection);
        }

        return Profile.DEFAULT_AGE;
    }

    public int GetHeight()
    {
        UIPopupScrollList heightBox = GUIHelper.FindWidgetByName<UIPopupScrollList>(transform, "ComboBox_Height/Popup List");
        if (heightBox != null)
        {
            // Cuts at the last "m", so "1.75m" parses as 1.75 and becomes 175 cm.
            string heightVal = heightBox.selection.Substring(0, heightBox.selection.LastIndexOf("m"));
            float h = float.Parse(heightVal);
            // Rounding instead of casting keeps a product that float error puts a hair under a
            // whole number at that whole number.
            return Mathf.RoundToInt(h * 100); // m to cm
        }

        return Profile.DEFAULT_HEIGHT;
    }

    public int GetWeight()
    {
        UIPopupScrollList weightBox = GUIHelper.FindWidgetByName<UIPopupScrollList>(transform, "ComboBox_Weight/Popup List");
        if (weightBox != null)
        {
            // Takes the first run of digits, so "65 kg" gives "65".
            string numVal = Regex.Match(weightBox.selection, @"\d+").Value;
            return int.Parse(numVal);
        }

        return Profile.DEFAULT_WEIGHT;
    }

    public bool IsMale()
    {
        UIPopupScrollList genderBox = GUIHelper.FindWidgetByName<UIPopupScrollList>(transform, "ComboBox_Gender/Popup List");
        if (genderBox != null)
        {
            // Any selection other than exactly "Male" counts as female; a missing list counts as
            // male.
            if (genderBox.selection == "Male")
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        return true;
    }
}
