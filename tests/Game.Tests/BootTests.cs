/*
 * Checks the save round trip and the menu's start. BootTests reads the save written when the game
 * first ran. SplashTests loads scene 0 and follows the fade to the splash and the removal of a
 * second menu root.
 */
using System.IO;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class BootTests
{
    [Fact]
    public void FirstUseWritesTheSaveAndLoadDataReadsBackWhatSaveGameWrote()
    {
        GameManager game = GameManager.Instance;
        // There is no Fresh here: the save file must already exist from the game's first start.
        Assert.True(File.Exists(GameWorld.SaveFile));

        int vinyls = game.VinylsCollected;
        HelmetTypes helmet = game.CurrentHelmet;
        game.VinylsCollected = 123;
        game.CurrentHelmet = HelmetTypes.Spartan;
        // Saves changed values, clobbers them in memory, and expects LoadData to bring back 123
        // and Spartan from the file.
        game.SaveGame();
        game.VinylsCollected = 0;
        game.CurrentHelmet = HelmetTypes.Standard;

        PlayerProgression.LoadData();

        Assert.Equal(123, game.VinylsCollected);
        Assert.Equal(HelmetTypes.Spartan, game.CurrentHelmet);
        game.VinylsCollected = vinyls;
        game.CurrentHelmet = helmet;
        // Saving the original values again leaves the file as the test found it.
        game.SaveGame();
    }
}

[Collection("Game")]
public class SplashTests
{
    [Fact]
    public void SceneZeroStartsTheGameFadesToTheSplashAndASecondMenuRootRemovesItself()
    {
        GameWorld.Fresh();
        EngineHost.LoadScene(GameHost.MenuScene);
        // At 0.3 s the menu is registered and its data loaded, with the black fade up and the
        // splash still hidden.
        EngineHost.RunSeconds(0.3f);
        MainMenuManager menu = GameManager.Instance.MenuManager;

        Assert.Same(UnityEngine.Object.FindObjectOfType(typeof(MainMenuManager)), menu);
        Assert.Equal(DialogManager.TotalDialogLines, DialogManager.DialogLines.Length);
        Assert.NotNull(MissionsManager.Instance.missionCategories);
        Assert.NotNull(GameManager.Instance.AudioManager);
        Assert.True(menu.AUDIO.activeSelf);
        Assert.True(menu.FadePanelBlack.gameObject.activeSelf);
        Assert.False(menu.SplashScreenPanel.gameObject.activeSelf);

        int steamUpdates = SteamManager.Instance.UpdateCount;
        // By 1.0 s in all, the fade has given way to the splash, the intro camera animation is
        // playing and Steam has been updated meanwhile.
        EngineHost.RunSeconds(0.7f);
        Assert.True(menu.SplashScreenPanel.IsActive);
        Assert.False(menu.FadePanelBlack.gameObject.activeSelf);
        Assert.True(menu.splashBackground.activeSelf);
        Assert.True(menu.cameraIntroanimation.IsPlaying("CameraGameStart"));
        Assert.True(SteamManager.Instance.UpdateCount > steamUpdates);

        // Scene 0 built again while a menu is registered: the new root destroys itself.
        EngineHost.Construct(MenuScene.Build);
        // One frame lets the new root find the registered menu and destroy itself, leaving the
        // first menu in place.
        EngineHost.Frame();
        Assert.Single(UnityEngine.Object.FindObjectsOfType<MainMenuManager>());
        Assert.Same(menu, GameManager.Instance.MenuManager);
        Assert.True(menu.SplashScreenPanel.IsActive);
    }
}
