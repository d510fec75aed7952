using Data = BeatPlacer.Data;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Class that controls a specific 3DGUi for the tutorial. It does all tweening of score and calorie text.
/// It also controls the stance message to take.
/// </summary>
public class Tutorial3DGuiHandler : MonoBehaviour
{
    #region GAME OBJECT REF
    //top left corner
    public GameObject connectedBeatsParent;
    private UILabel connectedBeatsLabel;
    //bottom left corner
    public GameObject startMessageParent;
    private UILabel startMessageHeader;
    private UILabel startMessageValue;
    //center message
    public GameObject endMessageParent;
    private UILabel endMessageHeader;
    private UILabel endMessageValue;
    private UILabel scoreValue;
    private UILabel calorieValue;
    #endregion

    #region shufflebag
    private ShuffleBag successfulBag;
    //create a dictionary, entering the key and the two strings to show on screen
    private Dictionary<int, string[]> successfulMessageChoice = new Dictionary<int, string[]>
    {   
        {0, new string[2] {"great job!","next lesson"}},
        {1, new string[2] {"you're too good","now try this!"}},
        {2, new string[2] {"amazing!", "here we go"}}
    };

    private ShuffleBag unsuccessfulBag;
    //create a dictionary, entering the key and the two strings to show on screen
    private Dictionary<int, string[]> unsuccessfulMessageChoice = new Dictionary<int, string[]>
    {   
        {0, new string[2] {"almost!","try again"}},
        {1, new string[2] {"not quite","once more!"}},
        {2, new string[2] {"c'mon!", "you can do better"}}
    };
    #endregion

	void Start () 
    {
        // Every index has weight 1, so each message is drawn with equal chance from the bag.
        successfulBag = new ShuffleBag(successfulMessageChoice.Count);
        unsuccessfulBag = new ShuffleBag(unsuccessfulMessageChoice.Count);
        //add each item to the bag that can be picked in a random but fair way
        for (int i = 0; i < successfulMessageChoice.Count; i++)
        {
            successfulBag.Add(i, 1);
        }
        for (int i = 0; i < successfulMessageChoice.Count; i++)
        {
            unsuccessfulBag.Add(i, 1);
        }

        //find all the widgets
        connectedBeatsLabel = GUIHelper.FindWidgetByName<UILabel>(connectedBeatsParent.transform, "Value");
        startMessageHeader = GUIHelper.FindWidgetByName<UILabel>(startMessageParent.transform, "Header");
        startMessageValue = GUIHelper.FindWidgetByName<UILabel>(startMessageParent.transform, "Value");
        endMessageHeader = GUIHelper.FindWidgetByName<UILabel>(endMessageParent.transform, "Header");
        endMessageValue = GUIHelper.FindWidgetByName<UILabel>(endMessageParent.transform, "Value");
        // A missing score or calorie label is tolerated, because the setters below check for null.
        calorieValue = GUIHelper.FindWidgetByName<UILabel>(transform, "CaloriesParent/Value");
        scoreValue = GUIHelper.FindWidgetByName<UILabel>(transform, "ScoreParent/Value");

        //set values
        if (scoreValue != null)
        {
            scoreValue.text = "0";
        }

        if (calorieValue != null)
        {
            calorieValue.text = "0.000";
        }
	}

    /// <summary>
    /// set the message at the bottom left corner
    /// </summary>
    /// <param name="calories"></param>
    public void SetCalorieValue(float calories)
    {
        if(calorieValue != null)
        {
            //format to 3 decimal places
            calorieValue.text = calories.ToString("F3");
        }
    }

    /// <summary>
    /// set the message at the top left corner
    /// </summary>
    /// <param name="score"></param>
    public void SetScoreValue(double score)
    {
        if (scoreValue != null)
        {
            //format to 0 decimal places
            scoreValue.text = score.ToString("F0");
        }
    }

    /// <summary>
    /// Change the scale of the progress bar, to show progress
    /// scale the bar from 0,0,0 to the input scale
    /// </summary>
    /// <param name="scale"></param>
    /// <param name="time"></param>
    public void TweenInComboLabel(Vector3 scale, float time)
    {
        iTween.ScaleTo(connectedBeatsParent, scale, time);
    }

    /// <summary>
    /// Change the scale of the progress bar, to show progress
    /// scale the bar to 0,0,0
    /// </summary>
    /// <param name="time"></param>
    public void TweenOutComboLabel(float time)
    {
        // Scales to a tiny non-zero size that hides the panel; the panel is scaled back up from
        // this by TweenInComboLabel.
        iTween.ScaleTo(connectedBeatsParent, new Vector3(0.000001f, 0.000001f, 0.000001f), time);
    }

    /// <summary>
    /// set the value of the combo bar values
    /// </summary>
    /// <param name="inVal"></param>
    /// <param name="maximum"></param>
    public void SetComboLabelValue(int inVal, int maximum)
    {
        connectedBeatsLabel.text = inVal.ToString() + "/" + maximum;
        // The combo count turns green once it reaches the target, and goes back to white
        // otherwise.
        if (inVal >= maximum)
        {
            connectedBeatsLabel.color = new Color(0.1764706f, 0.627451f, 0.01960784f, 1f);
        }
        else
        {
            connectedBeatsLabel.color = Color.white;
        }
    }

    /// <summary>
    /// Change the scale of the bottom left corner
    /// scale the panel from 0,0,0 to the input scale
    /// </summary>
    /// <param name="scale"></param>
    /// <param name="time"></param>
    public void TweenInStartMessage(Vector3 scale, float time)
    {
        iTween.ScaleTo(startMessageParent, scale, time);
    }

    /// <summary>
    /// Change the scale of the bottom left corner
    /// scale the panel to 0,0,0
    /// </summary>
    /// <param name="time"></param>
    public void TweenOutStartMessage(float time)
    {
        iTween.ScaleTo(startMessageParent, new Vector3(0.000001f, 0.000001f, 0.000001f), time);
    }

    /// <summary>
    /// set the title
    /// </summary>
    /// <param name="maximum"></param>
    public void SetStartMessageHeader(int maximum)
    {
        startMessageHeader.text = "Try to hit " + (maximum);
    }

    /// <summary>
    /// set the title
    /// </summary>
    /// <param name="text"></param>
    public void SetStartMessageHeader(string text)
    {
        startMessageHeader.text = text;
    }

    /// <summary>
    /// set the description based on a beat action
    /// </summary>
    /// <param name="action"></param>
    public void SetStartMessageValue(Data.BeatAction action)
    {
        startMessageValue.text = BeatActionToString(action);
    }

    /// <summary>
    /// set the description to a string
    /// </summary>
    /// <param name="inString"></param>
    public void SetStartMessageValue(string inString)
    {
        startMessageValue.text = inString;
    }

    /// <summary>
    /// Change the scale of the center panel
    /// scale the panel from 0,0,0 to the input scale
    /// </summary>
    /// <param name="scale"></param>
    /// <param name="time"></param>
    public void TweenInEndMessage(Vector3 scale, float time)
    {
        iTween.ScaleTo(endMessageParent, scale, time);
    }

    /// <summary>
    /// Change the scale of the center panel
    /// scale the panel to 0,0,0
    /// </summary>
    /// <param name="time"></param>
    public void TweenOutEndMessage(float time)
    {
        iTween.ScaleTo(endMessageParent, new Vector3(0.000001f, 0.000001f, 0.000001f), time);
    }

    /// <summary>
    /// Set the end message panel.
    /// Mainly used for debug
    /// </summary>
    /// <param name="header"></param>
    /// <param name="footer"></param>
    public void SetEndMessageText(string header, string footer)
    {
        endMessageHeader.text = header;
        endMessageValue.text = footer;
    }

    /// <summary>
    /// Non-random message, after the player completes a section of the tutorial, this gets updated to take a stance.
    /// </summary>
    public void SetTakeStanceMessage()
    {
        endMessageHeader.text = "Watch your avatar";
        endMessageValue.text = "to learn the moves";
    }

    /// <summary>
    /// Set one of the random end messages, using the shuffle bag.
    /// This allows us to show a large pool of messages, which feels to the player as if there is more depth.
    /// </summary>
    /// <param name="success"></param>
    public void SetEndMessage(bool success)
    {
        if (success)
        {
            // The bag holds only the indices 0 to Count-1, so each one is a valid key in the
            // message dictionary.
            int index = successfulBag.Next();
            endMessageHeader.text = successfulMessageChoice[index][0];
            endMessageValue.text = successfulMessageChoice[index][1];
        }
        else
        {
            int index = unsuccessfulBag.Next();
            endMessageHeader.text = unsuccessfulMessageChoice[index][0];
            endMessageValue.text = unsuccessfulMessageChoice[index][1];
        }
    }

    /// <summary>
    /// Convert the enum to a string to put on the 3d gui
    /// </summary>
    /// <param name="beatAction"></param>
    /// <returns></returns>
    private string BeatActionToString(Data.BeatAction beatAction)
    {
        // Any action not listed here is shown as "Unknown".
        switch (beatAction)
        {
            case Data.BeatAction.LeftJab:
                return "Left Jab";
            case Data.BeatAction.RightJab:
                return "Right Jab";
            case Data.BeatAction.LeftHook:
                return "Left Hook";
            case Data.BeatAction.RightHook:
                return "Right Hook";
            case Data.BeatAction.LeftUppercut:
                return "Left Uppercut";
            case Data.BeatAction.RightUppercut:
                return "Right Uppercut";
            default:
                return "Unknown";
        }
    }
}
