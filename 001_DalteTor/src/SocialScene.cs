using UnityEngine;

public class SocialScene : MenuScreenBase
{
    // Use this for initialization
    void Start()
    {
        Init();
        SetupCommonGUI("Social");
        // The back button returns to the main menu.
        SetUpBackButton(false, "Main_Menu_Scene");//Back button goes to Main Menu
    }
}
