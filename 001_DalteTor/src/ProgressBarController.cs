/*
 * Finds the music AudioSource and the bar's widgets, then clones a template sprite into a row of
 * 100 squares, one per percent of the song. Each frame Update writes the remaining time, greens
 * the squares the song has reached, moves the indicator along them and lifts every square by the
 * RMS loudness of the current audio output. When the handler's hit percentage equals a threshold,
 * it reveals a bronze, silver or gold star. The star then runs an iTween chain: rise, grow,
 * shrink, fall back. Each step's oncomplete names the next method, and all stars share the two
 * tween tables.
 */
using Gameplay;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
///This is a class that controls the progress bar in the hitoptimise screen to show the player how far into the song they are
///It visualises the beat map as a sine wave which helps to relax the player
/// </summary>
public class ProgressBarController : MonoBehaviour 
{
    //GameObject References
	private UISprite progressBar;
    /// <summary>
    /// Filled in Start with 100 clones; index i matches i percent of the song.
    /// </summary>
    private List<UISprite> whiteSquare = new List<UISprite>();
    /// <summary>
    /// Template for the squares, hidden after cloning; its local y stays the baseline the wave is
    /// measured from.
    /// </summary>
    private UISprite whiteSquareObj;
    private AudioSource gameAudio;
    //PRIVATE FIELDS
    private float percentThrough;
    /// <summary>
    /// Truncated hit percentage from the BeatTrackHandler, kept from the previous frame for the
    /// comparison in Update.
    /// </summary>
    private int trackPercentThrough;
    private BeatTrackHandler beatTrackHandler;
    private UISprite bgBar;
    private UISprite capLeft;
    private UISprite capRight;
    //PRIVATE FIELDS
    private UILabel progressLabel;
    private UISprite bronzeStar;
    private UISprite silverStar;
    private UISprite goldStar;
    private float rmsValue;
    private float eVal1;
    private float eVal2;
    private float eVal3;
    /// <summary>
    /// Number of output samples read per frame for the RMS value.
    /// </summary>
    private int qSamples = 1024;
    private float[] samples;
    private float lastHighRMSValue;
    private float timeRemaining;
    private float cumulativeFall = 1f;
    /// <summary>
    /// Set once the music has played, so a stopped source afterwards counts as finished (0 left)
    /// rather than not yet started (full length).
    /// </summary>
    private bool startedMusic;
    /// <summary>
    /// Reused by every star and every tween step; each step rewrites the keys it depends on before
    /// calling iTween.
    /// </summary>
    private Hashtable tweenMovement = new Hashtable();
    private Hashtable tweenScale = new Hashtable();

    void Start()
    {

        samples = new float[qSamples];
        //Locate the game audio that is playing for the beat map
        AudioSource[] audList = FindSceneObjectsOfType(typeof(AudioSource)) as AudioSource[];
        // Keeps the last source named AudioObject_MUSIC; Update reads gameAudio without a null
        // check, so the scene needs one.
        for(int i=0;i<audList.Length;++i)
            if(audList[i].name == "AudioObject_MUSIC")
                gameAudio = audList[i];

        progressBar = GUIHelper.FindWidgetByName<UISprite>(this.gameObject.transform, "ProgressIndicator");
        whiteSquareObj = GUIHelper.FindWidgetByName<UISprite>(this.gameObject.transform, "ProgressLine");
        capLeft = GUIHelper.FindWidgetByName<UISprite>(this.gameObject.transform, "CapLeft");
        capRight = GUIHelper.FindWidgetByName<UISprite>(this.gameObject.transform, "CapRight");
        bgBar = GUIHelper.FindWidgetByName<UISprite>(this.gameObject.transform, "Icon Bar");

        progressLabel = GUIHelper.FindWidgetByName<UILabel>(this.gameObject.transform, "TextLabel");
        bronzeStar = GUIHelper.FindWidgetByName<UISprite>(this.gameObject.transform, "StarBronze");
        bronzeStar.enabled = false;
        silverStar = GUIHelper.FindWidgetByName<UISprite>(this.gameObject.transform, "StarSilver");
        silverStar.enabled = false;
        goldStar = GUIHelper.FindWidgetByName<UISprite>(this.gameObject.transform, "StarGold");
        goldStar.enabled = false;

        // The 800-wide background with caps at -400 and 400 frames the square row.
        bgBar.transform.localScale = new Vector3(800, 44, 0);
        capLeft.transform.localPosition = new Vector3(-400, 0, 0);
        capRight.transform.localPosition = new Vector3(400, 0, 0);

        //Dynamically create the white squares that will create the sine wave
        if (progressBar != null)
        {
            // x = i*8 - 400, so square 0 sits at -400 and square 99 at 392; at scale 10 neighbours
            // overlap by 2 units.
            for (int i = 0; i < 100; i++)
            {
                GameObject newSquare = NGUITools.AddChild(gameObject, whiteSquareObj.gameObject);
                UISprite newSprite = newSquare.GetComponent<UISprite>();
                whiteSquare.Add(newSprite);
                newSprite.transform.localPosition = new Vector3((i * 8) - 400, newSprite.transform.position.y, newSprite.transform.position.z);
                newSprite.transform.localScale = new Vector3(10, 10, 1);
            }

            // The indicator starts at the first square.
            progressBar.transform.localPosition = whiteSquare[0].transform.localPosition;
        }
        whiteSquareObj.enabled = false;

        // Update calls TrackPercentageHit on this without a null check while progressBar exists.
        beatTrackHandler = (BeatTrackHandler)FindObjectOfType(typeof(BeatTrackHandler));
        FillHashtables();
    }
    /// <summary>
    /// This function updates the tracker with the current progression of the song in time. It picks the RMS values in the song and uses
    /// the value to adjust the Y coordinate of its corresponding square
    /// </summary>
    void Update()
    {
        if (progressLabel != null)
        {
            // Three cases: playing gives the real remainder, stopped after playing gives 0, not
            // yet started gives the whole clip length.
            if(gameAudio.isPlaying)
            {
                timeRemaining = gameAudio.clip.length - gameAudio.time;
                startedMusic = true;
            }
            else if(startedMusic && !gameAudio.isPlaying)
            {
                timeRemaining = 0;
            }
            else
            {
                timeRemaining = gameAudio.clip.length;
            }
            // Under one second left is shown as finished, e.g. 0.6 s becomes 0:00.
            if(timeRemaining <= 1f)
            {
                timeRemaining = 0f;
            }

            TimeSpan time = TimeSpan.FromSeconds(timeRemaining);

            // Seconds under 10 are zero-padded, e.g. 65 s gives Minutes 1 and Seconds 5, shown as
            // "1:05"; TimeSpan.Minutes drops whole hours.
            if (time.Seconds < 10)
            {
                progressLabel.text = "Time Remaining: " + time.Minutes + ":0" + time.Seconds;
            }
            else
            {
                progressLabel.text = "Time Remaining: " + time.Minutes + ":" + time.Seconds;
            }
        }
        if (progressBar != null)
        {
            int value = trackPercentThrough;
            // Share of the clip played, e.g. 60 s of 120 s gives 50; capped at 99 so it always
            // indexes the 100-square list.
            percentThrough = ((gameAudio.time / gameAudio.clip.length) * 100);
            if(percentThrough >= 99f)
            {
                percentThrough = 99f;
            }
            // The stars below test exact equality, so a star shows only on a frame where this
            // truncated value equals its threshold.
            trackPercentThrough = (int)beatTrackHandler.TrackPercentageHit();
            
            if(gameAudio.isPlaying)
            {
                // Runs on frames where the song percentage differs from the previous frame's hit
                // percentage held in value.
                if((int)percentThrough != value)
                {
                    // Greening the previous square too fills a square that a one-percent jump
                    // between frames would skip.
                    whiteSquare[((int)percentThrough)].color = Color.green;
                    if((int)percentThrough != 0)
                        whiteSquare[((int)percentThrough)-1].color = Color.green;

                    // The enabled check reveals each star only once; it is placed at the current
                    // square's x with y 0 before its tween starts.
                    if(trackPercentThrough == BeatTrackHandler.LOW_PERCENTAGE && !bronzeStar.enabled)
                    {
                        bronzeStar.transform.localPosition = new Vector3(whiteSquare[(int)percentThrough].transform.localPosition.x, 0, 0);

                        bronzeStar.enabled = true;
                        StartStarTween(bronzeStar.gameObject);
                    }
                    else if(trackPercentThrough == BeatTrackHandler.MEDIUM_PERCENTAGE && !silverStar.enabled)
                    {
                        silverStar.transform.localPosition = new Vector3(whiteSquare[(int)percentThrough].transform.localPosition.x, 0, 0);

                        silverStar.enabled = true;
                        StartStarTween(silverStar.gameObject);
                    }
                    else if(trackPercentThrough == BeatTrackHandler.HIGH_PERCENTAGE && !goldStar.enabled)
                    {
                        goldStar.transform.localPosition = new Vector3(whiteSquare[(int)percentThrough].transform.localPosition.x, 0, 0);

                        goldStar.enabled = true;
                        StartStarTween(goldStar.gameObject);
                    }
                }

                progressBar.transform.localPosition = new Vector3(whiteSquare[(int)percentThrough].transform.localPosition.x,
                                                    progressBar.transform.localPosition.y, progressBar.transform.localPosition.z);
            }
        }

        // move the squares to their new selected positions in NGUI coordinates
        if (whiteSquareObj != null)
        {
            // RMS is the square root of the mean of the squared samples, e.g. samples all at 0.5
            // give 0.5.
            gameAudio.GetOutputData(samples, 0);
            float sum = 0;
            for(int i=0;i<qSamples;++i)
            {
                sum += Mathf.Pow(samples[i], 2);
            }

            rmsValue = Mathf.Sqrt(sum/qSamples);

            for(int i=0;i<whiteSquare.Count;++i)
            {
                // Weight falls off with distance from the playhead: 10 at the playhead, 5 fifty
                // squares away, 0.1 at 99 away. The int Range(1,3) returns 1 or 2, so an RMS of
                // 0.2 lifts the playhead square 2 or 4 units.
                float factor = (100 - Math.Abs(percentThrough - i)) * 0.1f;
                float amountToMoveY = rmsValue * factor * UnityEngine.Random.Range(1,3);

                whiteSquare[i].transform.localPosition = new Vector3(whiteSquare[i].transform.localPosition.x,
                                                            whiteSquareObj.transform.localPosition.y + amountToMoveY,
                                                            whiteSquare[i].transform.localPosition.z);
            }
        }
    }
    /// <summary>
    /// oncompletetarget is this object, so iTween sends each callback here with the star passed as
    /// oncompleteparams.
    /// </summary>
    private void FillHashtables()
    {
        tweenMovement.Add("y", 50.0f);
        tweenMovement.Add("time", 1.0f);
        tweenMovement.Add("delay", 0.0f);
        tweenMovement.Add("islocal", true);
        tweenMovement.Add("easetype", iTween.EaseType.easeOutCubic);
        tweenMovement.Add("oncomplete", "StarTweenStepTwo");
        tweenMovement.Add("oncompleteparams", gameObject);
        tweenMovement.Add("oncompletetarget", gameObject);

        tweenScale.Add("scale", new Vector3(100,100,0));
        tweenScale.Add("time", 1.0f);
        tweenScale.Add("delay", 2.0f);
        tweenScale.Add("islocal", true);
        tweenScale.Add("easetype", iTween.EaseType.easeOutCubic);
        tweenScale.Add("oncomplete", "StarTweenStepThree");
        tweenScale.Add("oncompleteparams", gameObject);
        tweenScale.Add("oncompletetarget", gameObject);
    }
    /// <summary>
    /// First step: the star rises to local y 50 over one second, then StarTweenStepTwo runs; y and
    /// oncomplete are reset because step four leaves 0 and an empty name in them.
    /// </summary>
    private void StartStarTween(GameObject go)
    {
        tweenMovement["y"] = 50.0f;
        tweenMovement["delay"] = 0f;
        tweenMovement["time"] = 1.0f;
        tweenMovement["oncomplete"] = "StarTweenStepTwo";
        tweenMovement["easetype"] = iTween.EaseType.easeOutCubic;
        tweenMovement["oncompleteparams"] = go;

        iTween.MoveTo(go, tweenMovement);
    }
    /// <summary>
    /// Second step: the star grows to 100 in a quarter second with no delay, then
    /// StarTweenStepThree runs.
    /// </summary>
    private void StarTweenStepTwo(System.Object go)
    {
        tweenScale["delay"] = 0.0f;
        tweenScale["time"] = 0.25f;
        tweenScale["scale"] = new Vector3(100,100,0);
        tweenScale["oncomplete"] = "StarTweenStepThree";
        tweenScale["easetype"] = iTween.EaseType.easeOutCubic;
        tweenScale["oncompleteparams"] = go;

        iTween.ScaleTo((GameObject)go, tweenScale);
    }
    /// <summary>
    /// Third step: the star eases in down to 55 in a quarter second, then StarTweenStepFour runs.
    /// </summary>
    private void StarTweenStepThree(System.Object go)
    {
        tweenScale["delay"] = 0.0f;
        tweenScale["time"] = 0.25f;
        tweenScale["scale"] = new Vector3(55, 55, 0);
        tweenScale["oncomplete"] = "StarTweenStepFour";
        tweenScale["easetype"] = iTween.EaseType.easeInCubic;
        tweenScale["oncompleteparams"] = go;

        iTween.ScaleTo((GameObject)go, tweenScale);
    }
    /// <summary>
    /// Last step: the star drops back to y 0 over one second; no further step is named, so the
    /// chain ends.
    /// </summary>
    private void StarTweenStepFour(GameObject go)
    {
        tweenMovement["delay"] = 0.0f;
        tweenMovement["time"] = 1.0f;
        tweenMovement["y"] = 0.0f;
        tweenMovement["oncomplete"] = "";
        tweenMovement["easetype"] = iTween.EaseType.easeOutCubic;
        tweenMovement["oncompleteparams"] = go;

        iTween.MoveTo(go, tweenMovement);
    }
}
