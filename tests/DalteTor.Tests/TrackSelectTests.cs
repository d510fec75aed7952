/*
 * Builds the track select screen from a card prefab, a scroller, stats labels, up, down and play
 * buttons and a top-scoring panel, then reads its labels and cards after profile stats are set.
 * Helpers find the scroller's cards by child index and count a card's active star sprites. Cards
 * sit 375 apart, and the up and down buttons move the selection round the fifteen cards. Which
 * tracks are locked depends on the venues the active profile owns.
 */
using System.Collections.Generic;
using BeatPlacer.Data;
using UnityEngine;
using Xunit;

public class TrackSelectTests : ScreenTest
{
    /// <summary>
    /// Kept as a field so the test can check that the dub card's art is this same instance.
    /// </summary>
    private readonly Texture dubArt = new Texture();

    /// <summary>
    /// The track card: overlay, foreground, lock, three stars and the album art.
    /// </summary>
    private GameObject CardPrefab()
    {
        GameObject card = new GameObject("TrackCard", typeof(UITexture), typeof(AlbumArtSelector));
        // The template stays inactive so none of its components runs while it serves only as a
        // prefab.
        card.SetActive(false);
        card.GetComponent<AlbumArtSelector>().dubEverythinks = dubArt;
        Child(card, "SSprite_Overlay", typeof(UISprite));
        Child(card, "ForegroundParent");
        GameObject locked = Child(card, "Locked");
        Child(locked, "Label_LockText", typeof(UILabel));
        // The lock panel starts hidden; the first test expects it shown on a locked track's card.
        locked.SetActive(false);
        GameObject stars = Child(card, "Stars");
        foreach (string star in new[] { "LeftStar", "MiddleStar", "RightStar" })
        {
            Child(Child(stars, star), "Sprite_Star", typeof(UISprite));
        }
        return Engine.Prefab(card);
    }

    private TrackSelectScreen TrackSelect()
    {
        GameObject root;
        // MenuScreen returns the screen component and its scene root; the root is activated only
        // after every field below is set.
        TrackSelectScreen screen = MenuScreen<TrackSelectScreen>("Track_Select_Scene", out root);
        screen.trackPrefab = CardPrefab();
        screen.trackScroller = Child(screen.gameObject, "Scroller", typeof(MenuScroller)).GetComponent<MenuScroller>();
        screen.textParent = Child(screen.gameObject, "Stats");
        foreach (string stat in new[] { "PersonalBest", "TotalScore", "TotalTime", "TotalCalories" })
        {
            // Each stat is a UIParent holding a Value label, read later by paths such as
            // "PersonalBest/Value".
            Child(Child(screen.textParent, stat, typeof(UIParent)), "Value", typeof(UILabel));
        }
        screen.upButton = Child(screen.gameObject, "Up", typeof(UISelectableBox)).GetComponent<UISelectableBox>();
        screen.downButton = Child(screen.gameObject, "Down", typeof(UISelectableBox)).GetComponent<UISelectableBox>();
        GameObject play = Child(screen.gameObject, "PlaySongButton", typeof(UISelectableBox));
        Child(play, "Sprite", typeof(UISprite));
        Child(play, "Label", typeof(UILabel));
        Child(screen.gameObject, "TrackInfoLabel", typeof(UILabel));
        GameObject top = Child(Child(Child(screen.gameObject, "Panel"), "StatsRegion"), "TopScoringParent");
        Child(top, "Label_ProfileName", typeof(UILabel));
        Child(top, "Label_Score", typeof(UILabel));
        root.SetActive(true);
        // One frame lets the screen create its cards and fill its labels before the tests read
        // them.
        RunFrames(1);
        return screen;
    }

    private static string Text(Component screen, string path)
    {
        return GUIHelper.FindWidgetByName<UILabel>(screen.transform, path).text;
    }

    private static GameObject Card(TrackSelectScreen screen, int index)
    {
        // Cards are the scroller's children in order, so index 0 is the first track.
        return screen.trackScroller.transform.GetChild(index).gameObject;
    }

    private static int Stars(TrackSelectScreen screen, int index)
    {
        int stars = 0;
        foreach (string star in new[] { "LeftStar", "MiddleStar", "RightStar" })
        {
            // activeSelf ignores the parents' state, so a hidden Stars parent does not change this
            // count; only each Sprite_Star's own flag does.
            stars += GUIHelper.FindGameObjectByName(Card(screen, index).transform, "Stars/" + star + "/Sprite_Star").activeSelf ? 1 : 0;
        }
        return stars;
    }

    [Fact]
    public void TrackSelectShowsFifteenCardsScrollsRoundAndPlaysTheChosenTrack()
    {
        ProfileManager profiles = Singleton<ProfileManager>.Instance;
        profiles.GetProfile(1).Name = "Bo";
        // Bo's 500 on DUB_FX_RAIN beats the active profile's 0 there, so Bo shows as the top
        // scorer on that card.
        profiles.GetProfile(1).GetTrackByIDString("DUB_FX_RAIN").GetStatsForMode(WorkoutMode.Endurance).BestScore = 500;
        Profile ana = profiles.ActiveProfile;
        ana.Name = "Ana";
        ana.AddNewItemUnlocked("venueDubFX");
        ProfileTrackModeStats made = ana.GetTrackByIDString("DUB_FX_MADE").GetStatsForMode(WorkoutMode.Endurance);
        made.BestScore = 900;
        made.TotalScore = 950;
        made.TotalTimeSeconds = 3725.5;
        made.TotalCalories = 80.6f;
        made.BestAccuracy = 90;
        // An Interval total is set as well, but only the Endurance figures are shown, so the total
        // score stays 950 rather than 957.
        ana.GetTrackByIDString("DUB_FX_MADE").GetStatsForMode(WorkoutMode.Interval).TotalScore = 7;

        TrackSelectScreen screen = TrackSelect();
        UISelectableBox play = GUIHelper.FindWidgetByName<UISelectableBox>(screen.transform, "PlaySongButton");

        Assert.Equal(15, screen.trackScroller.transform.GetChildCount());
        // Card 2 at x = 750 gives the spacing: 2 × 375.
        Assert.Equal(new Vector3(750f, 0f, 0f), Card(screen, 2).transform.localPosition);
        Assert.Same(dubArt, Card(screen, 0).GetComponent<UITexture>().mainTexture);
        Assert.Equal(3, Stars(screen, 0));
        Assert.Equal("MADE - DUB FX", Text(screen, "TrackInfoLabel"));
        // 3725.5 seconds shows as 62:05 (3725 s is 62 min 5 s) and 80.6 calories as 80, so both
        // lose their fractions.
        Assert.Equal(new[] { "900", "950", "62:05", "80" }, new[] { Text(screen, "PersonalBest/Value"), Text(screen, "TotalScore/Value"), Text(screen, "TotalTime/Value"), Text(screen, "TotalCalories/Value") });
        Assert.Equal("Ana", Text(screen, "TopScoringParent/Label_ProfileName"));

        // Up from the first card wraps round to the last card, the Rain track.
        screen.upButton.Pressed();
        Assert.Equal("THE RAIN IS GONE - DUB FX", Text(screen, "TrackInfoLabel"));
        Assert.Equal("Bo", Text(screen, "TopScoringParent/Label_ProfileName"));
        Assert.Equal("500", Text(screen, "TopScoringParent/Label_Score"));
        Assert.Equal("0", Text(screen, "PersonalBest/Value"));
        for (int i = 0; i < 4; i++)
        {
            screen.downButton.Pressed();
        }
        // Up once and down four times brings card 3 to the front (-1 + 4 = 3); its track is locked
        // because this profile owns only venueDubFX.
        Assert.Equal("HANDS UP - TOASTIE TAYLOR", Text(screen, "TrackInfoLabel"));
        Assert.Equal("LOCKED", Text(play, "Label"));
        Assert.True(GUIHelper.FindGameObjectByName(Card(screen, 3).transform, "Locked").activeSelf);
        Assert.Equal("Buy the Night Club Venue from the shop to unlock.", Text(Card(screen, 3).transform, "Label_LockText"));
        Assert.False(GUIHelper.FindGameObjectByName(Card(screen, 3).transform, "Stars").activeSelf);
        play.Pressed();
        RunFrames(2);
        // Pressing play on a locked track loads no scene.
        Assert.Empty(loadedLevels);

        for (int i = 0; i < 4; i++)
        {
            screen.upButton.Pressed();
        }
        // Four ups return to the Rain card, one card back from the first; after 400 frames the
        // scroller settles at -(-1) × 375 = 375.
        RunFrames(400);
        Assert.Equal(375f, screen.trackScroller.transform.localPosition.x);
        Assert.Equal("PLAY SONG", Text(play, "Label"));
        play.Pressed();
        RunFrames(1);

        Assert.Equal("DUB_FX_RAIN", Singleton<GameManager>.Instance.CurrentTrackData.ID);
        Assert.Equal(GameplayMode.Normal, Singleton<GameManager>.Instance.CurrentGameplayMode);
        // Playing a track goes to calibration and loads no menu background with it.
        Assert.Equal(new[] { "Calibration_Scene" }, loadedLevels);
    }

    [Fact]
    public void TracksStayLockedUntilTheirVenueIsOwned()
    {
        Profile profile = Singleton<ProfileManager>.Instance.ActiveProfile;
        List<TrackItem> tracks = new TrackDataProvider().GetItems();
        // A fresh profile owns no venue, yet these three tracks are open.
        Assert.Equal(new[] { "DUB_FX_MADE", "DUB_FX_ETERNITY", "DUB_FX_FLOW" }, tracks.FindAll(t => !t.Locked).ConvertAll(t => t.TrackID));

        profile.AddNewItemUnlocked("venueDefault");
        profile.AddNewItemUnlocked("venueDisco");
        tracks = new TrackDataProvider().GetItems();

        Assert.Equal(new[] { "DUB_FX_MADE", "DUB_FX_ETERNITY", "DUB_FX_FLOW", "TOA_TAY_STARS", "DUB_FX_FUTURE", "DUB_FX_FLY" }, tracks.FindAll(t => !t.Locked).ConvertAll(t => t.TrackID));
    }

    [Fact]
    public void ACardHasOneStarFromTwentyFivePercentTwoFromFiftyAndThreeFromEightyFive()
    {
        Profile profile = Singleton<ProfileManager>.Instance.ActiveProfile;
        profile.AddNewItemUnlocked("venueRetro");
        // The ids follow the card order, so accuracies[i] lands on card i.
        string[] ids = { "DUB_FX_MADE", "DUB_FX_ETERNITY", "DUB_FX_FLOW", "TOA_TAY_HANDS", "DUB_FX_INTENTIONS" };
        int[] accuracies = { 24, 25, 50, 84, 85 };
        for (int i = 0; i < ids.Length; i++)
        {
            profile.GetTrackByIDString(ids[i]).GetStatsForMode(WorkoutMode.Endurance).BestAccuracy = accuracies[i];
        }

        TrackSelectScreen screen = TrackSelect();

        // 24 gives 0 stars, 25 gives 1, 50 gives 2, 84 gives 2 and 85 gives 3, so each threshold
        // counts as reached when it is met exactly.
        Assert.Equal(new[] { 0, 1, 2, 2, 3 }, new[] { Stars(screen, 0), Stars(screen, 1), Stars(screen, 2), Stars(screen, 3), Stars(screen, 4) });
    }
}
