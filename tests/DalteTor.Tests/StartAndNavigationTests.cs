/*
 * Drives the splash scene, the start-up of the tracking camera, quitting and MenuManager's scene
 * changes through the engine's frame loop, recording each level load in loadedLevels. The splash
 * waits for a key and then opens profile selection or, when the generator reports a failure, the
 * quit scene. The navigation tests register root builders in scenes and change scenes through the
 * MenuManager singleton. They then follow the incoming PanelParent's local x as it slides to 0,
 * while the outgoing root is destroyed.
 */
using DalteTor.Net.ExtremeMotion;
using DalteTor.Net.ExtremeMotion.Api;
using UnityEngine;
using Xunit;

public class StartAndNavigationTests : EngineTest
{
    [Fact]
    public void AKeyOnTheSplashGoesToProfileSelectWhenTheCameraStarted()
    {
        FirstScene.Create();
        RunFrames(2);
        // No key has been pressed yet, so in two frames the splash loads nothing on its own.
        Assert.Empty(loadedLevels);

        PressKey(KeyCode.Space);
        RunFrames(2);

        Assert.Equal(new[] { "MenuBackground_MSG_Scene", "Profile_Select_Scene" }, loadedLevels);
        // A keyboard key starts the menus with motion tracking off for the selection cursor.
        Assert.False(UISelectionCursor.UseMotionTracking);
        Assert.NotNull(Object.FindObjectOfType(typeof(TrackingManager)));
    }

    [Fact]
    public void ACameraThatFailsToStartLeadsToTheQuitScene()
    {
        // The failure is set before FirstScene.Create, so it is in place when the camera is
        // started.
        Generator.SimulateFailure = GeneratorResult.Busy;
        FirstScene.Create();

        PressKey(KeyCode.Return);
        RunFrames(2);

        Assert.Equal(CameraTrackingState.Busy, GameObjectSingleton<TrackingManager>.Instance.CameraTrackingState);
        Assert.Contains("Quit_Scene", loadedLevels);
        Assert.DoesNotContain("Profile_Select_Scene", loadedLevels);
    }

    [Fact]
    public void QuittingShutsTheSingletonsDownAndTheCamera()
    {
        FirstScene.Create();
        RunFrames(1);

        Application.Quit();
        RunFrames(1);

        Assert.True(Engine.QuitRequested);
        Assert.True(ApplicationState.IsQuitting);
        Assert.False(Generator.Instance.IsInitialized);
    }

    [Fact]
    public void ChangeSceneSlidesTheNewRootInAndDestroysTheOld()
    {
        GameObject mainMenu = null;
        GameObject options = null;
        scenes["Main_Menu_Scene"] = () => mainMenu = UIScene("Main_Menu_Scene");
        scenes["Options_Scene"] = () => options = UIScene("Options_Scene");
        MenuManager manager = GameObjectSingleton<MenuManager>.Instance;
        string loaded = null;
        string exited = null;
        // The delegates capture the scene names so the test can tell when exit and load fire: exit
        // fires inside ChangeScene itself, load only after frames have run.
        manager.SceneLoadedDelegate = (sender, root, name) => loaded = name;
        manager.SceneExitDelegate = (sender, root, name) => exited = name;

        manager.ChangeToMenuScene("Main_Menu_Scene");
        RunFrames(2);
        Assert.Equal("Main_Menu_Scene", loaded);
        // Each scene root is placed at x = 1000; the slide moves only the PanelParent inside it.
        Assert.Equal(new Vector3(1000f, 0f, 0f), mainMenu.transform.position);
        mainMenu.AddComponent<MenuScreenBase>();

        manager.ChangeScene("Options_Scene");
        Assert.Equal("Main_Menu_Scene", exited);
        RunFrames(2);
        Assert.Equal("Options_Scene", loaded);
        Transform incoming = options.transform.Find("PanelParent");
        float start = incoming.localPosition.x;
        // Right after the load, the incoming panel sits more than 9 units to the right and the
        // manager reports a transition.
        Assert.True(start > 9f && manager.IsTransitioning);

        RunFrames(30);
        // After 30 more frames the panel is part-way, between its start and 0; the next 120 frames
        // finish the slide.
        Assert.True(incoming.localPosition.x < start && incoming.localPosition.x > 0f);
        RunFrames(120);

        Assert.False(manager.IsTransitioning);
        // Unity's overloaded == treats a destroyed GameObject as null, which is how the removal of
        // the old root is seen.
        Assert.True(mainMenu == null);
        Assert.Equal(0f, incoming.localPosition.x);
        Assert.Equal(new Vector3(1000f, 0f, 0f), options.transform.position);
        Assert.Equal("Main_Menu_Scene", manager.PreviousSceneWas);
        Assert.Equal("Options_Scene", manager.LastSceneLoadedName);
    }

    [Fact]
    public void ASceneChosenDuringASlideSlidesInNextAndNoRootIsLeftBehind()
    {
        GameObject mainMenu = null;
        GameObject options = null;
        GameObject shop = null;
        scenes["Main_Menu_Scene"] = () => mainMenu = UIScene("Main_Menu_Scene");
        scenes["Options_Scene"] = () => options = UIScene("Options_Scene");
        scenes["Shop_Scene"] = () => shop = UIScene("Shop_Scene");
        MenuManager manager = GameObjectSingleton<MenuManager>.Instance;
        manager.ChangeToMenuScene("Main_Menu_Scene");
        RunFrames(2);
        manager.ChangeScene("Options_Scene");
        RunFrames(30);
        Assert.True(manager.IsTransitioning);

        // The Shop change comes while Options is still sliding in; after it, neither earlier root
        // may remain.
        manager.ChangeScene("Shop_Scene");
        RunFrames(200);

        Assert.False(manager.IsTransitioning);
        Assert.True(mainMenu == null && options == null);
        Assert.Equal(new Vector3(1000f, 0f, 0f), shop.transform.position);
        Assert.Equal(0f, shop.transform.Find("PanelParent").localPosition.x);
        Assert.Equal("Shop_Scene", manager.LastSceneLoadedName);
    }

    [Fact]
    public void ChangeSceneBackSlidesFromTheLeftAndPopLastSceneRemovesTheRoot()
    {
        GameObject first = null;
        GameObject back = null;
        scenes["Options_Scene"] = () => first = UIScene("Options_Scene");
        scenes["Main_Menu_Scene"] = () => back = UIScene("Main_Menu_Scene");
        MenuManager manager = GameObjectSingleton<MenuManager>.Instance;
        manager.ChangeToMenuScene("Options_Scene");
        RunFrames(2);

        manager.ChangeSceneBack("Main_Menu_Scene");
        RunFrames(2);
        Transform incoming = back.transform.Find("PanelParent");
        // Going back, the incoming panel starts left of centre, below -9, and slides right to 0.
        Assert.True(incoming.localPosition.x < -9f);
        RunFrames(150);
        Assert.Equal(0f, incoming.localPosition.x);
        Assert.True(first == null);

        manager.PopLastScene();
        RunFrames(1);
        Assert.True(back == null);
        // Popping the only scene leaves an empty string as the last scene name, not null.
        Assert.Equal(string.Empty, manager.LastSceneLoadedName);
    }

    [Fact]
    public void EscapeOnAMenuScreenGoesBackToItsBackScreen()
    {
        GameObject back = null;
        scenes["Social_Scene"] = () =>
        {
            GameObject root = UIScene("Social_Scene");
            // The Social root gets a SocialScene screen under PanelParent with a
            // MenuGestureChecker child, which is what the Escape presses below act on.
            GameObject screen = Child(root.transform.Find("PanelParent").gameObject, "Screen", typeof(SocialScene));
            Child(screen, "Gestures", typeof(MenuGestureChecker));
            return root;
        };
        scenes["Main_Menu_Scene"] = () => back = UIScene("Main_Menu_Scene");
        GameObjectSingleton<MenuManager>.Instance.ChangeToMenuScene("Social_Scene");
        RunFrames(3);

        PressKey(KeyCode.Escape);
        RunFrames(2);

        Assert.Equal("Main_Menu_Scene", loadedLevels[loadedLevels.Count - 1]);
        // The back screen arrives from the left, the same way ChangeSceneBack brings a screen in.
        Assert.True(back.transform.Find("PanelParent").localPosition.x < 0f);
        PressKey(KeyCode.Escape);
        RunFrames(200);
        // A second Escape during that slide must not load Main_Menu_Scene again.
        Assert.Single(loadedLevels.FindAll(name => name == "Main_Menu_Scene"));
    }
}
