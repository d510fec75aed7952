/*
 * Builds the music-track carousel. TrackDataProvider creates the fixed track list, fills each
 * TrackItem with stats from every profile for the current workout mode, and locks tracks whose
 * venue the active profile lacks. TrackSelectScreen lays one prefab per track along x and keeps a
 * bounded selected index plus an unbounded wrapped index. Each arrow press or timer fire scrolls
 * one step and calls UpdateUI, which refreshes stats, the play button and the neighbour layout.
 * Play hands the chosen track to GameManager and moves on to calibration.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using DalteTor.Net.GestureRecognition;

public class AlbumArtSelector : MonoBehaviour
{
    public Texture indieHero;
    public Texture dubEverythinks;
    public Texture dubLiveOnStreet;
    
    /// <summary>
    /// Swaps this object's UITexture to the inspector texture that matches the given album-art
    /// value.
    /// </summary>
    public void SetAlbumArt(TrackAlbumArt artType)
    {
        UITexture texture = GetComponent<UITexture>();
        if (texture != null)
        {
            // A value with no case leaves the current texture unchanged; with no UITexture on this
            // object the call does nothing.
            switch (artType)
            {
                case TrackAlbumArt.IndieHeroDefault:
                    texture.mainTexture = indieHero;
                    break;
                case TrackAlbumArt.DubFX_EverythinksARipple:
                    texture.mainTexture = dubEverythinks;
                    break;
                case TrackAlbumArt.DubFX_LiveOnTheStreet:
                    texture.mainTexture = dubLiveOnStreet;
                    break;
            }    
        }
    }
}

public class TrackDataProvider
{
    /// <summary>
    /// Matches the fifteen entries GetItems builds.
    /// </summary>
    public static readonly int TRACK_COUNT = 15;
    
    /// <summary>
    /// List order is carousel order: index 0 is the first selected track, and each later entry
    /// starts 375 units further right. Lock flags are read from the active profile when this runs,
    /// so a later unlock shows only in a newly built list.
    /// </summary>
    public List<TrackItem> GetItems()
    {
        List<TrackItem> list = new List<TrackItem>();

        // The first three tracks are never locked.
        TrackItem trackItem_made = new TrackItem("DUB_FX_MADE", "Dub FX", "Made", "Unknown");
        list.Add(trackItem_made);
        UpdateItem(trackItem_made, "DUB_FX_MADE");
        trackItem_made.AlbumArt = TrackAlbumArt.DubFX_EverythinksARipple;

        TrackItem trackItem_eternity = new TrackItem("DUB_FX_ETERNITY", "Dub FX", "Eternity", "Unknown");
        list.Add(trackItem_eternity);
        UpdateItem(trackItem_eternity, "DUB_FX_ETERNITY");
        trackItem_eternity.AlbumArt = TrackAlbumArt.DubFX_EverythinksARipple;

        TrackItem trackItem_flow = new TrackItem("DUB_FX_FLOW", "Dub FX", "Flow", "Unknown");
        list.Add(trackItem_flow);
        UpdateItem(trackItem_flow, "DUB_FX_FLOW");
        trackItem_flow.AlbumArt = TrackAlbumArt.DubFX_EverythinksARipple;

        // No AlbumArt is set here, so this track keeps the enum's default value, as do the other
        // two Toastie Taylor tracks.
        TrackItem trackItem_handsUp = new TrackItem("TOA_TAY_HANDS", "Toastie Taylor", "Hands Up", "Unknown");
        list.Add(trackItem_handsUp);
        UpdateItem(trackItem_handsUp, "TOA_TAY_HANDS");
        // From here on, each group of three tracks is gated on one venue key, so the three unlock
        // together.
        trackItem_handsUp.Locked = !Singleton<ProfileManager>.Instance.ActiveProfile.IsItemUnlocked("venueRetro");
        trackItem_handsUp.LockText = "Buy the Night Club Venue from the shop to unlock.";

        TrackItem trackItem_intentions = new TrackItem("DUB_FX_INTENTIONS", "Dub FX", "Intentions (Mongoose)", "Unknown");
        list.Add(trackItem_intentions);
        UpdateItem(trackItem_intentions, "DUB_FX_INTENTIONS");
        trackItem_intentions.Locked = !Singleton<ProfileManager>.Instance.ActiveProfile.IsItemUnlocked("venueRetro");
        trackItem_intentions.LockText = "Buy the Night Club Venue from the shop to unlock.";
        trackItem_intentions.AlbumArt = TrackAlbumArt.DubFX_EverythinksARipple;

        TrackItem trackItem_step = new TrackItem("DUB_FX_STEP", "Dub FX", "Step On My Trip", "Unknown");
        list.Add(trackItem_step);
        UpdateItem(trackItem_step, "DUB_FX_STEP");
        trackItem_step.Locked = !Singleton<ProfileManager>.Instance.ActiveProfile.IsItemUnlocked("venueRetro");
        trackItem_step.LockText = "Buy the Night Club Venue from the shop to unlock.";
        trackItem_step.AlbumArt = TrackAlbumArt.DubFX_EverythinksARipple;

        TrackItem trackItem_stars = new TrackItem("TOA_TAY_STARS", "Toastie Taylor", "Stars", "Unknown");
        list.Add(trackItem_stars);
        UpdateItem(trackItem_stars, "TOA_TAY_STARS");
        trackItem_stars.Locked = !Singleton<ProfileManager>.Instance.ActiveProfile.IsItemUnlocked("venueDisco");
        trackItem_stars.LockText = "Buy the Disco Gym from the shop to unlock.";

        TrackItem trackItem_future = new TrackItem("DUB_FX_FUTURE", "Dub FX", "Future", "Unknown");
        list.Add(trackItem_future);
        UpdateItem(trackItem_future, "DUB_FX_FUTURE");
        trackItem_future.Locked = !Singleton<ProfileManager>.Instance.ActiveProfile.IsItemUnlocked("venueDisco");
        trackItem_future.LockText = "Buy the Disco Gym Venue from the shop to unlock.";
        trackItem_future.AlbumArt = TrackAlbumArt.DubFX_EverythinksARipple;

        TrackItem trackItem_fly = new TrackItem("DUB_FX_FLY", "Dub FX", "Fly With Me", "Unknown");
        list.Add(trackItem_fly);
        UpdateItem(trackItem_fly, "DUB_FX_FLY");
        trackItem_fly.Locked = !Singleton<ProfileManager>.Instance.ActiveProfile.IsItemUnlocked("venueDisco");
        trackItem_fly.LockText = "Buy the Disco Gym Venue from the shop to unlock.";
        trackItem_fly.AlbumArt = TrackAlbumArt.DubFX_EverythinksARipple;

        TrackItem trackItem_light = new TrackItem("TOA_TAY_SPEEDLIGHT", "Toastie Taylor", "Speed of Light", "Unknown");
        list.Add(trackItem_light);
        UpdateItem(trackItem_light, "TOA_TAY_SPEEDLIGHT");
        trackItem_light.Locked = !Singleton<ProfileManager>.Instance.ActiveProfile.IsItemUnlocked("venueStreet");
        trackItem_light.LockText = "Buy the Street Venue from the shop to unlock.";

        TrackItem trackItem_society = new TrackItem("DUB_FX_SOCIETY", "Dub FX", "Society Gates", "Unknown");
        list.Add(trackItem_society);
        UpdateItem(trackItem_society, "DUB_FX_SOCIETY");
        trackItem_society.Locked = !Singleton<ProfileManager>.Instance.ActiveProfile.IsItemUnlocked("venueStreet");
        trackItem_society.LockText = "Buy the Street Venue from the shop to unlock.";
        trackItem_society.AlbumArt = TrackAlbumArt.DubFX_EverythinksARipple;

        TrackItem trackItem_love = new TrackItem("DUB_FX_LOVE", "Dub FX", "Love Someone", "Unknown");
        list.Add(trackItem_love);
        UpdateItem(trackItem_love, "DUB_FX_LOVE");
        trackItem_love.Locked = !Singleton<ProfileManager>.Instance.ActiveProfile.IsItemUnlocked("venueStreet");
        trackItem_love.LockText = "Buy the Street Venue from the shop to unlock.";
        trackItem_love.AlbumArt = TrackAlbumArt.DubFX_EverythinksARipple;
        
        TrackItem trackItem_soothe = new TrackItem("DUB_FX_SOOTHE", "Dub FX", "Soothe Your Pain", "Unknown");
        list.Add(trackItem_soothe);
        UpdateItem(trackItem_soothe, "DUB_FX_SOOTHE");
        trackItem_soothe.Locked = !Singleton<ProfileManager>.Instance.ActiveProfile.IsItemUnlocked("venueDubFX");
        trackItem_soothe.LockText = "Buy the DubFX Festival Venue from the shop to unlock.";
        trackItem_soothe.AlbumArt = TrackAlbumArt.DubFX_EverythinksARipple;

        TrackItem trackItem_rude = new TrackItem("DUB_FX_RUDE", "Dub FX", "Rude Boy", "Unknown");
        list.Add(trackItem_rude);
        UpdateItem(trackItem_rude, "DUB_FX_RUDE");
        trackItem_rude.Locked = !Singleton<ProfileManager>.Instance.ActiveProfile.IsItemUnlocked("venueDubFX");
        trackItem_rude.LockText = "Buy the DubFX Festival Venue from the shop to unlock.";
        trackItem_rude.AlbumArt = TrackAlbumArt.DubFX_LiveOnTheStreet;

        TrackItem trackItem_rain = new TrackItem("DUB_FX_RAIN", "Dub FX", "The Rain Is Gone", "Unknown");
        list.Add(trackItem_rain);
        UpdateItem(trackItem_rain, "DUB_FX_RAIN");
        trackItem_rain.Locked = !Singleton<ProfileManager>.Instance.ActiveProfile.IsItemUnlocked("venueDubFX");
        trackItem_rain.LockText = "Buy the DubFX Festival Venue from the shop to unlock.";
        trackItem_rain.AlbumArt = TrackAlbumArt.DubFX_EverythinksARipple;
        
        return list;
    }

    /// <summary>
    /// Resets the stats before summing, so a second call does not double the totals. Every profile
    /// slot is scanned, but only entries for GameManager's current workout mode count. The active
    /// profile feeds the totals and personal bests, while all profiles compete for the top score.
    /// </summary>
    private void UpdateItem(TrackItem trackItem, string trackIDString)
    {
        trackItem.TotalScore = 0;
        trackItem.TotalTime = 0;
        trackItem.PersonalBest = 0;
        trackItem.TotalCalories = 0f;
        trackItem.BestAccuracy = 0;
        trackItem.BestScoreAcrossProfiles = 0;
        trackItem.BestPlayerAcrossProfiles = string.Empty;
        for (int i = 0; i < Singleton<ProfileManager>.Instance.MaxProfiles; i++)
        {
            Profile profile = Singleton<ProfileManager>.Instance.GetProfile(i);
            ProfileTrack profileTrack = profile.GetTrackByIDString(trackIDString);
            foreach (ProfileTrackModeStats trackModeStats in profileTrack.TrackModeStats)
            {
                if (trackModeStats.WorkoutMode == Singleton<GameManager>.Instance.CurrentWorkoutMode)
                {
                    if (profile == Singleton<ProfileManager>.Instance.ActiveProfile)
                    {
                        trackItem.TotalScore += trackModeStats.TotalScore;
                        // Seconds are truncated per entry before summing, so entries of 10.9 s and
                        // 20.9 s add up to 30, not 31.
                        trackItem.TotalTime += (int)trackModeStats.TotalTimeSeconds;
                        if (trackModeStats.BestScore > trackItem.PersonalBest)
                        {
                            trackItem.PersonalBest = trackModeStats.BestScore;
                        }
                        trackItem.TotalCalories += trackModeStats.TotalCalories;
                        if (trackModeStats.BestAccuracy > trackItem.BestAccuracy)
                        {
                            trackItem.BestAccuracy = trackModeStats.BestAccuracy;
                        }
                    }

                    // The strict comparison keeps the earlier profile on a tie: if slots 0 and 2
                    // both have 500, slot 0's name stays. If no score is above 0, the name stays
                    // empty and UpdateUI shows "Not Played".
                    if (trackModeStats.BestScore > trackItem.BestScoreAcrossProfiles)
                    {
                        trackItem.BestScoreAcrossProfiles = trackModeStats.BestScore;
                        trackItem.BestPlayerAcrossProfiles = profile.Name;
                    }
                }
            }
        }
    }
}

/// <summary>
/// Data record for one carousel entry: identity and display text, the active profile's stats, the
/// cross-profile top score and lock state.
/// </summary>
public class TrackItem
{
    /// <summary>
    /// Sets every stat to 0, all text to empty and Locked to false; AlbumArt is not set and keeps
    /// its default.
    /// </summary>
    public TrackItem(string trackID)
    {
        TotalScore = 0;
        PersonalBest = 0;
        TotalTime = 0;
        TotalCalories = 0f;
        BestAccuracy = 0;
        TrackID = trackID;
        ArtistName = string.Empty;
        TrackName = string.Empty;
        AlbumName = string.Empty;
        BestScoreAcrossProfiles = 0;
        BestPlayerAcrossProfiles = string.Empty;
        Locked = false;
        LockText = string.Empty;
    }

    /// <summary>
    /// Chains to the single-argument constructor for the defaults, then fills in the display text.
    /// </summary>
    public TrackItem(string trackID, string artistName, string trackName, string albumName)
        : this(trackID)
    {
        TrackID = trackID;
        ArtistName = artistName;
        TrackName = trackName;
        AlbumName = albumName;
    }
    
    /// <summary>
    /// Fixed after construction; TrackSelected uses it to look up the profile's track data.
    /// </summary>
    public string TrackID
    {
        get;
        private set;
    }

    public string ArtistName
    {
        get;
        set;
    }

    public string TrackName
    {
        get;
        set;
    }

    public string AlbumName
    {
        get;
        set;
    }

    public int TotalScore
    {
        get;
        set;
    }

    public int PersonalBest
    {
        get;
        set;
    }

    public int TotalTime
    {
        get;
        set;
    }

    public float TotalCalories
    {
        get;
        set;
    }

    public int BestAccuracy
    {
        get;
        set;
    }

    public int BestScoreAcrossProfiles
    {
        get;
        set;
    }

    public string BestPlayerAcrossProfiles
    {
        get;
        set;
    }

    public bool Locked
    {
        get;
        set;
    }

    public string LockText
    {
        get;
        set;
    }

    public TrackAlbumArt AlbumArt
    {
        get;
        set;
    }
}

[AddComponentMenu("Scripts/GUI/Track Select Screen/Track Select Screen")]
public class TrackSelectScreen : MenuScreenBase
{
    public GameObject trackPrefab;
    public GameObject textParent;
    public MenuScroller trackScroller;
    public UISelectableBox upButton;
    public UISelectableBox downButton;
    public UISelectableBox trackConfirmRegion;

    private UISelectableBox playButton;
    /// <summary>
    /// Always in 0..trackList.Count-1. It indexes both trackList and listObjects, which share the
    /// same order.
    /// </summary>
    private int selectedMenuItemIndex;
    /// <summary>
    /// Counts net scroll steps without wrapping and may go negative. The scroller's x target is
    /// -wrapped × 375, so wrapped 3 gives -1125.
    /// </summary>
    private int wrappedSelectedMenuItemIndex;
    /// <summary>
    /// Horizontal spacing between carousel items, in the scroller's local units.
    /// </summary>
    private float distanceBetweenMenuItems = 375;
    /// <summary>
    /// Chooses which way the timer's Fire handler scrolls.
    /// </summary>
    private bool scrollDown = true;
    public float scrollTimeout = 1.0f;

    private List<TrackItem> trackList = new List<TrackItem>();
    private List<GameObject> listObjects = new List<GameObject>();

    /// <summary>
    /// Advanced from Update every frame; each Fire scrolls one step.
    /// </summary>
    private Timer arrowSelectionScrollTimeout = new Timer();
    
	// Use this for initialization
	void Start ()
    {
        Init();
        SetupCommonGUI("Music Track Select");
        SetUpBackButton(true, "Workout_Select_Scene");
        // Must run before UpdateUI, which reads trackList at the selected index.
        SetUpTracks();
        UpdateUI();

        if (upButton != null)
        {
            upButton.OnPressed += OnArrowPressed;
        }
        if (downButton != null)
        {
            downButton.OnPressed += OnArrowPressed;
        }
        
        if (selectionCursor != null)
        {
            // Lets the selection cursor treat both arrows and the confirm region as targets.
            selectionCursor.RegisterContainer(upButton);
            selectionCursor.RegisterContainer(downButton);
            selectionCursor.RegisterContainer(trackConfirmRegion);
        }
        
        playButton = GUIHelper.FindWidgetByName<UISelectableBox>(transform, "PlaySongButton");
        if (playButton != null)
        {
            playButton.OnPressed += OnPlayPressed;
        }

        arrowSelectionScrollTimeout.Fire += OnArrowSelectionScrollFire;
	}

	// Update is called once per frame
	void Update ()
    {        
        arrowSelectionScrollTimeout.Update();
	}
    
    /// <summary>
    /// Builds the track list and one prefab per track, in list order, so listObjects[i] always
    /// shows trackList[i].
    /// </summary>
    private void SetUpTracks()
    {
        TrackDataProvider dataProvider = new TrackDataProvider();
        trackList = dataProvider.GetItems();
        
        if (trackScroller != null && trackPrefab != null)
        {
            for (int i = 0; i < trackList.Count; i++)
            {
                GameObject trackObject = NGUITools.AddChild(trackScroller.gameObject, trackPrefab);
                trackObject.transform.parent = trackScroller.transform;
                // Item i starts at x = 375 × i. Items reached by wrapping past either end are
                // moved later by PositionLeft and PositionRight.
                trackObject.transform.localPosition = new Vector3(distanceBetweenMenuItems * i, 0, 0);
                listObjects.Add(trackObject);
                
                int stars = 0;
                // Thresholds are tested from the highest down, so the best one met wins; below
                // LOW_PERCENTAGE the track gets no stars.
                if (trackList[i].BestAccuracy >= Gameplay.BeatTrackHandler.HIGH_PERCENTAGE)
                {
                    stars = 3;   
                }
                else if (trackList[i].BestAccuracy >= Gameplay.BeatTrackHandler.MEDIUM_PERCENTAGE)
                {
                    stars = 2;
                }
                else if (trackList[i].BestAccuracy >= Gameplay.BeatTrackHandler.LOW_PERCENTAGE)
                {
                    stars = 1;   
                }

                // A locked track shows its lock message instead of stars.
                if (trackList[i].Locked)
                {
                    UpdateLocked(trackObject, trackList[i].LockText);
                }
                else
                {
                    UpdateStars(trackObject, stars);
                }

                AlbumArtSelector albumArtSelector = trackObject.GetComponentInChildren<AlbumArtSelector>();
                if (albumArtSelector != null)
                {
                    albumArtSelector.SetAlbumArt(trackList[i].AlbumArt);    
                }
            }
        }
        
        // Keeps the scroller's x and y but sets its z to -50; PositionLeft and PositionRight copy
        // this y and z onto the items they move.
        trackScroller.transform.localPosition = new Vector3(trackScroller.transform.localPosition.x, trackScroller.transform.localPosition.y, -50);
    }

    /// <summary>
    /// Refreshes everything that depends on the selected track. It runs once at start and after
    /// every scroll, and ends by re-laying out the neighbours.
    /// </summary>
    private void UpdateUI()
    {
        TrackItem trackItem = trackList[selectedMenuItemIndex];

        UpdateUIStat(this.FindWidgetByName<UIParent>(textParent.transform, "PersonalBest"), trackItem.PersonalBest, false);
        UpdateUIStat(this.FindWidgetByName<UIParent>(textParent.transform, "TotalScore"), trackItem.TotalScore, false);
        UpdateUIStat(this.FindWidgetByName<UIParent>(textParent.transform, "TotalTime"), trackItem.TotalTime, true);
        // Calories are truncated to a whole number for display, so 12.9 shows as 12.
        UpdateUIStat(this.FindWidgetByName<UIParent>(textParent.transform, "TotalCalories"), (int)trackItem.TotalCalories, false);

        UILabel labelTrackInfo = this.FindWidgetByName<UILabel>(transform, "TrackInfoLabel");
        if (labelTrackInfo != null)
        {
            labelTrackInfo.text = string.Format("{0} - {1}", trackItem.TrackName.ToUpper(), trackItem.ArtistName.ToUpper());
        }
        
        GameObject topScoringParent = GUIHelper.FindGameObjectByName(transform, "Panel/StatsRegion/TopScoringParent");
        if (topScoringParent != null)
        {
            UILabel labelProfileName = GUIHelper.FindWidgetByName<UILabel>(topScoringParent.transform, "Label_ProfileName");
            if (labelProfileName != null)
            {
                // A top score of 0 means no profile has scored on this track in this mode.
                if (trackItem.BestScoreAcrossProfiles > 0)
                {
                    labelProfileName.text = trackItem.BestPlayerAcrossProfiles;
                }
                else
                {
                    labelProfileName.text = "Not Played";
                }
            }

            UILabel labelScore = GUIHelper.FindWidgetByName<UILabel>(topScoringParent.transform, "Label_Score");
            if (labelScore != null)
            {
                if (trackItem.BestScoreAcrossProfiles > 0)
                {
                    labelScore.gameObject.SetActive(true);
                    // N0 formats with group separators and no decimals, so 12345 shows as 12,345
                    // in an English culture.
                    labelScore.text = trackItem.BestScoreAcrossProfiles.ToString("N0");     
                }
                else
                {
                    labelScore.gameObject.SetActive(false);
                }
            }
        }

        if (playButton != null)
        {
            UISprite playButtonSprite = playButton.GetComponentInChildren<UISprite>();
            UILabel playButtonLabel = playButton.GetComponentInChildren<UILabel>();
            if (playButtonSprite != null)
            {
                // TrackSelected does not check Locked itself, so keeping locked tracks from
                // starting relies on this disabled, quarter-opacity button.
                if (trackItem.Locked)
                {
                    playButton.SetEnabled(false);
                    playButtonSprite.alpha = 0.25f;
                    playButtonLabel.alpha = 0.25f;
                    playButtonLabel.text = "LOCKED";
                }
                else
                {
                    playButton.SetEnabled(true);
                    playButtonSprite.alpha = 1f;
                    playButtonLabel.alpha = 1f;
                    playButtonLabel.text = "PLAY SONG";
                }
            }
        }

        UpdateVisuals();
    }

    /// <summary>
    /// Hides the stat's parent for a negative value. Otherwise it shows the parent and writes
    /// either minutes:seconds or a grouped number into its Value label.
    /// </summary>
    private void UpdateUIStat(UIParent statParent, int val, bool isTime)
    {
        if (statParent != null)
        {
            if (val < 0)
            {
                statParent.gameObject.SetActive(false);
            }
            else
            {
                statParent.gameObject.SetActive(true);
                UILabel label = this.FindWidgetByName<UILabel>(statParent.transform, "Value");
                if (label != null)
                {
                    if (isTime)
                    {
                        TimeSpan t = TimeSpan.FromSeconds(val);
                        // Minutes are not folded into hours: 3725 seconds gives TotalMinutes
                        // 62.08, which shows as 62:05.
                        label.text = string.Format("{0:00}:{1:00}", (int)t.TotalMinutes, t.Seconds);
                    }
                    else
                    {
                        label.text = val.ToString("N0");
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Moves one step right, then maps the wrapped index onto 0..Count-1. The negative branch is
    /// needed because C#'s % keeps the dividend's sign. With 15 tracks, wrapped -1 gives temp -1
    /// and so index 14, and wrapped -15 gives temp 0 and index 0.
    /// </summary>
    private void ScrollDown()
    {
        wrappedSelectedMenuItemIndex++;

        if (wrappedSelectedMenuItemIndex >= 0)
        {
            selectedMenuItemIndex = wrappedSelectedMenuItemIndex % trackList.Count;
        }
        else
        {
            int temp = wrappedSelectedMenuItemIndex % trackList.Count;
            if (temp == 0)
            {
                selectedMenuItemIndex = 0;
            }
            else
            {
                selectedMenuItemIndex = trackList.Count + temp;
            }
        }
        
        // The target -wrapped × 375 centres whatever item sits at x = wrapped × 375. Past either
        // end of the list, that item is the neighbour UpdateVisuals moved there on the previous
        // step.
        trackScroller.ScrollTo(new Vector3(-wrappedSelectedMenuItemIndex * distanceBetweenMenuItems, trackScroller.transform.localPosition.y, trackScroller.transform.localPosition.z));
        UpdateUI();
    }
    
    /// <summary>
    /// Mirror of ScrollDown, one step left; with 15 tracks, going up from wrapped 0 reaches -1 and
    /// selects index 14, the last track.
    /// </summary>
    private void ScrollUp()
    {
        wrappedSelectedMenuItemIndex--;
        
        if (wrappedSelectedMenuItemIndex >= 0)
        {
            selectedMenuItemIndex = wrappedSelectedMenuItemIndex % trackList.Count;
        }
        else
        {
            int temp = wrappedSelectedMenuItemIndex % trackList.Count;
            if (temp == 0)
            {
                selectedMenuItemIndex = 0;
            }
            else
            {
                selectedMenuItemIndex = trackList.Count + temp;
            }
        }

        trackScroller.ScrollTo(new Vector3(-wrappedSelectedMenuItemIndex * distanceBetweenMenuItems, trackScroller.transform.localPosition.y, trackScroller.transform.localPosition.z));
        UpdateUI();
    }
    
    private void OnArrowPressed(object sender)
    {
        // Senders are matched by reference against the two arrow boxes; any other sender is
        // ignored.
        if (sender == upButton)
        {
            ScrollUp();    
        }
        else if (sender == downButton)
        {
            ScrollDown();    
        }
    }

    private void OnPlayPressed(object sender)
    {
        TrackSelected();
    }

    private void OnArrowSelectionScrollFire()
    {
        if (scrollDown)
        {
            ScrollDown();
        }
        else 
        {
            ScrollUp();
        }
    }
    
    /// <summary>
    /// Walks listObjects with i following trackList order. The selected item goes to full scale,
    /// every other item shrinks to 0.8 with its overlay shown, and only the two neighbours keep a
    /// visible foreground. Neighbours move beside the current wrapped position, which is how the
    /// carousel loops. Each scroll moves one step, so the newly selected item was already placed
    /// there as a neighbour.
    /// </summary>
    private void UpdateVisuals()
    {
        int i = 0;
        foreach (GameObject trackObject in listObjects)
        {
            UISprite selectorSprite = GUIHelper.FindWidgetByName<UISprite>(trackObject.transform, "SSprite_Overlay");
            
            if (i == selectedMenuItemIndex)
            {
                trackObject.transform.localScale = Vector3.one;
                if (selectorSprite != null)
                {
                    TrackItem trackItem = trackList[selectedMenuItemIndex];
                    if (!trackItem.Locked)
                    {
                        // A locked selected track keeps its overlay in whatever state it already
                        // had.
                        selectorSprite.gameObject.SetActive(false);    
                    }
                }
            }
            else
            {
                trackObject.transform.localScale = new Vector3(0.8f, 0.8f, 1);
                GameObject foregroundParent = GUIHelper.FindGameObjectByName(trackObject.transform, "ForegroundParent");
    
                if (selectorSprite != null)
                {
                    selectorSprite.gameObject.SetActive(true);
                }

                // To handle track list wrapping
                if (selectedMenuItemIndex == 0 && i == (trackList.Count - 1))
                {
                    // With the first track selected, the last one becomes its left neighbour; with
                    // the last selected, the first becomes its right neighbour.
                    PositionLeft(trackObject);
                    foregroundParent.SetActive(true);
                }
                else if (i == selectedMenuItemIndex - 1)
                {
                    PositionLeft(trackObject);
                    foregroundParent.SetActive(true);
                }
                else if (selectedMenuItemIndex == (trackList.Count - 1) && i == 0)
                {
                    PositionRight(trackObject);
                    foregroundParent.SetActive(true);
                }
                else if (i == selectedMenuItemIndex + 1)
                {
                    PositionRight(trackObject);
                    foregroundParent.SetActive(true);
                }
                else
                {                    
                    // Items more than one step away have their foreground hidden.
                    if (foregroundParent != null)
                    {
                        foregroundParent.SetActive(false);
                    }
                }

            }
            i++;
        }
    }

    /// <summary>
    /// Places the item one slot left of the current wrapped position. Both branches give (wrapped −
    /// 1) × 375; for wrapped -1, either form yields -750.
    /// </summary>
    private void PositionLeft(GameObject go)
    {
        float newPosX = (wrappedSelectedMenuItemIndex - 1) * distanceBetweenMenuItems;
        if (wrappedSelectedMenuItemIndex < 0)
        {
            newPosX = ((-wrappedSelectedMenuItemIndex) + 1) * -distanceBetweenMenuItems;
        }
        go.transform.localPosition = new Vector3(newPosX, trackScroller.transform.localPosition.y, trackScroller.transform.localPosition.z);
    }

    /// <summary>
    /// Places the item one slot right, at (wrapped + 1) × 375; with 15 tracks and wrapped 14, item
    /// 0 moves to 5625.
    /// </summary>
    private void PositionRight(GameObject go)
    {
        float newPosX = (wrappedSelectedMenuItemIndex + 1) * distanceBetweenMenuItems;
        go.transform.localPosition = new Vector3(newPosX, trackScroller.transform.localPosition.y, trackScroller.transform.localPosition.z);
    }
    
    /// <summary>
    /// Shows the prefab's Locked child with the given message and hides its stars; missing children
    /// are skipped.
    /// </summary>
    private void UpdateLocked(GameObject trackObject, string lockedText)
    {
        GameObject lockedObject = GUIHelper.FindGameObjectByName(trackObject.transform, "Locked");
        if (lockedObject != null)
        {
            lockedObject.SetActive(true);
            UILabel label = GUIHelper.FindWidgetByName<UILabel>(lockedObject.transform, "Label_LockText");
            if (label != null)
            {
                label.text = lockedText;
            }
        }
        
        GameObject starsObject = GUIHelper.FindGameObjectByName(trackObject.transform, "Stars");
        if (starsObject != null)
        {
            starsObject.SetActive(false);
        }
    }
    
    /// <summary>
    /// Lights the stars cumulatively from the left: 2 shows the left and middle stars and hides the
    /// right one, and 0 hides all three.
    /// </summary>
    private void UpdateStars(GameObject trackObject, int stars)
    {
        GameObject starRight = GUIHelper.FindGameObjectByName(trackObject.transform, "Stars/RightStar/Sprite_Star");
        if (stars == 3)
        {
            if (starRight != null)
            {
                starRight.SetActive(true);
            }
        }
        else
        {
            if (starRight != null)
            {
                starRight.SetActive(false);
            }
        }
        
        GameObject starMiddle = GUIHelper.FindGameObjectByName(trackObject.transform, "Stars/MiddleStar/Sprite_Star");
        if (stars >= 2)
        {
            if (starMiddle != null)
            {
                starMiddle.SetActive(true);
            }
        }
        else
        {
            if (starMiddle != null)
            {
                starMiddle.SetActive(false);
            }
        }
        
        GameObject starLeft = GUIHelper.FindGameObjectByName(trackObject.transform, "Stars/LeftStar/Sprite_Star");
        if (stars >= 1)
        {
            if (starLeft != null)
            {
                starLeft.SetActive(true);
            }
        }
        else
        {
            if (starLeft != null)
            {
                starLeft.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Copies the active profile's record for the selected TrackID into GameManager and sets normal
    /// mode, even when already exiting. It changes to calibration only when the screen is not
    /// already exiting.
    /// </summary>
    private void TrackSelected()
    {
        Singleton<GameManager>.Instance.CurrentTrackData = Singleton<ProfileManager>.Instance.ActiveProfile.GetTrackByIDString(trackList[selectedMenuItemIndex].TrackID);
        Singleton<GameManager>.Instance.CurrentGameplayMode = GameplayMode.Normal;

        if (!isExiting)
        {
            GameObjectSingleton<MenuManager>.Instance.ChangeScene("Calibration_Scene");
        }
    }
}
