using UnityEngine;
using System.Collections;

using System.Collections.Generic;


/// <summary>
/// This is the tutorial handling for the 2d Gui.
/// It controls the progress bar and various text objects
/// </summary>
public class Tutorial2DGuiHandler : MonoBehaviour 
{
    private const float LENGTH_OF_BAR = 890;

    private UISlicedSprite progressLineChunk;
    //List of progress bars, used to determine and set whether each individual bars have been completed.
    private List<UISprite> progressChunks = new List<UISprite>();
    private int progressCount = 0;
    private UISprite progressArrow;
    private UISprite capLeft;
    private UISprite capRight;
    private GameObject progressParent;
    private UISprite bgBar;

    private UILabel textLabel;

    private GameObject introductionTextParent;
    private UILabel welcomeMessage;
    private UILabel explanationMessage;

    private Hashtable progressArrowMovement = new Hashtable();
    private Hashtable progressColourTween = new Hashtable();
    private Hashtable introTweenHash = new Hashtable();

    private float barSize;
    public bool completedMessages = false;

    void Awake()
    {
        FillHashtables();
        progressParent = GameObject.Find("ProgressBarParent");
        progressLineChunk = GUIHelper.FindWidgetByName<UISlicedSprite>(this.gameObject.transform, "ProgressLine");
        progressArrow = GUIHelper.FindWidgetByName<UISprite>(this.gameObject.transform, "ProgressIndicator");
        capLeft = GUIHelper.FindWidgetByName<UISprite>(this.gameObject.transform, "CapLeft");
        capRight = GUIHelper.FindWidgetByName<UISprite>(this.gameObject.transform, "CapRight");
        bgBar = GUIHelper.FindWidgetByName<UISprite>(this.gameObject.transform, "Icon Bar");


        textLabel = GUIHelper.FindWidgetByName<UILabel>(this.gameObject.transform, "TextLabel");

        introductionTextParent = GameObject.Find("IntroTextParent");
        welcomeMessage = GUIHelper.FindWidgetByName<UILabel>(this.gameObject.transform, "SongName");
        explanationMessage = GUIHelper.FindWidgetByName<UILabel>(this.gameObject.transform, "WorkoutMode");
    }

    /// <summary>
    /// This function is called when the game starts, it will create the visual representation of how far along the workout the player is
    /// </summary>
    /// <param name="sections"></param>
    public void Setup2DGraphics(int sections)
    {
        // Centres the chunks on zero. With 4 sections, count is 1.5, so the chunks sit at -1.5,
        // -0.5, 0.5 and 1.5 times barSize.
        float count = sections / 2.0f - 0.5f;
        //Work out how long each bar should be, dependant on the length of the beat actions list
        barSize = LENGTH_OF_BAR / sections;

        for (int i = 0; i < sections; i++)
        {
            //Dynamically create the individual bars needed.
            GameObject newChunk = NGUITools.AddChild(progressParent, progressLineChunk.gameObject);
            UISlicedSprite newProgressChunk = newChunk.GetComponent<UISlicedSprite>();
            newProgressChunk.transform.localPosition = new Vector3((i-count) * barSize, 0, 0);
            // Each chunk is 5 units narrower than its slot, which leaves a visible gap between
            // chunks.
            newProgressChunk.transform.localScale = new Vector3(barSize - 5, 12, 1);
            progressChunks.Add(newProgressChunk);
        }
        progressLineChunk.enabled = false;

        // The arrow starts at the left edge of the first chunk, and each completed chunk moves it
        // one barSize to the right.
        float xValue = progressChunks[progressCount].transform.localPosition.x - (barSize/2);

        progressArrow.transform.localPosition = new Vector3(xValue, 0, 0);

        bgBar.transform.localScale = new Vector3(882, 44, 0);
        capLeft.transform.localPosition = new Vector3(-445, 0, 0);
        capRight.transform.localPosition = new Vector3(445, 0, 0);
    }

    /// <summary>
    /// This function is called when each beat is either missed or successfully hit, to update the progress bar graphic
    /// </summary>
    /// <param name="success"></param>
    public void SetNextChunkComplete(bool success)
    {
        if (success)
        {
            TweenColor.Begin(progressChunks[progressCount].gameObject, 1, Color.green);
            this.progressCount++;

            float newXvalue = progressArrow.transform.localPosition.x + barSize;
            progressArrowMovement["position"] = new Vector3(newXvalue, 0, 0);
            iTween.MoveTo(progressArrow.gameObject, progressArrowMovement);
        }
        else
        {
            TweenColor.Begin(progressChunks[progressCount].gameObject, 1, Color.yellow);
            this.progressCount++;

            float newXvalue = progressArrow.transform.localPosition.x + barSize;
            progressArrowMovement["position"] = new Vector3(newXvalue, 0, 0);
            iTween.MoveTo(progressArrow.gameObject, progressArrowMovement);
        }
    }

    /// <summary>
    /// This function will tween the text down in a smooth way, allowing the player to read the explanation
    /// </summary>
    public void TweenIntroMessage()
    {
        // Add throws if a key already exists, so this builds the hashtable for a single run.
        introTweenHash.Add("y", 0);
        introTweenHash.Add("time", 1.0f);
        introTweenHash.Add("islocal", true);
        introTweenHash.Add("easetype", iTween.EaseType.easeOutBack);
        introTweenHash.Add("oncomplete", "IntroTextReverseTween");
        introTweenHash.Add("oncompletetarget", gameObject);

        iTween.MoveTo(introductionTextParent, introTweenHash);
    }

    private void IntroTextReverseTween()
    {
        // Reuses the same hashtable and adds a 3 second delay, so the text holds on screen before
        // sliding out to y -800.
        introTweenHash.Add("delay", 3);
        introTweenHash["y"] = -800;
        introTweenHash["oncomplete"] = "SetFinishedIntroTween";

        iTween.MoveTo(introductionTextParent, introTweenHash);
    }

    //function to tell the 3D GUI that the intro text has finished, therefore we can start attacking with the boxer
    private void SetFinishedIntroTween()
    {
        completedMessages = true;
    }

    //function to set any dodgy hashtables tp default parameters
    private void FillHashtables()
    {
        // Only "position" is changed for each move; time, ease and local space stay fixed.
        progressArrowMovement.Add("position", new Vector3(0, 0, 0));
        progressArrowMovement.Add("time", 1.5f);
        progressArrowMovement.Add("easetype", iTween.EaseType.easeInOutQuad);
        progressArrowMovement.Add("islocal", true);
    }
}
