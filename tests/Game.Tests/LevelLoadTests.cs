/*
 * Drives a level load from the map. One test presses play, checks the loading window's labels, and
 * after half a second checks the loaded scene, the analytics events, the level manager links and
 * the HUD. The other checks that presses during a panel swap, and repeated presses during the
 * load, still produce a single load of the selected level.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class LevelLoadTests
{
    /// <summary>
    /// Counts the recorded LEVEL LOAD events. Tests compare against the count taken before the
    /// press, because the record keeps earlier tests' events.
    /// </summary>
    static int LevelLoads()
    {
        return FlurryAgent.Instance.Events.Count(e => e.Name == "LEVEL LOAD");
    }

    [Fact]
    public void PlayShowsTheLoadingWindowLoadsTheLevelShowsTheHudAndGivesThePlayerControl()
    {
        GameWorld.Fresh();
        TestScenes.FreshProgress(0);
        TestScenes.RegisterLevel("R1L1");
        MainMenuManager menu = TestScenes.ToMap(1);
        int loads = LevelLoads();

        // Tapping A on reign 1's map starts level 1, and the loading panel is already active when
        // the tap returns.
        EngineHost.TapButton("A");
        Assert.True(menu.LoadingLevelPanel.IsActive);
        LoadingWindow loading = (LoadingWindow)menu.LoadingLevelPanel;
        Assert.Equal("REIGN 1 | LEVEL 1", loading.ReignLabel.text);
        Assert.Equal("LEVELNAME_1_1", loading.LevelName.text);

        EngineHost.RunSeconds(0.5f);
        Assert.Equal("R1L1", Application.loadedLevelName);
        Assert.Equal(1, GameManager.Instance.LastPlayedLevel[0]);
        Assert.Equal(loads + 1, LevelLoads());
        FlurryAgent.LoggedEvent load = FlurryAgent.Instance.Events.Last(e => e.Name == "LEVEL LOAD");
        Assert.Equal("1", load.Parameters["Level"]);
        Assert.Equal("1", load.Parameters["World"]);
        Assert.Contains(FlurryAgent.Instance.Events, e => e.Name == "load level: R1L1");
        Assert.Same(Object.FindObjectOfType(typeof(LevelManager)), GameManager.Instance.LevelManager);
        Assert.Same(GameManager.Instance.LevelManager, menu.levelManager);
        Assert.True(menu.levelManager.Score.Intact);
        Assert.True(menu.InGamePanel.IsActive);
        Assert.Equal("00", menu.currentTotalVinyls.text);
        Assert.False(menu.LoadingLevelPanel.gameObject.activeSelf);
        Assert.True(menu.cController.HasControl());
        // No engine error may have been logged at any point in the load.
        Assert.Empty(EngineHost.Errors);
        TestScenes.FreshProgress();
    }

    [Fact]
    public void PlayIsRefusedDuringThePanelSwapAndASecondPlayIsRefusedDuringTheLoad()
    {
        GameWorld.Fresh();
        TestScenes.FreshProgress(0);
        TestScenes.Complete(1, 1);
        TestScenes.RegisterLevel("R1L2");
        MainMenuManager menu = TestScenes.ToMap(1);
        int loads = LevelLoads();

        // The stick moves to level 2; the panel swaps its content for 0.6 s and refuses A meanwhile.
        EngineHost.SetAxis("Horizontal", 1f);
        EngineHost.Frame();
        EngineHost.SetAxis("Horizontal", 0f);
        // An A tapped during the swap frame must not open the loading panel.
        EngineHost.TapButton("A");
        EngineHost.Frame();
        Assert.False(menu.LoadingLevelPanel.gameObject.activeSelf);

        EngineHost.RunSeconds(1f);
        // After 1 s the swap is over. Two OnClick messages a frame apart plus an A tap all ask to
        // play, yet only one LEVEL LOAD is recorded and level 2 is loaded.
        menu.SelectLevelPanel.PlayLevelButton.SendMessage("OnClick");
        EngineHost.Frame();
        menu.SelectLevelPanel.PlayLevelButton.SendMessage("OnClick");
        EngineHost.TapButton("A");
        EngineHost.RunSeconds(0.5f);
        Assert.Equal("R1L2", Application.loadedLevelName);
        Assert.Equal(loads + 1, LevelLoads());
        Assert.Equal(2, GameManager.Instance.LastPlayedLevel[0]);
        TestScenes.FreshProgress();
    }
}
