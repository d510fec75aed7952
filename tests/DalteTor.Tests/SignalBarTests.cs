/*
 * Builds a signal bar with five bar sprites 10 wide and 20 high, a message label and an audio
 * source. It then feeds tracked and untracked skeletons through the generator singleton. It checks
 * the bar heights, the last bar's colour, whether the message shows and how the bar parent's scale
 * pulses while tracking is lost.
 */
using System.Linq;
using DalteTor.Net.ExtremeMotion;
using DalteTor.Net.ExtremeMotion.Data;
using DalteTor.Net.GestureRecognition;
using UnityEngine;
using Xunit;

public class SignalBarTests : ScreenTest
{
    [Fact]
    public void TheBarsShowTheTrackingQualityAndWarnWhenItFalls()
    {
        new GameObject("TrackingManager", typeof(TrackingManager));
        new GameObject("TrackingQuality", typeof(TrackingQuality));
        GameObject bars = new GameObject("SignalBars");
        // The parent stays inactive while its children and components are added, so none of its
        // components wakes before the whole hierarchy exists.
        bars.SetActive(false);
        for (int i = 1; i <= 5; i++)
        {
            Child(bars, "BarLevel" + i, typeof(UISprite)).transform.localScale = new Vector3(10f, 20f, 1f);
        }
        GameObject message = Child(bars, "MessageLabel", typeof(UILabel));
        bars.AddComponent<AudioSource>();
        bars.AddComponent<SignalBarVisual>();
        bars.SetActive(true);

        // Tracked, every bar keeps its full height of 20, the last bar is green and the message
        // stays hidden.
        Generator.Instance.Feed(Skeleton(TrackingState.Tracked, 2f));
        RunFrames(2);
        UISprite lastBar = GUIHelper.FindWidgetByName<UISprite>(bars.transform, "BarLevel5");
        Assert.Equal(20f, lastBar.transform.localScale.y);
        Assert.Equal(Color.green, lastBar.color);
        Assert.False(message.activeSelf);

        Generator.Instance.Feed(Skeleton(TrackingState.NotTracked, 2f));
        RunFrames(2);
        // Untracked, the first bar keeps its full 20 and the second drops to 4, a fifth of its
        // height.
        Assert.Equal(20f, GUIHelper.FindWidgetByName<UISprite>(bars.transform, "BarLevel1").transform.localScale.y);
        Assert.Equal(4f, GUIHelper.FindWidgetByName<UISprite>(bars.transform, "BarLevel2").transform.localScale.y);
        Assert.Equal(Color.red, lastBar.color);
        Assert.True(message.activeSelf);

        // The pulse, issued every frame while the level is low, runs 1 to 1.2 and back in 0.8 s.
        float[] scales = new float[48];
        for (int i = 0; i < scales.Length; i++)
        {
            RunFrames(1);
            scales[i] = bars.transform.localScale.x;
        }
        Assert.InRange(scales.Max(), 1.19f, 1.2f);
        Assert.InRange(scales[scales.Length - 1], 1f, 1.02f);

        Generator.Instance.Feed(Skeleton(TrackingState.Tracked, 2f));
        RunFrames(30);
        // Thirty tracked frames are enough for the pulse to stop and the parent's scale to settle
        // at exactly one.
        Assert.Equal(Vector3.one, bars.transform.localScale);
    }
}
