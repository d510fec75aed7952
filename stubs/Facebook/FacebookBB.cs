// Stand-in for the social network sign-in and posting service that the game wraps as FacebookBB.
// No such service can be reached here: every request answers as failed (the callback gets null),
// so the game's own failure paths run, and posts send nothing.
using Facebook;
using UnityEngine;

public static class FacebookBB
{
    /// <summary>
    /// The access token the next request would use.
    /// </summary>
    public static string MagicToken { get; set; }

    public static void ConnectToFacebook()
    {
        Debug.Log("Facebook: the sign-in service is not available.");
    }

    public static void GetUser(string who, FacebookRequestComplete callback)
    {
        Answer(callback);
    }

    public static string GetNameFromUser(JSONObject user)
    {
        return user.GetField("name");
    }

    public static string GetIDFromUser(JSONObject user)
    {
        return user.GetField("id");
    }

    public static void PostCalorieMessageToWall(string title, string message, FacebookCalorieMessageType type, FacebookRequestComplete callback)
    {
        Answer(callback);
    }

    public static void PostHighscoreMessageToWall(string title, string message, string trackId, FacebookRequestComplete callback)
    {
        Answer(callback);
    }

    public static void PostItemMessageToWall(string name, string description, string itemId, FacebookRequestComplete callback)
    {
        Answer(callback);
    }

    private static void Answer(FacebookRequestComplete callback)
    {
        if (callback != null)
        {
            callback(null);
        }
    }
}
