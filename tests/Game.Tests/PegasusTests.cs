using UnityEngine;
using Xunit;

[Collection("Game")]
public class PegasusTests
{
    static PegasusController Pegasus
    {
        get { return Object.FindObjectOfType(typeof(PegasusController)) as PegasusController; }
    }

    // Loads the level and lets the Pegasus fly with no input until it falls onto the floor.
    static int CrashUnpiloted()
    {
        EngineHost.LoadScene(PegasusScene.Name);
        for (int i = 0; i < 600 && !Pegasus.IsDead(); i++)
        {
            EngineHost.Frame();
        }
        Assert.True(Pegasus.IsDead());
        return GameManager.Instance.LevelManager.GetPegasusMeters();
    }

    [Fact]
    public void TheRecordIsReplacedOnlyByAHigherDistanceAndOnlyANewRecordGoesToTheLeaderboard()
    {
        GameWorld.Fresh();
        PegasusScene.Register();
        GameManager game = GameManager.Instance;
        int leaderboard = SteamManager.Instance.LeaderboardScores.Count;

        game.PegasusRecordForce = 1000;
        int meters = CrashUnpiloted();
        Assert.InRange(meters, 1, 999);
        Assert.Equal(1000, game.PegasusRecord);

        game.PegasusRecordForce = meters;
        CrashUnpiloted();
        Assert.Equal(meters, game.PegasusRecord);
        Assert.Equal(leaderboard + 2, SteamManager.Instance.LeaderboardScores.Count);

        game.PegasusRecordForce = meters - 1;
        CrashUnpiloted();
        Assert.Equal(meters, game.PegasusRecord);
        Assert.Equal(leaderboard + 4, SteamManager.Instance.LeaderboardScores.Count);
        Assert.Equal(meters, SteamManager.Instance.LeaderboardScores[leaderboard + 3]);
        Assert.Empty(EngineHost.Errors);
        game.PegasusRecordForce = 0;
    }
}
