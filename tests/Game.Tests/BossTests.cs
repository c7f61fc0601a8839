/*
 * Exercises the boss fights end to end: the Grunt rhythm fight, the armoured Grunt duel, the Titan
 * touch battle and the Titan rhythm fights with their walk, dialogs, end panels, retry, world
 * unlock and outro. Helpers build each scene through BossScenes, setting fight values in the
 * callback handed to the scene loader, and return the controller. Each test then steps the engine
 * by frames, seconds or RunUntil conditions through EngineHost and checks UI objects, saved level
 * scores and achievements. Tests share GameManager.Instance and saved progress, so Dispose resets
 * progress after each one. Most end by requiring EngineHost.Errors to be empty, so any logged
 * error fails them.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// xUnit runs tests in the same collection one at a time, which keeps these tests from touching the
/// shared game state at the same moment.
/// </summary>
[Collection("Game")]
public class BossTests : IDisposable
{
    // Each test starts from the progress it sets and leaves none behind.
    public void Dispose()
    {
        // xUnit builds a new instance for every test and disposes it afterwards, so this reset
        // follows each test.
        TestScenes.FreshProgress();
    }

    static Achievement Achievement(AchievementTypes type)
    {
        // The enum value, cast to int, is the index into the achievement list, so the list order
        // has to follow AchievementTypes.
        return AchievementManager.GetAchivements()[(int)type];
    }

    // "GRUNT" as the player reaches it; ForceWin and the cost of a miss are the scene's settings.
    static GruntController Grunt(bool forceWin, int missCost)
    {
        GruntController grunt = null;
        // The grunt is only found inside the callback PlayLevel is given; if that callback never
        // ran, the method would return null.
        BossScenes.PlayLevel(1, 14, "GRUNT", () =>
        {
            grunt = BossScenes.Grunt();
            grunt.ForceWin = forceWin;
            grunt.ouendanManager.FailedButtonScore = missCost;
        });
        return grunt;
    }

    [Fact]
    public void GruntFightEachPerfectSequenceWinsAMedalAndTheWinIsSavedAndShown()
    {
        GruntController grunt = Grunt(true, 1);
        OuendanManager m = grunt.ouendanManager;
        MainMenuManager menu = GameManager.Instance.MenuManager;
        // Clearing the flag first means the later check can only pass if this win sets it.
        AchievementManager.GetAchivements()[(int)AchievementTypes.WIN_GRUNT].Completed = false;
        // Baseline for the counter; three perfect sequences must add exactly one.
        int perfectWins = Achievement(AchievementTypes.WIN_GRUNT_3_TIMES_3_MEDALS).iCounter;

        // The intro clip ends in combat; the combat clip starts each sequence and hides it once played.
        grunt.SetState(GruntController.GruntStates.Combat);
        Assert.True(grunt.PerseoCombat.gameObject.activeSelf);
        TapButton[][] sequences = { m.ouendanButtonsP1, m.ouendanButtonsP2, m.ouendanButtonsP3 };
        // Sequence numbers given to StartOuendan count from 1, while Medals and MedalEffects count
        // from 0: for i = 2, ouendanButtonsP3 is played and Medals[2] must show "medalla_3".
        for (int i = 0; i < 3; i++)
        {
            grunt.StartOuendan(i + 1);
            BossScenes.Play(sequences[i]);
            grunt.HideOuendan();
            Assert.Equal("medalla_" + (i + 1), m.Medals[i].spriteName);
            Assert.True(m.MedalEffects[i].activeSelf);
        }
        grunt.EndGame();
        // The end of the fight is animated, so six seconds pass before the end panel is inspected.
        EngineHost.RunSeconds(6);

        EndLevelWindow end = menu.EndLevelOuendanPanel;
        Assert.True(end.IsActive);
        Assert.Equal(EndLevelWindow.EndLevelType.Grunt, end.CurrentType);
        Assert.Equal("GRUNT_DEFEATED", end.OuendanHeader.text);
        Assert.True(end.EndLevelIntactusON.gameObject.activeSelf && end.EndLevelVinilusON.gameObject.activeSelf && end.EndLevelPegasusON.gameObject.activeSelf);
        // Reloading progress before reading the level score makes the checks cover what was saved,
        // not only the fight's own score.
        PlayerProgression.LoadData();
        LevelScore best = GameManager.Instance.GetLevelScore(1, 14);
        Assert.True(best.Completed && best.Intact && best.AllVinyls && best.PegasusFound);
        Assert.True(Achievement(AchievementTypes.WIN_GRUNT).Completed);
        Assert.Equal(perfectWins + 1, Achievement(AchievementTypes.WIN_GRUNT_3_TIMES_3_MEDALS).iCounter);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void GruntWinMergesIntoTheBestScoreAndTakesNoMedalAway()
    {
        GruntController grunt = Grunt(true, 1);
        OuendanManager m = grunt.ouendanManager;
        // An earlier win's medal.
        GameManager.Instance.GetLevelScore(1, 14).PegasusFound = true;
        int perfectWins = Achievement(AchievementTypes.WIN_GRUNT_3_TIMES_3_MEDALS).iCounter;

        // The first sequence perfect, the others each with a press that has no button to hit.
        grunt.SetState(GruntController.GruntStates.Combat);
        grunt.StartOuendan(1);
        BossScenes.Play(m.ouendanButtonsP1);
        grunt.HideOuendan();
        foreach (TapButton[] sequence in new[] { m.ouendanButtonsP2, m.ouendanButtonsP3 })
        {
            grunt.StartOuendan(sequence == m.ouendanButtonsP2 ? 2 : 3);
            // Waiting until the first button is visible makes the "Y" tap land while the sequence
            // is running.
            BossScenes.RunUntil(() => sequence[0].gameObject.activeSelf);
            EngineHost.TapButton("Y");
            grunt.HideOuendan();
        }
        grunt.EndGame();

        // This fight's own score has neither AllVinyls nor PegasusFound, yet the best score keeps
        // the PegasusFound set before the fight.
        Assert.True(grunt.Score.Intact);
        Assert.False(grunt.Score.AllVinyls || grunt.Score.PegasusFound);
        Assert.Equal("medalla-2", m.Medals[1].spriteName);
        LevelScore best = GameManager.Instance.GetLevelScore(1, 14);
        Assert.True(best.Completed && best.Intact && best.PegasusFound);
        Assert.False(best.AllVinyls);
        // Only the first sequence was perfect, so the three-medal counter stays where it was.
        Assert.Equal(perfectWins, Achievement(AchievementTypes.WIN_GRUNT_3_TIMES_3_MEDALS).iCounter);
    }

    [Fact]
    public void GruntFightWithoutForceWinIsLostAtZeroAndShowsTheRetryPanel()
    {
        // Without ForceWin the fight can be lost, and each miss costs 25.
        GruntController grunt = Grunt(false, 25);
        OuendanManager m = grunt.ouendanManager;
        MainMenuManager menu = GameManager.Instance.MenuManager;
        grunt.SetState(GruntController.GruntStates.Combat);
        grunt.StartOuendan(1);
        BossScenes.RunUntil(() => m.ouendanButtonsP1[0].gameObject.activeSelf);
        // Two missed "B" presses, a frame apart, must bring Perseo's score to exactly 0.
        EngineHost.TapButton("B");
        EngineHost.Frame();
        EngineHost.TapButton("B");
        Assert.Equal(0f, m.GetPerseoScore());

        // The fight is lost: the buttons go, the lose animations play; the lose clip ends the game.
        EngineHost.RunSeconds(4);
        // Find returning null shows the OuendanButtons child was removed, not just hidden.
        Assert.Null(m.transform.Find("OuendanButtons"));
        Assert.False(m.Pausebutton.gameObject.activeSelf);
        // StringToHash on the full layer path gives the same hash as nameHash, so this checks
        // layer 0 is in the Loose state.
        Assert.Equal(Animator.StringToHash("Base Layer.Loose"), grunt.GruntCombat.GetCurrentAnimatorStateInfo(0).nameHash);
        grunt.EndGame();
        EngineHost.RunSeconds(2);
        Assert.True(menu.RetryPanel.IsActive);
        Assert.False(menu.EndLevelOuendanPanel.gameObject.activeSelf);
        // A lost fight must leave the level's saved score uncompleted.
        Assert.False(GameManager.Instance.GetLevelScore(1, 14).Completed);

        // Retry loads the fight again through the loading window.
        PauseWindow retry = (PauseWindow)menu.RetryPanel;
        // Retrying waits for the panel's first tween to finish.
        BossScenes.RunUntil(() => !retry.tweens[0].enabled);
        retry.TryRetry();
        // Seeing the loading panel appear and then disappear shows the reload went through it.
        BossScenes.RunUntil(() => menu.LoadingLevelPanel.gameObject.activeSelf);
        BossScenes.RunUntil(() => !menu.LoadingLevelPanel.gameObject.activeSelf);
        GruntController again = (GruntController)UnityEngine.Object.FindObjectOfType(typeof(GruntController));
        // The retry builds a new controller, and LastScore now points at that new fight's Score
        // object.
        Assert.NotSame(grunt, again);
        Assert.Same(again.Score, GameManager.Instance.LastScore);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void GruntDuelLostWhileArmoredGivesTheMainCameraBackAndResetsTheFight()
    {
        GameWorld.Fresh();
        // The armoured flag is set before the duel is built.
        GameManager.Instance.Armored = true;
        GruntEnemy duel = null;
        EngineHost.Construct(() => duel = BossScenes.GruntDuel());
        Camera main = Camera.main;
        duel.StartCombat();
        EngineHost.RunSeconds(3.5f);
        Assert.True(duel.cameras[0].gameObject.activeSelf);
        // Camera.main returns null when no enabled camera is tagged as main, so while the duel
        // camera is on the main camera is off.
        Assert.Null(Camera.main);

        // Nobody taps: the grunt fills the meter, and the armour takes the loss.
        BossScenes.RunUntil(() => duel.Model.animation.IsPlaying("LooseArmored_copy"));
        EngineHost.RunSeconds(1.5f);
        // Assert.Same requires the very camera that was main before the duel to be main again.
        Assert.Same(main, Camera.main);
        Assert.False(duel.cameras[0].gameObject.activeSelf);
        // The reset leaves the Fight_copy clip halfway through its length.
        Assert.Equal(0.5f, duel.Model.animation["Fight_copy"].normalizedTime);
        Assert.Empty(EngineHost.Errors);
    }

    static bool Lit(TitanTouch piece)
    {
        // A piece counts as lit only when its outer sphere is active and also drawn; an active but
        // unrendered sphere is how the Titan's pieces light unseen.
        return piece.ExternalSphere.activeInHierarchy && piece.ExternalSphere.renderer.enabled;
    }

    // The older touch battle on reign 1's Titan level, with the Titan's meter at the points given, two frames in.
    static TitanGameplayManager TouchBattle(float titanPoints = 0f)
    {
        // Reign and level are set before progress is reset and the battle is built, so the battle
        // loads as reign 1, level 15.
        GameWorld.Fresh();
        GameManager game = GameManager.Instance;
        game.CurrentReign = 1;
        game.CurrentLevel = 15;
        TestScenes.FreshProgress();
        TitanGameplayManager battle = null;
        EngineHost.Construct(() => battle = BossScenes.TouchBattle());
        // The Titan's meter is set after construction but before the two frames run, so the first
        // turn sees this value.
        battle.titan_funkometer_points = titanPoints;
        EngineHost.RunFrames(2);
        return battle;
    }

    [Fact]
    public void TouchBattleTitanPlaysItsPiecesThenPerseoTouchesHisLitPiecesUntilTheMeterIsFull()
    {
        // Perseo picks HARD on each of his turns but never touches: the Titan fills its meter, and the level is lost.
        TitanGameplayManager lost = TouchBattle();
        while (lost.titan_funkometer_points < lost.total_funkometer_points)
        {
            // Either Perseo's HARD button appears or the Titan's meter fills; the check on the
            // meter lets the wait end on the last Titan turn.
            BossScenes.RunUntil(() => EngineHost.GuiText.Contains("HARD") || lost.titan_funkometer_points >= lost.total_funkometer_points);
            if (EngineHost.GuiText.Contains("HARD"))
            {
                EngineHost.ClickGui("HARD");
                EngineHost.Frame();
            }
        }
        EngineHost.RunFrames(2);
        Assert.True(lost.perseus_funkometer_points < lost.total_funkometer_points);
        Assert.True(GameManager.Instance.LevelManager.EndLevel);
        Assert.False(GameManager.Instance.GetLevelScore(1, 15).Completed);

        // Ahead by up to a third against Perseo's nothing, the Titan picks a difficulty on every roll.
        for (int i = 0; i < 100; i++)
        {
            Animator ahead = TouchBattle(20f).Titan.GetComponent<Animator>();
            // Assert.Contains with a predicate passes when at least one of the three animator
            // bools is true.
            Assert.Contains(new[] { "easySelected", "mediumSelected", "hardSelected" }, ahead.GetBool);
        }
        Assert.Empty(EngineHost.Errors);

        TitanGameplayManager battle = TouchBattle();
        GameManager game = GameManager.Instance;
        TitanTouch[] pieces = battle.Tablero.GetComponentsInChildren<TitanTouch>(true);

        // The Titan's turn: it picks a difficulty and its pieces light unseen, one after the other, scoring for it.
        Assert.Equal(GameManager.LevelType.TitanBattle, game.LevelManager.CurrentLevelType);
        Animator titan = battle.Titan.GetComponent<Animator>();
        Assert.Contains(new[] { "easySelected", "mediumSelected", "hardSelected" }, titan.GetBool);
        // Waiting for the second piece's sphere means the Titan's lighting is under way when no
        // piece may yet count as lit.
        BossScenes.RunUntil(() => pieces[1].ExternalSphere.activeInHierarchy);
        Assert.DoesNotContain(pieces, Lit);
        BossScenes.RunUntil(() => EngineHost.GuiText.Contains("HARD"));
        // After the Titan's first turn its meter must lie between 9.9 and 25.
        Assert.InRange(battle.titan_funkometer_points, 9.9f, 25f);

        // Perseo picks HARD on each of his turns and touches each piece as it lights, until his meter is full.
        while (battle.perseus_funkometer_points < battle.total_funkometer_points)
        {
            // Each pass either sees Perseo's turn start (HARD shown) or a lit piece to touch.
            BossScenes.RunUntil(() => pieces.Any(Lit) || EngineHost.GuiText.Contains("HARD"));
            if (EngineHost.GuiText.Contains("HARD"))
            {
                EngineHost.ClickGui("HARD");
                EngineHost.Frame();
                // After choosing HARD the loop goes back to wait for a lit piece instead of
                // touching straight away.
                continue;
            }
            TitanTouch piece = pieces.First(Lit);
            float points = battle.perseus_funkometer_points;
            // The piece's world position is turned into screen coordinates so the press lands on
            // it.
            EngineHost.SetMousePosition(Camera.main.WorldToScreenPoint(piece.transform.position));
            EngineHost.PressMouse(0);
            EngineHost.Frame();
            EngineHost.ReleaseMouse(0);
            // Every touch after choosing HARD must add exactly DIFICULT_Reward to Perseo's meter
            // and put the piece out.
            Assert.Equal(points + battle.DIFICULT_Reward, battle.perseus_funkometer_points);
            Assert.False(Lit(piece));
        }
        EngineHost.RunFrames(2);

        // Touching each lit piece as it appears must leave the missed count at 0.
        Assert.Equal(0, battle.total_missed_totuches);
        Assert.True(game.GetLevelScore(1, 15).Completed);
        Assert.Empty(EngineHost.Errors);
    }

    // A Titan's level as the player reaches it; with skip, a key skips the intro walk.
    static TitanManager Titan(int reign, string scene, DialogManager.Actors actor, bool skip, int titanScore = 75)
    {
        TitanManager titan = null;
        BossScenes.PlayLevel(reign, 15, scene, () =>
        {
            titan = BossScenes.Titan(actor);
            // The Titan's average score is set while the scene is built, before any sequence
            // plays.
            titan.ouendanManager.TitanAvgScore = titanScore;
        });
        // Cleared after loading so WinRounds can only see it set by this win.
        AchievementManager.GetAchivements()[(int)AchievementTypes.WIN_TITAN].Completed = false;
        if (skip)
        {
            EngineHost.TapKey(KeyCode.Space);
            // A false cController after Space shows the intro walk was skipped.
            Assert.False(titan.cController);
        }
        return titan;
    }

    // Perseo answers each of the Titan's three sequences without a miss, and wins.
    static EndLevelWindow WinRounds(TitanManager titan)
    {
        OuendanManager m = titan.ouendanManager;
        // The three sequences are played in order, P1 to P3, each without a miss.
        foreach (TapButton[] sequence in new[] { m.ouendanButtonsP1, m.ouendanButtonsP2, m.ouendanButtonsP3 })
        {
            BossScenes.Play(sequence);
        }
        EndLevelWindow end = GameManager.Instance.MenuManager.EndLevelOuendanPanel;
        BossScenes.RunUntil(() => end.IsActive);
        Assert.Equal(EndLevelWindow.EndLevelType.Titan, end.CurrentType);
        Assert.Equal("TITAN_DEFEATED", end.OuendanHeader.text);
        Assert.True(titan.Score.Completed && titan.Score.Intact && titan.Score.AllVinyls && titan.Score.PegasusFound);
        // Every medal on the Titan's end panel must read "ok" after a perfect fight.
        Assert.All(m.endLevelTitan.MedalStates, state => Assert.Equal("ok", state.spriteName));
        Assert.True(Achievement(AchievementTypes.WIN_TITAN).Completed);
        return end;
    }

    [Fact]
    public void TitanBattleAfterTheWalkAndTheDialogsThreeWonRoundsFinishTheReignAndOpenTheNext()
    {
        TitanManager titan = Titan(1, "Titan1Gaga", DialogManager.Actors.Gaga, false);
        MainMenuManager menu = GameManager.Instance.MenuManager;
        // Cleared so the check after the win shows this fight finished the reign.
        AchievementManager.GetAchivements()[(int)AchievementTypes.FINISH_REIGN1].Completed = false;

        // "Start" pauses and does not skip the walk; the walker goes on to the trigger that stops him.
        EngineHost.TapButton("Start");
        Assert.True(menu.PausePanelOuendan.IsActive);
        // Thirty frames pass while paused; cController still true afterwards shows the pause did
        // not skip the walk.
        EngineHost.RunFrames(30);
        EngineHost.TapButton("Start");
        Assert.True(titan.cController);
        BossScenes.RunUntil(() => !titan.cController);
        Assert.True(titan.TitanIntroCameras.activeSelf);

        // The Titan's talk clip starts its dialog, Perseo replies; Return closes each, and the fight begins.
        titan.TitanController.GetComponentInChildren<TitanDialog>().StartDialog();
        BossScenes.RunUntil(() => menu.DialogPanel.IsActive);
        Assert.Equal("ACTOR_HEADER_GAGA", menu.DialogPanel.ActorNameLabel.text);
        EngineHost.TapKey(KeyCode.Return);
        BossScenes.RunUntil(() => menu.DialogPanel.IsActive && titan.PerseoDialogCamera.activeSelf);
        Assert.Equal("ACTOR_HEADER_PERSEO", menu.DialogPanel.ActorNameLabel.text);
        EngineHost.TapKey(KeyCode.Return);
        EndLevelWindow end = WinRounds(titan);

        PlayerProgression.LoadData();
        LevelScore best = GameManager.Instance.GetLevelScore(1, 15);
        Assert.True(best.Completed && best.Intact && best.AllVinyls && best.PegasusFound);
        Assert.True(Achievement(AchievementTypes.FINISH_REIGN1).Completed);
        // Winning reign 1 sets UnlockWorld rather than ShowOutro.
        Assert.True(menu.UnlockWorld);
        Assert.False(menu.ShowOutro);

        // Back on the map, the second world opens.
        EngineHost.RunSeconds(4);
        EngineHost.TapKey(KeyCode.Return);
        BossScenes.RunUntil(() => menu.SelectReignPanel.IsActive);
        WorldButton second = GameObject.Find("World2").GetComponent<WorldButton>();
        // UnlockWorld clears once the World2 button shows its unlocked state.
        BossScenes.RunUntil(() => second.UnlockedState.activeSelf && !menu.UnlockWorld);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void TitanBattleSkippedWithAKeyAndLostShowsTheRetryPanel()
    {
        // An earlier level's score is the last one until this fight starts.
        GameManager.Instance.LastScore = new LevelScore();
        TitanManager titan = Titan(2, "Titan2Pitbull", DialogManager.Actors.Pitbul, true);
        MainMenuManager menu = GameManager.Instance.MenuManager;
        // Loading the Titan fight replaces the earlier LastScore with this fight's Score object.
        Assert.Same(titan.Score, GameManager.Instance.LastScore);

        // No dialog: the Titan plays at once, and Perseo lets every button pass.
        BossScenes.RunUntil(() => titan.ouendanManager.ouendanButtonsT1[0].gameObject.activeSelf, 10);
        Assert.False(menu.DialogPanel.gameObject.activeSelf);
        BossScenes.RunUntil(() => menu.RetryPanel.IsActive, 120);
        // With no button answered, every medal on the Titan's end panel must read "ko".
        Assert.All(titan.ouendanManager.endLevelTitan.MedalStates, state => Assert.Equal("ko", state.spriteName));
        Assert.True(titan.LooseBackGround.activeSelf);
        Assert.False(menu.EndLevelOuendanPanel.gameObject.activeSelf);
        Assert.False(GameManager.Instance.GetLevelScore(2, 15).Completed || menu.UnlockWorld);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void TitanRoundTiedGoesToPerseoButItsMedalNeedsExactlyAHundred()
    {
        // The Titan's average score is 95 here instead of the default 75.
        TitanManager titan = Titan(1, "Titan1Gaga", DialogManager.Actors.Gaga, false, 95);
        OuendanManager m = titan.ouendanManager;

        // The Titan's buttons, then Perseo's, report their scores: both end at 100.
        m.ActivateTitan1();
        for (int i = 0; i < 10; i++)
        {
            OuendanManager.ScoreValue(-10);
        }
        // Five reports of +10 while Perseo is active leave his score at 100 too.
        m.ActivatePerseo1();
        for (int i = 0; i < 5; i++)
        {
            OuendanManager.ScoreValue(10);
        }
        Assert.Equal(100, m.GetTitanScore());
        Assert.Equal(100f, m.GetPerseoScore());

        titan.OuendanSequenceFinished(OuendanManager.OuendanFighters.Perseo);
        EngineHost.RunSeconds(6);
        // The tie is decided for Perseo by one point: 100 becomes 101.
        Assert.Equal(101f, m.GetPerseoScore());
        Assert.Equal("ok", m.endLevelTitan.MedalStates[0].spriteName);
        // The round is won ("ok"), but the medal is not the perfect one and the score is not
        // Intact.
        Assert.False(titan.Score.Intact);
        Assert.Equal("medalla-1", m.Medals[0].spriteName);
    }

    [Fact]
    public void OutroAfterTheReignThreeTitanRollsTheCreditsUntilAKeyAfterThreeSecondsThenShowsTheReigns()
    {
        TitanManager titan = Titan(3, "Titan3Rocker", DialogManager.Actors.Rocker, true);
        MainMenuManager menu = GameManager.Instance.MenuManager;
        WinRounds(titan);
        // Winning reign 3 sets ShowOutro instead of UnlockWorld.
        Assert.True(menu.ShowOutro);
        Assert.False(menu.UnlockWorld);

        // Back to the map: the outro and its music instead of the map.
        EngineHost.RunSeconds(4);
        EngineHost.TapKey(KeyCode.Return);
        BossScenes.RunUntil(() => menu.OutroPanel.IsActive);
        EngineHost.RunSeconds(1);
        PlaylistController music = GameObject.Find("MusicControl").GetComponent<PlaylistController>();
        // One second after the outro opens, its ending music is playing.
        Assert.Equal("funk_titans_ending_with_loop_1", music.CurrentClipName);
        Assert.NotNull(menu.OutroPanel.transform.Find("OutroScene(Clone)"));
        // A Space press in the first three seconds must leave the outro open.
        EngineHost.TapKey(KeyCode.Space);
        EngineHost.RunSeconds(3);
        Assert.True(menu.OutroPanel.IsActive);
        // After three seconds a Space press closes the outro and opens the reign selection.
        EngineHost.TapKey(KeyCode.Space);
        BossScenes.RunUntil(() => menu.SelectReignPanel.IsActive && !menu.OutroPanel.gameObject.activeSelf);
        Assert.Equal("FUNK_MENU_110bpm", music.CurrentClipName);
        // Closing the outro removes the OutroScene instance it created.
        Assert.Null(menu.OutroPanel.transform.Find("OutroScene(Clone)"));
        Assert.Empty(EngineHost.Errors);
    }
}
