/*
 * Drives UISelectionCursor with mouse input, a fed skeleton and a hand position set directly, then
 * reads the cursor sprite, box visual states and press counts. Each scene is built under an
 * inactive root and activated once its boxes exist. PressableBox hooks every box's OnPressed into
 * the presses and pressed fields, which the tests then read.
 */
using System.Collections.Generic;
using DalteTor.Net.ExtremeMotion;
using DalteTor.Net.ExtremeMotion.Data;
using UnityEngine;
using Xunit;

public class CursorTests : ScreenTest
{
    /// <summary>
    /// xUnit builds a new instance for each test, so these start at zero and null every time.
    /// </summary>
    private int presses;
    private object pressed;

    private UISelectableBox PressableBox(GameObject parent, string name, float x, float y, float size)
    {
        UISelectableBox box = Box<UISelectableBox>(parent, name, x, y, size);
        box.OnPressed += sender =>
        {
            presses++;
            pressed = sender;
        };
        return box;
    }

    [Fact]
    public void InMouseModeHoveringABoxSelectsItAndAClickPressesIt()
    {
        GameObject root = new GameObject("UI Root", typeof(UIRoot));
        root.SetActive(false);
        UISelectionCursor cursor = CameraAndCursor(root);
        UISelectableBox play = PressableBox(root, "PlayBox", 0.5f, 0.5f, 0.4f);
        PressableBox(root, "ShopBox", -0.5f, -0.5f, 0.4f);
        root.SetActive(true);
        UISprite sprite = cursor.GetComponentInChildren<UISprite>();

        PointMouseAt(play);
        RunFrames(3);
        // Hovering swaps the cursor sprite and selects the box, but nothing is pressed until the
        // click.
        Assert.Equal("UI_Cursor_Active", sprite.spriteName);
        Assert.Equal(VisualState.Selected, play.GetComponent<UIVisualController>().CurrentVisualState);
        Assert.Equal(0, presses);
        PressKey(KeyCode.Mouse0);
        Assert.Equal(1, presses);
        Assert.Same(play, pressed);

        // (10, 10) is away from both boxes, so the cursor reverts, the box returns to Normal and a
        // click presses nothing.
        Input.mousePosition = new Vector3(10f, 10f, 0f);
        RunFrames(3);
        Assert.Equal("UI_Cursor", sprite.spriteName);
        Assert.Equal(VisualState.Normal, play.GetComponent<UIVisualController>().CurrentVisualState);
        PressKey(KeyCode.Mouse0);
        Assert.Equal(1, presses);
    }

    [Fact]
    public void InMotionModeTheRightHandTakesTheCursorToTheNearestBoxAndADwellPressesIt()
    {
        Assert.Equal(CameraTrackingState.Initialized, GameObjectSingleton<TrackingManager>.Instance.CameraTrackingState);
        GameObject root = new GameObject("UI Root", typeof(UIRoot));
        root.SetActive(false);
        UISelectionCursor cursor = CameraAndCursor(root);
        Child(root, "HandTracking", typeof(CameraToScreenManager));
        // The large panel covers the play box and both are registered as containers, yet the
        // cursor has to settle on the play box.
        UISelectableBox panel = PressableBox(root, "PanelBox", 0f, 0f, 3f);
        UISelectableBox play = PressableBox(root, "PlayBox", 0.6f, 0.3f, 0.4f);
        root.SetActive(true);
        cursor.RegisterContainer(panel);
        cursor.RegisterContainer(play);
        UISelectionCursor.UseMotionTracking = true;
        RunFrames(1);

        // The hand up and out from the right shoulder: about (0.69, 0.31) of the screen.
        Skeleton skeleton = Skeleton(TrackingState.Tracked, 2f);
        skeleton.Joints.ShoulderRight.skeletonPoint = new SkeletonPoint { W = 0.5f, H = 0.5f };
        skeleton.Joints.ElbowRight.skeletonPoint = new SkeletonPoint { W = 0.5f, H = 0.6f };
        skeleton.Joints.HandRight.skeletonPoint = new SkeletonPoint { W = 0.55f, H = 0.45f };
        Generator.Instance.Feed(skeleton);
        RunFrames(3);
        // The cursor snaps to the box's collider centre rather than following the hand's exact
        // screen point.
        Assert.Equal(play.collider.bounds.center, cursor.transform.position);

        // One second before the dwell starts, then three seconds of dwell, at any frame rate.
        RunFrames(235);
        // Counting from the feed, 3 + 235 frames at 1/60 s is about 3.97 s, just short of four
        // seconds; ten more frames, about 4.13 s, pass it.
        Assert.Equal(0, presses);
        RunFrames(10);
        Assert.Equal(1, presses);
        Assert.Same(play, pressed);
    }

    [Fact]
    public void InMotionModeTheCursorReportsTheHandLostAndThenFoundAgain()
    {
        GameObject root = new GameObject("UI Root", typeof(UIRoot));
        root.SetActive(false);
        UISelectionCursor cursor = CameraAndCursor(root);
        root.SetActive(true);
        List<bool> reports = new List<bool>();
        cursor.HandTrackingValidChanged += valid => reports.Add(valid);
        UISelectionCursor.UseMotionTracking = true;

        // The middle position, (-1, -1), is off the screen and is the lost hand.
        foreach (Vector2 hand in new[] { new Vector2(0.5f, 0.5f), new Vector2(-1f, -1f), new Vector2(0.5f, 0.5f) })
        {
            SetStatic(typeof(CameraToScreenManager), "normalisedScreenPos", hand);
            RunFrames(2);
        }

        // Only changes are reported: false when the hand is lost and true when it returns, with
        // nothing for the first valid position.
        Assert.Equal(new[] { false, true }, reports);
    }

    [Fact]
    public void AnOverlayPopupRegistersItsSpinnerButtonsWithItsOwnCursor()
    {
        GameObject popup = new GameObject("Popup", typeof(OptionsScreenOverlayPopup));
        popup.SetActive(false);
        UISelectionCursor cursor = CameraAndCursor(popup);
        UIContainer down = Box<UIContainer>(popup, "DownVisual", -0.9f, 0f, 0.2f);
        popup.SetActive(true);
        // With motion tracking on, the cursor lands on the centre of DownVisual, which the popup
        // registers itself; the test makes no RegisterContainer call.
        SetStatic(typeof(CameraToScreenManager), "normalisedScreenPos", new Vector2(0.26f, 0.5f));
        UISelectionCursor.UseMotionTracking = true;

        RunFrames(2);

        Assert.Equal(down.collider.bounds.center, cursor.transform.position);
    }
}
