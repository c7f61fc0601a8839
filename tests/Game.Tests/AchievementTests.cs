/*
 * Drives AchievementManager through its public calls and checks three things together: the entries
 * in GetAchivements, the save file at GameWorld.SaveFile, and what SteamManager.Instance recorded.
 * Each test starts from GameWorld.Fresh and runs inside a KeptProgress scope. Tests that change
 * shared game state put it back before they end. The Game collection keeps xUnit from running
 * these at the same time as the other classes that share that state.
 */
using System.IO;
using UnityEngine;
using Xunit;

// The achievements list, its save, and what the game reports to the Steam stand-in.
[Collection("Game")]
public class AchievementTests
{
    /// <summary>
    /// Indexes the list by the enum's integer value, so this relies on the list holding its entries
    /// in enum order.
    /// </summary>
    static Achievement Entry(AchievementTypes type)
    {
        return AchievementManager.GetAchivements()[(int)type];
    }

    [Fact]
    public void AddInAchievementCompletesSavesReportsToSteamAndTheListSurvivesALoad()
    {
        GameWorld.Fresh();
        int record = GameManager.Instance.PegasusRecord;
        using (new KeptProgress(1))
        {
            // Fourteen rides leave the 15-ride entry one short, while a progress notice at 10 has
            // already gone to Steam.
            for (int ride = 0; ride < 14; ride++) AchievementManager.RidePegasus();
            Assert.False(Entry(AchievementTypes.USE_PEGASUS_15_TIMES).Completed);
            Assert.Contains(SteamManager.Instance.ProgressNotices, n => n.AchievementId == "FLY_ME_TO_THE_MOON_BABY" && n.Current == 10);
            // Deleting the save lets the File.Exists check below prove that completing the entry
            // wrote it.
            File.Delete(GameWorld.SaveFile);

            // This adds one to the 15-ride counter alone: 14 + 1 = 15 completes it, while the
            // 30-ride counter stays at the 14 the rides gave it, which the reload checks.
            AchievementManager.AddInAchievement(AchievementTypes.USE_PEGASUS_15_TIMES, 1);

            Assert.Equal(15, Entry(AchievementTypes.USE_PEGASUS_15_TIMES).iCounter);
            Assert.True(Entry(AchievementTypes.USE_PEGASUS_15_TIMES).Completed);
            Assert.False(Entry(AchievementTypes.USE_PEGASUS_30_TIMES).Completed);
            Assert.Contains("FLY_ME_TO_THE_MOON_BABY", SteamManager.Instance.Achievements);
            Assert.True(File.Exists(GameWorld.SaveFile));

            // Raising the Pegasus record posts the new value as the latest leaderboard score.
            GameManager.Instance.PegasusRecord = record + 250;
            Assert.Equal(record + 250, SteamManager.Instance.LeaderboardScores[SteamManager.Instance.LeaderboardScores.Count - 1]);

            // Emptying the in-memory list before LoadData means the counters checked next can only
            // have come from the save file.
            AchievementManager.InitializeList(new Achievement[AchievementManager.TotalAchievements]);
            PlayerProgression.LoadData();

            Assert.Equal(AchievementManager.TotalAchievements, AchievementManager.GetAchivements().Length);
            Assert.Equal(15, Entry(AchievementTypes.USE_PEGASUS_15_TIMES).iCounter);
            Assert.True(Entry(AchievementTypes.USE_PEGASUS_15_TIMES).Completed);
            Assert.Equal(14, Entry(AchievementTypes.USE_PEGASUS_30_TIMES).iCounter);
            // Puts the record back through PegasusRecordForce so later tests see the starting
            // value.
            GameManager.Instance.PegasusRecordForce = record;
        }
    }

    [Fact]
    public void SetAchievementStateSavesOnlyWhenTheStateChanges()
    {
        GameWorld.Fresh();
        using (new KeptProgress(1))
        {
            // The save is deleted first, so each File.Exists below shows whether that one call
            // wrote it; setting false on an entry that Fresh leaves incomplete writes nothing.
            File.Delete(GameWorld.SaveFile);
            AchievementManager.SetAchievementState(AchievementTypes.WIN_GRUNT, false);
            Assert.False(File.Exists(GameWorld.SaveFile));

            AchievementManager.SetAchievementState(AchievementTypes.WIN_GRUNT, true);
            Assert.True(Entry(AchievementTypes.WIN_GRUNT).Completed);
            Assert.True(File.Exists(GameWorld.SaveFile));

            File.Delete(GameWorld.SaveFile);
            // Setting true on an entry that is already complete is no change, so no save is
            // written.
            AchievementManager.SetAchievementState(AchievementTypes.WIN_GRUNT, true);
            Assert.False(File.Exists(GameWorld.SaveFile));
        }
    }

    [Fact]
    public void CountersCompleteAtTheirThresholds()
    {
        GameWorld.Fresh();
        using (new KeptProgress(1))
        {
            AchievementTypes[] missions = { AchievementTypes.FINISH_5_MISSIONS, AchievementTypes.FINISH_10_MISSIONS, AchievementTypes.FINISH_20_MISSIONS, AchievementTypes.FINISH_30_MISSIONS };
            int[] goals = { 5, 10, 20, 30 };
            for (int i = 0; i < missions.Length; i++)
            {
                // Each counter gets one short of its goal, then the last step: FINISH_20_MISSIONS,
                // for example, stays open at 19 and completes at 20.
                AchievementManager.AddInAchievement(missions[i], goals[i] - 1);
                Assert.False(Entry(missions[i]).Completed);
                AchievementManager.AddInAchievement(missions[i], 1);
                Assert.True(Entry(missions[i]).Completed);
            }

            for (int bought = 1; bought <= 10; bought++)
            {
                // Both buying counters step together, so the 5-item entry completes on the fifth
                // pass and the 10-item one only on the tenth.
                AchievementManager.AddInAchievement(AchievementTypes.BUY_5_ITEMS, 1);
                AchievementManager.AddInAchievement(AchievementTypes.BUY_10_ITEMS, 1);
                Assert.Equal(bought >= 5, Entry(AchievementTypes.BUY_5_ITEMS).Completed);
                Assert.Equal(bought >= 10, Entry(AchievementTypes.BUY_10_ITEMS).Completed);
            }

            AchievementManager.AddInAchievement(AchievementTypes.WIN_TITAN_3_TIMES_3_MEDALS, 2);
            Assert.False(Entry(AchievementTypes.WIN_TITAN_3_TIMES_3_MEDALS).Completed);
            AchievementManager.AddInAchievement(AchievementTypes.WIN_TITAN_3_TIMES_3_MEDALS, 1);
            Assert.True(Entry(AchievementTypes.WIN_TITAN_3_TIMES_3_MEDALS).Completed);
        }
    }

    [Fact]
    public void UpdateAchievementsStateRecomputesFromTheProgressionAndReportsTheStats()
    {
        GameWorld.Fresh();
        GameManager game = GameManager.Instance;
        LevelScore[,] progression = game.GameLevelProgression;
        // Disposed by hand in the finally block, together with restoring the original grid, so a
        // failed assert still leaves the shared progression as it was.
        KeptProgress kept = new KeptProgress(15);
        // Rows are reigns and columns are levels; only the first 15 columns of reigns 1 and 2 are
        // set below.
        game.GameLevelProgression = new LevelScore[3, 17];
        for (int r = 0; r < 3; r++)
            for (int l = 0; l < 17; l++)
                game.GameLevelProgression[r, l] = new LevelScore();
        try
        {
            for (int l = 0; l < 15; l++)
            {
                game.GameLevelProgression[0, l].Completed = true;
                // Reign 2 lacks its last level, so it counts 14 and FINISH_REIGN2 stays open.
                game.GameLevelProgression[1, l].Completed = l != 14;
                game.GameLevelProgression[0, l].Intact = true;
                game.GameLevelProgression[0, l].AllVinyls = true;
                // Level index 3 lacks its Pegasus: three medals a level over 15 levels gives 45 -
                // 1 = 44 medals for world 1, and the missing Pegasus holds FINISH_REIGN1_PERFECT
                // back.
                game.GameLevelProgression[0, l].PegasusFound = l != 3;
            }

            AchievementManager.UpdateAchievementsState();

            Assert.True(Entry(AchievementTypes.FINISH_REIGN1).Completed);
            Assert.False(Entry(AchievementTypes.FINISH_REIGN2).Completed);
            Assert.False(Entry(AchievementTypes.FINISH_REIGN1_PERFECT).Completed);
            Assert.True(Entry(AchievementTypes.REACH_LEVEL_15).Completed);
            Assert.Equal(15, SteamManager.Instance.Stats["levels_world_1"]);
            Assert.Equal(14, SteamManager.Instance.Stats["levels_world_2"]);
            Assert.Equal(44, SteamManager.Instance.Stats["medals_world_1"]);
            Assert.Equal(15, SteamManager.Instance.Stats["hero_level"]);
            // IsWorldPerfect follows Intact and holds true despite the missing Pegasus; world 1
            // reads row 0.
            Assert.True(game.IsWorldPerfect(1));
            game.GameLevelProgression[0, 14].Intact = false;
            Assert.False(game.IsWorldPerfect(1));
            game.GameLevelProgression[0, 14].Intact = true;

            // Finding the last Pegasus and recomputing completes the perfect entry and brings the
            // medals to 45.
            game.GameLevelProgression[0, 3].PegasusFound = true;
            AchievementManager.UpdateAchievementsState();
            Assert.True(Entry(AchievementTypes.FINISH_REIGN1_PERFECT).Completed);
            Assert.Equal(45, SteamManager.Instance.Stats["medals_world_1"]);
        }
        finally
        {
            game.GameLevelProgression = progression;
            kept.Dispose();
        }
    }
}
