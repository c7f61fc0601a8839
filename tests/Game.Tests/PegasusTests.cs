/*
 * Tests the Pegasus ride on the scene that PegasusScene builds. The tests cover buying the ride in
 * the store for 50 vinyls, flying with Jump held, crashing, the results panel, the distance record
 * and leaderboard, the one-time tutorial, the pause that hides Retry, and projectiles that kill
 * only once the Pegasus has control. Most tests reach the level from reign 1's map through
 * OpenWorldMap, while CrashUnpiloted loads it directly. Waits go through RunUntil, so a timing
 * change fails at the wait and not at a later assertion.
 */
using System;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[Collection("Game")]
public class PegasusTests
{
    /// <summary>
    /// FindObjectOfType runs on each read, so after a scene load it returns the new level's
    /// controller, or null when there is none.
    /// </summary>
    static PegasusController Pegasus
    {
        get { return Object.FindObjectOfType(typeof(PegasusController)) as PegasusController; }
    }

    /// <summary>
    /// done is checked before each frame, with 60 frames counted per second: a limit of 2 seconds
    /// allows up to 120 frames and stops at the first frame where done holds. If it never holds,
    /// the final Assert.True fails.
    /// </summary>
    static void RunUntil(Func<bool> done, float seconds)
    {
        for (int i = 0; i < seconds * 60 && !done(); i++)
        {
            EngineHost.Frame();
        }
        Assert.True(done());
    }

    // From the start to reign 1's level panel, with the Pegasus level registered.
    static MainMenuManager OpenWorldMap()
    {
        GameWorld.Fresh();
        PegasusScene.Register();
        MainMenuManager menu = TestScenes.ToMap(1);
        Assert.True(menu.SelectLevelPanel.IsActive);
        return menu;
    }

    /// <summary>
    /// Returns the clip on the "NGUITools Sound" object's AudioSource, which the tests read as the
    /// last UI sound played. If that object does not exist, Find returns null and the call throws.
    /// </summary>
    static AudioClip LastUISound
    {
        get { return GameObject.Find("NGUITools Sound").GetComponent<AudioSource>().clip; }
    }

    [Fact]
    public void AStoreRideFliesWithBoostCollectsAVinylCrashesAndShowsTheResultsWithTheNewRecord()
    {
        MainMenuManager menu = OpenWorldMap();
        GameManager game = GameManager.Instance;
        int vinyls = game.VinylsCollected;
        MissionsProgresionData missions = MissionsManager.Instance.missionsData;
        MissionPack pack = missions.missionPack;
        // The mission pack is swapped for the three Pegasus missions (vinyls, meters, crashes),
        // each with a target of 100000. The pack is restored at the end together with the vinyls
        // and the record.
        missions.missionPack = new MissionPack();
        missions.missionPack.Mission1.mission_type = MissionCategories.MissionType.Collect_X_vinyls_riding_Pegasus;
        missions.missionPack.Mission2.mission_type = MissionCategories.MissionType.Fly_over_X_meters_on_Pegasus;
        missions.missionPack.Mission3.mission_type = MissionCategories.MissionType.Get_crashed_X_times_riding_Pegasus;
        foreach (Mission m in missions.missionPack.Missions)
        {
            m.value = 100000;
        }
        // The three mission counters are read before the ride, so the checks below measure what
        // this one ride added.
        float crashes = missions.total_pegasus_crashes_mission;
        float ridingVinyls = missions.total_pegasus_vinyls_mission;
        float flown = missions.total_meters_pegasus_mission;
        game.TutorialPegasusShown = true;
        // A record of 0 makes this ride's distance the new record, which is checked against
        // PegasusRecord and the leaderboard.
        game.PegasusRecordForce = 0;
        // 60 vinyls pays the 50 the ride costs and leaves 10; the vinyl collected in flight brings
        // the count to 11.
        game.VinylsCollected = 60;
        menu.ShowStore();
        // Y is refused while the store's first tween plays, so the wait lasts until that tween has
        // stopped.
        RunUntil(() => menu.StorePanel.IsActive && !menu.StorePanel.tweens[0].enabled, 2f);
        int errors = EngineHost.Errors.Count;
        int rides = AchievementManager.GetAchivements()[(int)AchievementTypes.USE_PEGASUS_15_TIMES].iCounter;

        EngineHost.TapButton("Y");
        Assert.Equal(10, game.VinylsCollected);
        RunUntil(() => Application.loadedLevelName == PegasusScene.Name && menu.InGamePanel.IsActive, 2f);
        Assert.Equal("LOADING PEGASUS", menu.LoadingLevelPanel.GetComponent<LoadingWindow>().ReignLabel.text);
        Transform camera = GameObject.Find("Main Camera").transform;
        float cameraX = camera.position.x;
        RunUntil(() => Pegasus.HasControl(), 3f);
        EngineHost.PressButton("Jump");
        RunUntil(() => Pegasus.IsDead(), 10f);
        EngineHost.ReleaseButton("Jump");

        // It climbed through the vinyl over segment A, and hit the column of segment B once a third segment streamed in.
        Assert.Equal(1, game.LevelManager.Score.VinylsCollected);
        Assert.InRange(Pegasus.transform.position.y, 5f, 20f);
        Assert.InRange(Pegasus.transform.position.x, 23f, 25f);
        Assert.Equal(3, Object.FindObjectsOfType(typeof(TramoPegaso)).Length);
        Assert.True(Pegasus.HorizontalSpeed > Pegasus.HorizontalSpeed_min);
        Assert.True(camera.position.x > cameraX + 10f);
        // The emitters stay 12 ahead of the camera, the gap PegasusScene sets at the start, to
        // three decimals.
        Assert.Equal(12f, GameObject.Find("Emiters").transform.position.x - camera.position.x, 3);
        int meters = game.LevelManager.GetPegasusMeters();
        // The distance must land between 15 and 18 meters and become both the record and the
        // latest leaderboard score.
        Assert.InRange(meters, 15, 18);
        Assert.Equal(meters, game.PegasusRecord);
        Assert.Equal(meters, SteamManager.Instance.LeaderboardScores[SteamManager.Instance.LeaderboardScores.Count - 1]);
        Assert.Equal(11, game.VinylsCollected);
        Assert.Equal(rides + 1, AchievementManager.GetAchivements()[(int)AchievementTypes.USE_PEGASUS_15_TIMES].iCounter);
        Assert.Equal(ridingVinyls + 1, missions.total_pegasus_vinyls_mission);
        Assert.Equal(crashes + 1, missions.total_pegasus_crashes_mission);
        Assert.InRange(missions.total_meters_pegasus_mission - flown, meters, meters + 1);

        EngineHost.RunSeconds(6f);
        EndLevelPegasus results = menu.PegasusEndLevelPanel;
        Assert.True(results.IsActive);
        Assert.False(menu.InGamePanel.gameObject.activeSelf);
        Assert.Equal("01", results.EndLevelVinilusCollectedText.text);
        Assert.Equal(meters.ToString(), results.TotalMetersLabel.text);
        Assert.Equal("RECORD: " + meters + " METERS", results.Record.text);
        Assert.Equal(errors, EngineHost.Errors.Count);

        // A leaves the results for the map, where the ride was bought.
        EngineHost.TapButton("A");
        RunUntil(() => Application.loadedLevelName == "mundo-1", 8f);
        Assert.False(results.gameObject.activeSelf);

        missions.missionPack = pack;
        game.VinylsCollected = vinyls;
        game.PegasusRecordForce = 0;
        game.SaveGame();
    }

    // Loads the level alone and lets the Pegasus fly with no input until it falls onto the floor.
    static int CrashUnpiloted()
    {
        EngineHost.LoadScene(PegasusScene.Name);
        RunUntil(() => Pegasus.IsDead(), 10f);
        return GameManager.Instance.LevelManager.GetPegasusMeters();
    }

    [Fact]
    public void TheRecordIsReplacedOnlyByAHigherDistanceAndOnlyANewRecordGoesToTheLeaderboard()
    {
        GameWorld.Fresh();
        PegasusScene.Register();
        GameManager game = GameManager.Instance;
        int leaderboard = SteamManager.Instance.LeaderboardScores.Count;

        // A record of 1000 is above any unpiloted distance, so it is kept.
        game.PegasusRecordForce = 1000;
        int meters = CrashUnpiloted();
        Assert.InRange(meters, 1, 999);
        Assert.Equal(1000, game.PegasusRecord);

        // The next two rides reuse meters, which holds only if each unpiloted ride ends at the
        // same distance; an equal distance leaves the record unchanged.
        game.PegasusRecordForce = meters;
        CrashUnpiloted();
        Assert.Equal(meters, game.PegasusRecord);
        // Across the first two rides, the leaderboard has grown by two entries.
        Assert.Equal(leaderboard + 2, SteamManager.Instance.LeaderboardScores.Count);

        // A record one meter lower lets the ride's distance win; the leaderboard grows by two more
        // entries, the last of which is this distance.
        game.PegasusRecordForce = meters - 1;
        CrashUnpiloted();
        Assert.Equal(meters, game.PegasusRecord);
        Assert.Equal(leaderboard + 4, SteamManager.Instance.LeaderboardScores.Count);
        Assert.Equal(meters, SteamManager.Instance.LeaderboardScores[leaderboard + 3]);
        Assert.Empty(EngineHost.Errors);
        game.PegasusRecordForce = 0;
    }

    [Fact]
    public void ThePegasusTutorialShowsOnTheFirstRideOnlyItsResultsLeadToTheMapAndTheLevelHidesRetry()
    {
        MainMenuManager menu = OpenWorldMap();
        GameManager game = GameManager.Instance;
        game.TutorialPegasusShown = false;
        menu.EndLevelGoToPegasus();
        RunUntil(() => menu.TutorialPegasusPanel.IsActive, 2f);
        // The tutorial freezes time, and the Pegasus keeps its x across a second of frames.
        Assert.Equal(0f, Time.timeScale);
        float x = Pegasus.transform.position.x;
        EngineHost.RunSeconds(1f);
        Assert.Equal(x, Pegasus.transform.position.x);
        Assert.False(menu.InGamePanel.gameObject.activeSelf);

        EngineHost.TapKey(KeyCode.Space);
        RunUntil(() => menu.InGamePanel.IsActive, 1f);
        Assert.False(menu.TutorialPegasusPanel.gameObject.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        // Clearing the flag in memory and then loading the save brings it back true, so the shown
        // tutorial was stored in the save.
        game.TutorialPegasusShown = false;
        PlayerProgression.LoadData();
        Assert.True(game.TutorialPegasusShown);

        // Unpiloted, it falls; the results' way to the menu loads the map again.
        RunUntil(() => Pegasus.IsDead(), 10f);
        RunUntil(() => menu.PegasusEndLevelPanel.IsActive, 3f);
        menu.PegasusEndLevelGoToMenu();
        RunUntil(() => Application.loadedLevelName == "mundo-1" && menu.SelectLevelPanel.IsActive, 8f);

        // A second ride from a fresh world opens straight into the HUD, with no tutorial.
        menu = OpenWorldMap();
        menu.EndLevelGoToPegasus();
        RunUntil(() => menu.InGamePanel.IsActive, 2f);
        Assert.False(menu.TutorialPegasusPanel.gameObject.activeSelf);
        RunUntil(() => Pegasus.HasControl(), 3f);
        // Losing focus pauses the ride; the Pegasus pause offers Resume but hides Retry.
        EngineHost.Focus(false);
        RunUntil(() => menu.PausePanel.IsActive, 1f);
        Assert.False(((PauseWindow)menu.PausePanel).RetryButton.gameObject.activeSelf);
        Assert.True(((PauseWindow)menu.PausePanel).ResumeButton.gameObject.activeSelf);
        // The focus comes back, and with it the analytics session.
        EngineHost.Focus(true);
    }

    [Fact]
    public void TheStoreRefusesARideWhileItsTweenPlaysOrWithFewerThanFiftyVinyls()
    {
        MainMenuManager menu = OpenWorldMap();
        GameManager game = GameManager.Instance;
        int vinyls = game.VinylsCollected;
        game.VinylsCollected = 60;
        menu.ShowStore();
        RunUntil(() => menu.StorePanel.IsActive, 1f);
        // Right after opening, the first tween is still playing, so Y is refused: the 60 vinyls
        // are kept and ClipCancel plays.
        Assert.True(menu.StorePanel.tweens[0].enabled);
        EngineHost.TapButton("Y");
        Assert.Equal(60, game.VinylsCollected);
        Assert.Same(menu.ClipCancel, LastUISound);

        RunUntil(() => !menu.StorePanel.tweens[0].enabled, 1f);
        // With the tween over, 49 vinyls is one short of the price and is refused the same way.
        game.VinylsCollected = 49;
        EngineHost.TapButton("Y");
        Assert.Equal(49, game.VinylsCollected);
        Assert.Same(menu.ClipCancel, LastUISound);
        EngineHost.RunSeconds(2f);
        Assert.Equal("mundo-1", Application.loadedLevelName);
        Assert.False(menu.LoadingLevelPanel.gameObject.activeSelf);
        Assert.True(menu.StorePanel.IsActive);
        game.VinylsCollected = vinyls;
    }

    [Fact]
    public void AProjectileKillsThePegasusOnlyOnceItHasControl()
    {
        GameWorld.Fresh();
        PegasusScene.Register();
        EngineHost.LoadScene(PegasusScene.Name);
        EngineHost.Frame();
        GameObject projectile = Pegasus.GetComponent<ProjectileLauncherPegasus>().ProjectileBase;

        // A projectile spawned on the Pegasus before it has control is gone within two frames and
        // has not killed it.
        Object.Instantiate(projectile, Pegasus.transform.position, Quaternion.identity);
        EngineHost.RunFrames(2);
        Assert.Null(GameObject.Find("Projectile(Clone)"));
        Assert.False(Pegasus.IsDead());

        RunUntil(() => Pegasus.HasControl(), 3f);
        // The same spawn after control kills the Pegasus, ends the level and hides the Pegaso
        // model.
        Object.Instantiate(projectile, Pegasus.transform.position, Quaternion.identity);
        EngineHost.RunFrames(2);
        Assert.True(Pegasus.IsDead());
        Assert.True(GameManager.Instance.LevelManager.EndLevel);
        Assert.False(Pegasus.transform.FindChild("Pegaso").gameObject.activeSelf);
    }
}
