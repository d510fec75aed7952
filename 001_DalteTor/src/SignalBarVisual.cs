/*
 * Drives a five-bar tracking-signal meter from the scene's TrackingQuality level every frame.
 * Start caches the bar sprites and their scales once. UpdateBars then draws one full bar per level
 * and flattens the rest. Below level 3 it turns the bars red, pulses the whole meter and shows the
 * message label. A warning sound plays only on a sharp drop, judged against the level kept from
 * the previous frame.
 */
using UnityEngine;
using DalteTor.Net.GestureRecognition;

[AddComponentMenu("Scripts/GUI/SignalBarVisual")]
public class SignalBarVisual : MonoBehaviour
{
    private TrackingQuality trackingQuality;
    private UILabel messageLabel;
    public AudioClip badSignalNoise;
    private UISprite[] trackingBarSprites = new UISprite[5];
    private Vector3[] cachedScale = new Vector3[5];
    
    /// <summary>
    /// Starts at 0, so the first frame can never trigger the warning sound.
    /// </summary>
    private int lastFrameSignalLevel;
    
    // Use this for initialization
    void Start()
    {
        trackingQuality = (TrackingQuality)FindObjectOfType(typeof(TrackingQuality));
        for (int i = 0; i < 5; i++)
        {
            string barName = string.Format("BarLevel{0}", i + 1);
            trackingBarSprites[i] = GUIHelper.FindWidgetByName<UISprite>(transform, barName);
            // Kept so that a bar flattened earlier can be restored to its exact design-time size.
            cachedScale[i] = trackingBarSprites[i].transform.localScale;
        }
        messageLabel = GUIHelper.FindWidgetByName<UILabel>(transform, "MessageLabel");
    }
    
    // Update is called once per frame
    void Update()
    {
        if (trackingQuality != null)
        {
            UpdateBars(trackingQuality.QualityLevel);
        }    
    }

    void UpdateBars(int signalLevel)
    {
        Color barColor = Color.green;

        if (signalLevel <= 2)
        {
            barColor = Color.red;
            // This is issued every frame while the signal is low; iTween drops a repeat of the
            // running pulse, so the pulse goes on until the level recovers.
            iTween.ScaleBy(gameObject, iTween.Hash("x", 1.2f, "y", 1.2f, "time", 0.4f, "loopType", iTween.LoopType.pingPong));

            if (messageLabel != null)
            {
                messageLabel.gameObject.SetActive(true);
            }

            // The level has to fall from 4 or 5 straight to 0 or 1: a fall of 4→2→1 stays silent,
            // because on the level-1 frame the previous level was 2.
            if (signalLevel <= 1 && lastFrameSignalLevel > 3)//If less than 2 and last frame was good - plays sound
            {
                audio.PlayOneShot(badSignalNoise, Singleton<ProfileManager>.Instance.ActiveProfile.Options.SoundEffectsVolume / 100f);
            }
        }
        else
        {
            iTween.Stop(gameObject);
            transform.localScale = Vector3.one;
            if (messageLabel != null)
            {
                messageLabel.gameObject.SetActive(false);    
            }
        }
    
        for (int i = 0; i < 5; i++)
        {
            if (i < signalLevel)
            {
                trackingBarSprites[i].transform.localScale = cachedScale[i];
            }
            else
            {
                // Unlit bars keep their width and depth but get a y scale of 4; level 3, for
                // example, leaves bars 1–3 full and bars 4–5 flat.
                trackingBarSprites[i].transform.localScale = new Vector3(cachedScale[i].x, 4f, cachedScale[i].z);
            }
            trackingBarSprites[i].color = barColor;        
        }
        
        lastFrameSignalLevel = signalLevel;
    }
}
