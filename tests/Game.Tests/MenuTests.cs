/*
 * Tests the main menu from boot: the splash screen, the reign window with locked and open worlds,
 * loading a world map through its LoadingWorld panel, and the exit prompt. Input goes through
 * EngineHost (keys, named buttons and the horizontal axis), and focus is read from
 * UICamera.selectedObject. The exit test checks the save that comes with quitting by loading the
 * progress back. That test then returns the vinyl count to its earlier value and saves again.
 */
using UnityEngine;
using Xunit;

[Collection("Game")]
public class MenuTests
{
    [Fact]
    public void AKeyDuringTheIntroShowsTheStartButtonAndAOpensTheReignWindow()
    {
        GameWorld.Fresh();
        MainMenuManager menu = TestScenes.Boot();
        SplashScreenWindow splash = (SplashScreenWindow)menu.SplashScreenPanel;
        Assert.False(splash.StartButton.activeSelf);

        // A key press during the intro brings up the start button and gives it focus; the reign
        // window appears only after A.
        EngineHost.TapKey(KeyCode.Space);
        EngineHost.Frame();
        Assert.True(splash.StartButton.activeSelf);
        Assert.Same(splash.StartButton, UICamera.selectedObject);
        Assert.False(menu.SelectReignPanel.gameObject.activeSelf);

        EngineHost.TapButton("A");
        EngineHost.RunSeconds(0.5f);
        Assert.True(menu.SelectReignPanel.IsActive);
        Assert.False(splash.gameObject.activeSelf);
    }

    [Fact]
    public void ALockedWorldRefusesTheClickAndAnOpenOneLoadsItsMapThroughTheLoadingScreen()
    {
        GameWorld.Fresh();
        TestScenes.FreshProgress();
        // Completing reign 1's level 15 opens world 2. Entry 1 of LastPlayedLevel belongs to reign
        // 2, which later opens on level 3.
        TestScenes.Complete(1, 15);
        GameManager.Instance.LastPlayedLevel[1] = 3;
        TestScenes.RegisterWorldMap(2);
        MainMenuManager menu = TestScenes.Boot();
        TestScenes.ToReignWindow();

        // World 3 is still locked, so the click leaves the reign window open and creates no
        // loading panel.
        GameObject.Find("World3").SendMessage("OnClick");
        EngineHost.RunSeconds(1f);
        Assert.True(menu.SelectReignPanel.IsActive);
        Assert.Null(menu.LoadingWorldPanel);

        // The stick moves from world 1 to world 2, and A loads it.
        EngineHost.SetAxis("Horizontal", 1f);
        EngineHost.Frame();
        EngineHost.SetAxis("Horizontal", 0f);
        Assert.Same(GameObject.Find("World2"), UICamera.selectedObject);
        EngineHost.TapButton("A");
        EngineHost.RunSeconds(1f);
        // The panel is created from its world's prefab, hence the "(Clone)" name, and the menu
        // scene stays loaded while it shows.
        Assert.Equal("LoadingWorld_2(Clone)", menu.LoadingWorldPanel.name);
        Assert.True(menu.LoadingWorldPanel.IsActive);
        Assert.Equal(GameHost.MenuScene, Application.loadedLevelName);

        EngineHost.RunSeconds(5f);
        Assert.Equal("mundo-2", Application.loadedLevelName);
        Assert.Equal(2, GameManager.Instance.CurrentReign);
        Assert.Equal(3, GameManager.Instance.CurrentLevel);
        // Once "mundo-2" is loaded, the panel is gone, the level window is active, and the menu's
        // selectLM is the scene's only selectLevelManager.
        Assert.Null(menu.LoadingWorldPanel);
        Assert.Null(GameObject.Find("LoadingWorld_2(Clone)"));
        Assert.True(menu.SelectLevelPanel.IsActive);
        Assert.Same(menu.selectLM, Object.FindObjectOfType(typeof(selectLevelManager)));
        TestScenes.FreshProgress();
    }

    [Fact]
    public void BOpensAndClosesTheExitPromptXAsksForTheOverlayAndYesSavesAndQuits()
    {
        GameWorld.Fresh();
        MainMenuManager menu = TestScenes.Boot();
        TestScenes.ToReignWindow();
        SelectReignWindow reign = (SelectReignWindow)menu.SelectReignPanel;

        EngineHost.TapButton("B");
        EngineHost.Frame();
        Assert.True(reign.ExitConfirmation.activeSelf);
        // The prompt opens with focus on the default exit button; the arrows move between it and
        // its sibling "No".
        Assert.Same(reign.DefaultExitButton, UICamera.selectedObject);
        EngineHost.TapKey(KeyCode.RightArrow);
        Assert.Same(reign.DefaultExitButton.transform.parent.Find("No").gameObject, UICamera.selectedObject);
        EngineHost.TapKey(KeyCode.LeftArrow);
        Assert.Same(reign.DefaultExitButton, UICamera.selectedObject);
        EngineHost.TapButton("B");
        EngineHost.RunSeconds(0.5f);
        Assert.False(reign.ExitConfirmation.activeSelf);
        // Closing the prompt with B enables the reign window's button keys again.
        Assert.True(reign.ButtonKeys[0].enabled);

        int overlays = SteamManager.Instance.OverlayRequests;
        EngineHost.TapButton("X");
        Assert.Equal(overlays + 1, SteamManager.Instance.OverlayRequests);

        int vinyls = GameManager.Instance.VinylsCollected;
        EngineHost.TapKey(KeyCode.Escape);
        // The vinyl count is raised in memory before quitting so that loading afterwards shows
        // whether the quit saved it.
        GameManager.Instance.VinylsCollected = vinyls + 5;
        Assert.True(FlurryAgent.Instance.SessionOpen);
        // Choosing the default exit button saves, closes the analytics session and asks the engine
        // to quit.
        reign.DefaultExitButton.SendMessage("OnClick");
        Assert.True(EngineHost.QuitRequested);
        Assert.False(FlurryAgent.Instance.SessionOpen);
        GameManager.Instance.VinylsCollected = vinyls;
        PlayerProgression.LoadData();
        Assert.Equal(vinyls + 5, GameManager.Instance.VinylsCollected);
        GameManager.Instance.VinylsCollected = vinyls;
        GameManager.Instance.SaveGame();
        // The tests play on after the quit: the focus starts the session again.
        EngineHost.Focus(true);
        Assert.True(FlurryAgent.Instance.SessionOpen);
    }
}
