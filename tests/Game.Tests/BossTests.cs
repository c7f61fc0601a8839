using System;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class BossTests
{
    // Runs frames until the condition holds, at most the given game seconds.
    static void RunUntil(Func<bool> condition, float seconds = 30f)
    {
        for (int i = 0; i < seconds * 60f && !condition(); i++)
        {
            EngineHost.Frame();
        }
        Assert.True(condition(), "waited " + seconds + " s");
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
        RunUntil(() => pieces[1].ExternalSphere.activeInHierarchy);
        Assert.DoesNotContain(pieces, Lit);
        RunUntil(() => EngineHost.GuiText.Contains("HARD"));
        Assert.InRange(battle.titan_funkometer_points, 9.9f, 25f);

        // Perseo picks HARD and touches each piece as it lights; a click on the board before then misses nothing.
        EngineHost.ClickGui("HARD");
        while (battle.perseus_funkometer_points < battle.total_funkometer_points)
        {
            RunUntil(() => pieces.Any(Lit) || EngineHost.GuiText.Contains("HARD"));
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
