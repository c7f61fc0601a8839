using System;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class BossTests
{
    static Achievement Achievement(AchievementTypes type)
    {
        return AchievementManager.GetAchivements()[(int)type];
    }

    // "GRUNT" as the player reaches it; ForceWin and the cost of a miss are the scene's settings.
    static GruntController Grunt(bool forceWin, int missCost)
    {
        GruntController grunt = null;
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
        AchievementManager.GetAchivements()[(int)AchievementTypes.WIN_GRUNT].Completed = false;
        int perfectWins = Achievement(AchievementTypes.WIN_GRUNT_3_TIMES_3_MEDALS).iCounter;

        // The intro clip ends in combat; the combat clip starts each sequence and hides it once played.
        grunt.SetState(GruntController.GruntStates.Combat);
        Assert.True(grunt.PerseoCombat.gameObject.activeSelf);
        TapButton[][] sequences = { m.ouendanButtonsP1, m.ouendanButtonsP2, m.ouendanButtonsP3 };
        for (int i = 0; i < 3; i++)
        {
            grunt.StartOuendan(i + 1);
            BossScenes.Play(sequences[i]);
            grunt.HideOuendan();
            Assert.Equal("medalla_" + (i + 1), m.Medals[i].spriteName);
            Assert.True(m.MedalEffects[i].activeSelf);
        }
        grunt.EndGame();
        EngineHost.RunSeconds(6);

        EndLevelWindow end = menu.EndLevelOuendanPanel;
        Assert.True(end.IsActive);
        Assert.Equal(EndLevelWindow.EndLevelType.Grunt, end.CurrentType);
        Assert.Equal("GRUNT_DEFEATED", end.OuendanHeader.text);
        Assert.True(end.EndLevelIntactusON.gameObject.activeSelf && end.EndLevelVinilusON.gameObject.activeSelf && end.EndLevelPegasusON.gameObject.activeSelf);
        PlayerProgression.LoadData();
        LevelScore best = GameManager.Instance.GetLevelScore(1, 14);
        Assert.True(best.Completed && best.Intact && best.AllVinyls && best.PegasusFound);
        Assert.True(Achievement(AchievementTypes.WIN_GRUNT).Completed);
        Assert.Equal(perfectWins + 1, Achievement(AchievementTypes.WIN_GRUNT_3_TIMES_3_MEDALS).iCounter);
        Assert.Empty(EngineHost.Errors);
        BossScenes.Progress(1, 1);
    }

    [Fact]
    public void GruntWinMergesIntoTheBestScoreAndTakesNoMedalAway()
    {
        GruntController grunt = Grunt(true, 1);
        OuendanManager m = grunt.ouendanManager;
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
            BossScenes.RunUntil(() => sequence[0].gameObject.activeSelf);
            EngineHost.TapButton("Y");
            grunt.HideOuendan();
        }
        grunt.EndGame();

        Assert.True(grunt.Score.Intact);
        Assert.False(grunt.Score.AllVinyls || grunt.Score.PegasusFound);
        Assert.Equal("medalla-2", m.Medals[1].spriteName);
        LevelScore best = GameManager.Instance.GetLevelScore(1, 14);
        Assert.True(best.Completed && best.Intact && best.PegasusFound);
        Assert.False(best.AllVinyls);
        Assert.Equal(perfectWins, Achievement(AchievementTypes.WIN_GRUNT_3_TIMES_3_MEDALS).iCounter);
        BossScenes.Progress(1, 1);
    }

    [Fact]
    public void GruntFightWithoutForceWinIsLostAtZeroAndShowsTheRetryPanel()
    {
        GruntController grunt = Grunt(false, 25);
        OuendanManager m = grunt.ouendanManager;
        MainMenuManager menu = GameManager.Instance.MenuManager;
        grunt.SetState(GruntController.GruntStates.Combat);
        grunt.StartOuendan(1);
        BossScenes.RunUntil(() => m.ouendanButtonsP1[0].gameObject.activeSelf);
        EngineHost.TapButton("B");
        EngineHost.Frame();
        EngineHost.TapButton("B");
        Assert.Equal(0f, m.GetPerseoScore());

        // The fight is lost: the buttons go, the lose animations play; the lose clip ends the game.
        EngineHost.RunSeconds(4);
        Assert.Null(m.transform.Find("OuendanButtons"));
        Assert.False(m.Pausebutton.gameObject.activeSelf);
        Assert.Equal(Animator.StringToHash("Base Layer.Loose"), grunt.GruntCombat.GetCurrentAnimatorStateInfo(0).nameHash);
        grunt.EndGame();
        EngineHost.RunSeconds(2);
        Assert.True(menu.RetryPanel.IsActive);
        Assert.False(menu.EndLevelOuendanPanel.gameObject.activeSelf);
        Assert.False(GameManager.Instance.GetLevelScore(1, 14).Completed);
        Assert.Empty(EngineHost.Errors);
        BossScenes.Progress(1, 1);
    }

    static bool Lit(TitanTouch piece)
    {
        return piece.ExternalSphere.activeInHierarchy && piece.ExternalSphere.renderer.enabled;
    }

    [Fact]
    public void TouchBattleTitanPlaysItsPiecesThenPerseoTouchesHisLitPiecesUntilTheMeterIsFull()
    {
        GameWorld.Fresh();
        GameManager game = GameManager.Instance;
        game.CurrentReign = 1;
        game.CurrentLevel = 15;
        LevelScore before = game.GetLevelScore(1, 15);
        game.SaveLevelInfo(new LevelScore(), 1, 15);
        TitanGameplayManager battle = null;
        EngineHost.Construct(() => battle = BossScenes.TouchBattle());
        TitanTouch[] pieces = battle.Tablero.GetComponentsInChildren<TitanTouch>(true);
        EngineHost.RunFrames(2);

        // The Titan's turn: it picks a difficulty and its pieces light unseen, one after the other, scoring for it.
        Assert.Equal(GameManager.LevelType.TitanBattle, game.LevelManager.CurrentLevelType);
        Animator titan = battle.Titan.GetComponent<Animator>();
        Assert.Contains(new[] { "easySelected", "mediumSelected", "hardSelected" }, titan.GetBool);
        BossScenes.RunUntil(() => pieces[1].ExternalSphere.activeInHierarchy);
        Assert.DoesNotContain(pieces, Lit);
        BossScenes.RunUntil(() => EngineHost.GuiText.Contains("HARD"));
        Assert.InRange(battle.titan_funkometer_points, 9.9f, 25f);

        // Perseo picks HARD and touches each piece as it lights; a click on the board before then misses nothing.
        EngineHost.ClickGui("HARD");
        while (battle.perseus_funkometer_points < battle.total_funkometer_points)
        {
            BossScenes.RunUntil(() => pieces.Any(Lit) || EngineHost.GuiText.Contains("HARD"));
            if (EngineHost.GuiText.Contains("HARD"))
            {
                EngineHost.ClickGui("HARD");
                EngineHost.Frame();
                continue;
            }
            TitanTouch piece = pieces.First(Lit);
            float points = battle.perseus_funkometer_points;
            EngineHost.SetMousePosition(Camera.main.WorldToScreenPoint(piece.transform.position));
            EngineHost.PressMouse(0);
            EngineHost.Frame();
            EngineHost.ReleaseMouse(0);
            Assert.Equal(points + battle.DIFICULT_Reward, battle.perseus_funkometer_points);
            Assert.False(Lit(piece));
        }
        EngineHost.RunFrames(2);

        Assert.Equal(0, battle.total_missed_totuches);
        Assert.True(game.GetLevelScore(1, 15).Completed);
        Assert.Empty(EngineHost.Errors);
        game.SaveLevelInfo(before, 1, 15);
    }
}
