/*
 * Tests the pause window during level R1L1. Pausing, either by the pause call or by losing focus,
 * freezes time, the HUD and a looping sound, and logs analytics events. Retry reloads the level,
 * Exit returns to reign 1's map, and keys bound in the pause's options drive the hero. InLevel
 * reaches the level the way a player does, and each test ends with TestScenes.FreshProgress.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class PauseTests
{
    [Fact]
    public void PauseStopsTheLevelItsSoundsAndTimeAndBackBOrStartResumes()
    {
        MainMenuManager menu = InLevel();
        PauseWindow pause = (PauseWindow)menu.PausePanel;
        // A looping sound started before pausing shows that the pause mutes live sounds (volume 0)
        // and that resuming restores them (volume 1).
        AudioSource loop = GameManager.Instance.AudioManager.PlayFX(menu.GetFxEmitteR(), "VinylLoop");

        // The pause button's binding, then losing the focus, then the button again.
        foreach (string resume in new[] { "B", "Start", "Back" })
        {
            // Taking the event count before pausing makes Events[events] the first event this
            // pause logs.
            int events = FlurryAgent.Instance.Events.Count;
            if (resume == "Start") EngineHost.Focus(false);
            else menu.InGamePause();
            EngineHost.RunSeconds(0.5f);
            Assert.True(pause.IsActive);
            Assert.False(menu.InGamePanel.gameObject.activeSelf);
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal(0f, loop.volume);
            Assert.Equal("Game Paused", FlurryAgent.Instance.Events[events].Name);
            // Losing the focus ends the analytics session; getting it back starts one and leaves the game paused.
            Assert.Equal(resume != "Start", FlurryAgent.Instance.SessionOpen);
            if (resume == "Start") EngineHost.Focus(true);
            Assert.True(FlurryAgent.Instance.SessionOpen);
            // With timeScale 0, Time.time must not move across half a second of frames; after
            // resuming it must pass this value.
            float time = Time.time;
            EngineHost.RunSeconds(0.5f);
            Assert.Equal(time, Time.time);

            EngineHost.TapButton(resume);
            EngineHost.RunSeconds(0.5f);
            Assert.False(pause.gameObject.activeSelf);
            Assert.True(menu.InGamePanel.IsActive);
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal(1f, loop.volume);
            Assert.Equal("Game Resumed", FlurryAgent.Instance.Events.Last().Name);
            Assert.True(Time.time > time);
        }
        Assert.Empty(EngineHost.Errors);
        TestScenes.FreshProgress();
    }

    [Fact]
    public void RetryReloadsTheLevelAndExitReturnsToTheMap()
    {
        MainMenuManager menu = InLevel();
        PauseWindow pause = (PauseWindow)menu.PausePanel;
        // The first LevelManager is kept so its destruction on retry can be checked. Unity's
        // overloaded == reports a destroyed object as null, which Assert.Null would not see.
        LevelManager first = menu.levelManager;
        menu.InGamePause();
        EngineHost.RunSeconds(0.5f);
        Assert.True(pause.RetryButton.gameObject.activeSelf);

        int events = FlurryAgent.Instance.Events.Count;
        // Down from Resume to Retry, and A.
        EngineHost.SetAxis("Vertical", -1f);
        EngineHost.Frame();
        EngineHost.SetAxis("Vertical", 0f);
        Assert.Same(pause.RetryButton.gameObject, UICamera.selectedObject);
        EngineHost.TapButton("A");
        EngineHost.RunSeconds(1f);
        Assert.Equal("R1L1", Application.loadedLevelName);
        // Skip limits the search to events logged after the retry, and Single requires exactly one
        // LEVEL LOAD there, carrying Retry = True.
        Assert.Equal("True", FlurryAgent.Instance.Events.Skip(events).Single(e => e.Name == "LEVEL LOAD").Parameters["Retry"]);
        Assert.True(first == null);
        Assert.NotNull(menu.levelManager);
        Assert.True(menu.InGamePanel.IsActive);
        Assert.True(menu.cController.HasControl());
        Assert.Equal(1f, Time.timeScale);

        menu.InGamePause();
        EngineHost.RunSeconds(0.5f);
        // The arrow keys down twice to Exit, and Return.
        EngineHost.TapKey(KeyCode.DownArrow);
        EngineHost.Frame();
        EngineHost.TapKey(KeyCode.DownArrow);
        Assert.Same(pause.ExitButton.gameObject, UICamera.selectedObject);
        EngineHost.TapKey(KeyCode.Return);
        // Five seconds gives the map scene time to load.
        EngineHost.RunSeconds(5f);
        Assert.Equal("mundo-1", Application.loadedLevelName);
        Assert.True(menu.SelectLevelPanel.IsActive);
        Assert.False(pause.gameObject.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Assert.Empty(EngineHost.Errors);
        TestScenes.FreshProgress();
    }

    [Fact]
    public void KeysBoundInThePauseOptionsJumpAndAttackInTheLevel()
    {
        MainMenuManager menu = InLevel();
        SaveTests.KeepingTheSave(() =>
        {
            PauseWindow pause = (PauseWindow)menu.PausePanel;
            menu.InGamePause();
            EngineHost.RunSeconds(0.5f);
            EngineHost.TapButton("Y");
            EngineHost.RunSeconds(0.5f);
            Assert.True(pause.Options.IsActive);
            OptionsTests.BindJAndK(pause.Options.GetComponentInChildren<KeyboardConfig>());
            // The first B closes the options; the second resumes the level.
            EngineHost.TapButton("B");
            EngineHost.RunSeconds(0.5f);
            EngineHost.TapButton("B");
            EngineHost.RunSeconds(0.5f);
            Assert.True(menu.InGamePanel.IsActive);

            Transform hero = menu.cController.transform;
            float ground = hero.position.y;
            // Space, the default jump, no longer lifts the hero: its height stays the same to two
            // decimals.
            EngineHost.TapKey(KeyCode.Space);
            EngineHost.RunSeconds(0.3f);
            Assert.Equal(ground, hero.position.y, 2);
            EngineHost.TapKey(KeyCode.J);
            EngineHost.RunSeconds(0.3f);
            Assert.True(hero.position.y > ground + 0.5f);
            // The jump gets two seconds to play out before the attack keys are tried.
            EngineHost.RunSeconds(2f);

            Animator model = menu.cController.GetComponent<AnimationController>().animatedPlayerModel.GetComponent<Animator>();
            // The old Left Control no longer sets the Attack parameter, while K sets it within one
            // frame.
            EngineHost.TapKey(KeyCode.LeftControl);
            EngineHost.Frame();
            Assert.False(model.GetBool("Attack"));
            EngineHost.TapKey(KeyCode.K);
            EngineHost.Frame();
            Assert.True(model.GetBool("Attack"));
            Assert.Empty(EngineHost.Errors);
        });
        TestScenes.FreshProgress();
    }

    // From the start, through reign 1's map and its level panel, into level 1 with the HUD up and the hero in control.
    internal static MainMenuManager InLevel()
    {
        GameWorld.Fresh();
        // Progress is reset with FreshProgress(0) and R1L1 is registered before reign 1's map
        // opens; A on its level panel then loads the level.
        TestScenes.FreshProgress(0);
        TestScenes.RegisterLevel("R1L1");
        MainMenuManager menu = TestScenes.ToMap(1);
        EngineHost.TapButton("A");
        EngineHost.RunSeconds(0.5f);
        Assert.Equal("R1L1", Application.loadedLevelName);
        Assert.True(menu.InGamePanel.IsActive);
        return menu;
    }
}
