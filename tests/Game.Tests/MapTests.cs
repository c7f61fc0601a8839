/*
 * Tests the world map: the states of the level buttons (pulsador_mundo), level selection by stick
 * and by tap, the reward for the first dialog line, and each reign's unlock rules. Progress is set
 * through TestScenes.FreshProgress and Complete, and the map is opened with TestScenes.ToMap.
 * Saving is checked by changing a value in memory and then calling PlayerProgression.LoadData(),
 * which brings the stored value back. Most tests end with FreshProgress() so the next test starts
 * without progress.
 */
using UnityEngine;
using Xunit;

[Collection("Game")]
public class MapTests
{
    /// <summary>
    /// A stick flick of one frame, released at once, with a second afterwards for the selection to
    /// settle; it moves the selection by one step.
    /// </summary>
    static void Move(float x)
    {
        EngineHost.SetAxis("Horizontal", x);
        EngineHost.Frame();
        EngineHost.SetAxis("Horizontal", 0f);
        EngineHost.RunSeconds(1f);
    }

    [Fact]
    public void TheMapUnlocksTheNextLevelAndSavesItAndTheStickSelectsOpenLevelsOnly()
    {
        GameWorld.Fresh();
        TestScenes.FreshProgress(0);
        TestScenes.Complete(1, 1);
        LevelScore first = GameManager.Instance.GetLevelScore(1, 1);
        // Level 1 counted as intact and with all vinyls shows the first two medals and hides the
        // third, and the first medal uses the sprite "endlevel-corazondorado".
        first.Intact = true;
        first.AllVinyls = true;
        MainMenuManager menu = TestScenes.ToMap(1);
        SelectLevelWindow panel = menu.SelectLevelPanel;

        // Completing level 1 opens level 2 only; level 3 stays locked.
        Assert.Equal(pulsador_mundo.pulsador_state.completed, TestScenes.State(1));
        Assert.Equal(pulsador_mundo.pulsador_state.available, TestScenes.State(2));
        Assert.Equal(pulsador_mundo.pulsador_state.not_available, TestScenes.State(3));
        Assert.Equal("LEVEL 1", panel.CurrentLevelLabel.text);
        Assert.True(panel.Medals[0].gameObject.activeSelf);
        Assert.True(panel.Medals[1].gameObject.activeSelf);
        Assert.False(panel.Medals[2].gameObject.activeSelf);
        Assert.Equal("endlevel-corazondorado", panel.Medals[0].spriteName);

        Move(1f);
        Assert.Equal(2, GameManager.Instance.CurrentLevel);
        Assert.Equal("LEVEL 2", panel.CurrentLevelLabel.text);
        // Level 2 has no score yet, so its medals are hidden.
        Assert.False(panel.Medals[0].gameObject.activeSelf);
        // A second push right leaves the selection on level 2 because level 3 is locked.
        Move(1f);
        Assert.Equal(2, GameManager.Instance.CurrentLevel);
        Assert.Equal("LEVEL 2", panel.CurrentLevelLabel.text);

        // Opening the map marked level 2's unlock as shown and saved it; clearing the flag in
        // memory and loading again brings back the saved true.
        GameManager.Instance.GetLevelScore(1, 2).UnlockShown = false;
        PlayerProgression.LoadData();
        Assert.True(GameManager.Instance.GetLevelScore(1, 2).UnlockShown);
        TestScenes.FreshProgress();
    }

    [Fact]
    public void TappingAnOpenLevelSelectsItAndALockedOneIsRefused()
    {
        GameWorld.Fresh();
        TestScenes.FreshProgress(0);
        TestScenes.Complete(1, 1);
        TestScenes.ToMap(1);

        Tap(2);
        Assert.Equal(2, GameManager.Instance.CurrentLevel);
        Tap(3);
        Assert.Equal(2, GameManager.Instance.CurrentLevel);
        TestScenes.FreshProgress();
    }

    static void Tap(int level)
    {
        Camera cam = GameObject.Find("CameraMap").camera;
        // Converts the level button's world position through the map camera to a screen point,
        // then presses and releases there one frame apart as a tap.
        EngineHost.SetMousePosition(cam.WorldToScreenPoint(GameObject.Find("pulsador" + level).transform.position));
        EngineHost.PressMouse(0);
        EngineHost.Frame();
        EngineHost.ReleaseMouse(0);
        EngineHost.RunSeconds(1f);
    }

    [Fact]
    public void TheFirstLineOpensLevelOneAndPaysTenVinylsOnce()
    {
        GameWorld.Fresh();
        TestScenes.FreshProgress();
        MainMenuManager menu = TestScenes.ToMap(1);
        // Without progress, level 1 is locked and the play dialog opens on Zeus's intro.
        Assert.Equal(pulsador_mundo.pulsador_state.not_available, TestScenes.State(1));
        Assert.True(menu.SelectLevelPanel.PlayDialogPanel.activeSelf);
        Assert.Equal("ACTOR_INTRO_ZEUS", menu.SelectLevelPanel.ActorIntroLabel.text);

        EngineHost.TapButton("A");
        EngineHost.RunSeconds(1f);
        DialogWindow dialog = menu.DialogPanel;
        Assert.True(dialog.IsActive);
        Assert.Equal("DIALOG_LINE_1", dialog.LineLabel.text);
        // The first line shows its reward of 10 vinyls, and the reward bubble is active.
        Assert.Equal("+ 10", dialog.VinylRwardLabel.text);
        Assert.True(dialog.BubbleVinylRwardLabel.transform.parent.gameObject.activeSelf);

        EngineHost.TapKey(KeyCode.Return);
        EngineHost.RunSeconds(3f);
        Assert.False(dialog.gameObject.activeSelf);
        Assert.True(menu.SelectLevelPanel.IsActive);
        // Closing the line pays the 10 vinyls and opens level 1.
        Assert.Equal(10, GameManager.Instance.VinylsCollected);
        Assert.Equal(pulsador_mundo.pulsador_state.available, TestScenes.State(1));
        // Both the seen line and the vinyls were saved, because clearing them in memory and
        // loading restores them.
        GameManager.Instance.DialogLinesProgression[0] = false;
        GameManager.Instance.VinylsCollected = 0;
        PlayerProgression.LoadData();
        Assert.True(GameManager.Instance.DialogLinesProgression[0]);
        Assert.Equal(10, GameManager.Instance.VinylsCollected);

        // Zeus again: his only open line is seen, so it plays without a reward.
        menu.selectLM.ZeusButton.SendMessage("OnClick");
        EngineHost.RunSeconds(1f);
        EngineHost.TapButton("A");
        EngineHost.RunSeconds(1f);
        Assert.Equal("DIALOG_LINE_1", dialog.LineLabel.text);
        Assert.False(dialog.BubbleVinylRwardLabel.transform.parent.gameObject.activeSelf);
        // Escape closes the replayed line, and the vinyl count stays at 10 because no second
        // reward is paid.
        EngineHost.TapKey(KeyCode.Escape);
        EngineHost.RunSeconds(3f);
        Assert.False(dialog.gameObject.activeSelf);
        Assert.Equal(10, GameManager.Instance.VinylsCollected);
        TestScenes.FreshProgress();
    }

    // The map built again from the progress, as LoadWorldN does when its map is already loaded, with the unlock
    // animations played; then the levels that must be open and those that must stay locked.
    static void Check(int[] open, int[] locked)
    {
        GameManager.Instance.MenuManager.selectLM.Initialize();
        // 1.5 seconds lets the unlock animations finish before the states are read.
        EngineHost.RunSeconds(1.5f);
        // Open means any state but not_available, so completed levels pass as open too.
        foreach (int level in open) Assert.NotEqual(pulsador_mundo.pulsador_state.not_available, TestScenes.State(level));
        foreach (int level in locked) Assert.Equal(pulsador_mundo.pulsador_state.not_available, TestScenes.State(level));
    }

    [Fact]
    public void EachReignOpensItsBranchingLevelsGruntAndTitanByItsOwnRules()
    {
        GameWorld.Fresh();
        TestScenes.FreshProgress(0);
        TestScenes.Complete(1, 1, 2, 3, 4);
        TestScenes.ToMap(1);
        // In reign 1, completing 1 to 4 opens 2, 5 and 6 but not 7 or 14. Completing 5 and 6 opens
        // 7, and completing 7 opens 14.
        Check(new[] { 2, 5, 6 }, new[] { 7, 14 });
        TestScenes.Complete(1, 5, 6);
        Check(new[] { 7 }, new[] { 8, 10, 14 });
        TestScenes.Complete(1, 7);
        Check(new[] { 14 }, new[] { 8, 10 });
        TestScenes.Complete(1, 14, 8, 9, 10, 11);
        // After 14 and 8 to 11, level 12 opens while 13 and 15 stay locked; completing 12 and 13
        // opens 15.
        Check(new[] { 8, 10, 12 }, new[] { 13, 15 });
        TestScenes.Complete(1, 12, 13);
        Check(new[] { 15 }, new int[0]);

        // Reign 2 opens from reign 1's titan; its level 1 waits for its own first line.
        GameWorld.Fresh();
        TestScenes.FreshProgress(0);
        TestScenes.Complete(1, 15);
        TestScenes.Complete(2, 1, 2);
        TestScenes.ToMap(2);
        Check(new int[0], new[] { 1, 3, 5 });
        GameManager.Instance.DialogLinesProgression[9] = true;
        // Unlike reign 1, completing 1 and 2 here already opens 3 and 5, while 4 and 7 stay
        // locked.
        Check(new[] { 1, 2, 3, 5 }, new[] { 4, 7 });
        TestScenes.Complete(2, 3, 4, 5, 6);
        Check(new[] { 7 }, new[] { 8, 14 });
        TestScenes.Complete(2, 7);
        Check(new[] { 14 }, new[] { 8 });
        TestScenes.Complete(2, 14, 8, 9, 10, 11);
        // After 14 and 8 to 11, reign 2 opens 13 as well as 12, which reign 1 does not.
        Check(new[] { 8, 12, 13 }, new[] { 15 });
        TestScenes.Complete(2, 12, 13);
        Check(new[] { 15 }, new int[0]);

        // Reign 3: Hercules has the first line.
        GameWorld.Fresh();
        TestScenes.FreshProgress(0, 9);
        TestScenes.Complete(2, 15);
        TestScenes.Complete(3, 1, 2, 3);
        TestScenes.ToMap(3);
        Check(new int[0], new[] { 1, 2 });
        GameManager.Instance.DialogLinesProgression[18] = true;
        Check(new[] { 1, 2, 14 }, new[] { 4, 9 });
        TestScenes.Complete(3, 14);
        Check(new[] { 4, 9 }, new[] { 15 });
        TestScenes.Complete(3, 4, 5, 6, 7, 8, 10, 11, 12, 13);
        Check(new[] { 15 }, new int[0]);
        TestScenes.FreshProgress();
    }
}
