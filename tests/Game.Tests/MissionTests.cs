/*
 * Tests that mission counters fill the current pack's three missions, that a finished mission
 * shows a timed pop-up card, and that finished missions feed achievements and Steam stats. They
 * also check that opening the missions window on a finished pack raises the hero level, pays the
 * pack's vinyls and moves to the next pack. KeptProgress is opened at the start of each test. It
 * swaps in fresh achievements and mission data over the game's singletons, and on Dispose puts
 * them back and saves, so tests in the "Game" collection don't see each other's progress.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// What the store, missions and achievements tests change in the game's statics: taken at the start (with a fresh
/// achievements list, the given hero level, vinyls and mission pack, and a clear Steam record) and put back and
/// saved on Dispose, which also fails when the game threw.
/// </summary>
sealed class KeptProgress : IDisposable
{
    /// <summary>
    /// Field initialisers run before the constructor body, so these three hold the game's objects
    /// as they were before the test changes anything.
    /// </summary>
    readonly GameManager game = GameManager.Instance;
    readonly Achievement[] achievements = AchievementManager.GetAchivements();
    readonly MissionsProgresionData missions = MissionsManager.Instance.missionsData;
    readonly int heroLevel, vinyls;
    readonly HelmetTypes helmet;
    readonly WeaponTypes weapon;
    readonly bool[] helmets, weapons, helmetsShown, weaponsShown;
    bool onMap;

    /// <summary>
    /// The parameters heroLevel and vinyls shadow the fields of the same name: "this." names the
    /// value kept for Dispose, the bare name the value the test asked for.
    /// </summary>
    public KeptProgress(int heroLevel, int vinyls = 0, int pack = 0)
    {
        this.heroLevel = game.HeroLevel;
        this.vinyls = game.VinylsCollected;
        helmet = game.CurrentHelmet;
        weapon = game.CurrentWeapon;
        helmets = game.HelmetStatus;
        weapons = game.WeaponStatus;
        helmetsShown = game.HelmetShown;
        weaponsShown = game.WeaponShown;

        game.HeroLevel = heroLevel;
        game.VinylsCollected = vinyls;
        // The game gets clones, so unlocks and shown flags changed by the test touch only copies,
        // while the original arrays wait in the fields for Dispose.
        game.HelmetStatus = (bool[])helmets.Clone();
        game.WeaponStatus = (bool[])weapons.Clone();
        game.HelmetShown = (bool[])helmetsShown.Clone();
        game.WeaponShown = (bool[])weaponsShown.Clone();
        // An empty list sized to TotalAchievements, so every achievement counter starts from
        // nothing.
        AchievementManager.InitializeList(new Achievement[AchievementManager.TotalAchievements]);
        // Only actual_pack_id is set and the counters keep their defaults, so Reload shows the
        // chosen pack with no progress.
        MissionsManager.Instance.missionsData = new MissionsProgresionData { actual_pack_id = pack };
        Reload();
        SteamManager.Instance.Clear();
    }

    // The current pack's missions from the progress counters, as a load does.
    static void Reload()
    {
        // The pack is loaded before its status is checked, so progress is measured against that
        // pack's own missions.
        MissionsManager.Instance.LoadCurrentPack(false);
        MissionsManager.Instance.CheckMissionStatus(false, true);
    }

    // The level map of reign 1 from the start, with level 1 open; the map's progress is cleared again on Dispose.
    public MainMenuManager ToMap()
    {
        // Carried across FreshProgress(0), so the vinyls given to the constructor survive it.
        int vinylsNow = game.VinylsCollected;
        TestScenes.FreshProgress(0);
        game.VinylsCollected = vinylsNow;
        game.FirstMissionShown = false;
        // Tells Dispose to clear the map progress too.
        onMap = true;
        return TestScenes.ToMap(1);
    }

    public void Dispose()
    {
        // Runs before the kept values are written back, so anything FreshProgress sets on these is
        // overwritten by them.
        if (onMap) TestScenes.FreshProgress();
        game.HeroLevel = heroLevel;
        game.VinylsCollected = vinyls;
        game.CurrentHelmet = helmet;
        game.CurrentWeapon = weapon;
        game.HelmetStatus = helmets;
        game.WeaponStatus = weapons;
        game.HelmetShown = helmetsShown;
        game.WeaponShown = weaponsShown;
        // The original achievements array and mission data object go back in, and Reload rebuilds
        // the missions from their counters.
        AchievementManager.InitializeList(achievements);
        MissionsManager.Instance.missionsData = missions;
        Reload();
        // Saved only after everything is restored, so the save file holds the progress from before
        // the test.
        game.SaveGame();
        // Asserted last, so even when this fails the game's state is already restored and saved.
        Assert.Empty(EngineHost.Errors);
    }
}

// The mission counters, their pop-up, and the pack level-up.
[Collection("Game")]
public class MissionTests
{
    static Mission Current(int index)
    {
        // Reads the pack that LoadCurrentPack put in place; the tests use indices 0 to 2.
        return MissionsManager.Instance.missionsData.missionPack.Missions[index];
    }

    /// <summary>
    /// Set by each test before PopUp is read.
    /// </summary>
    MainMenuManager menu;

    UIWindow PopUp
    {
        // The window is the component two levels above the mission card.
        get { return menu.MissionPopUp.transform.parent.parent.GetComponent<UIWindow>(); }
    }

    [Fact]
    public void AMissionReachingItsGoalShowsItsPopUpCardCountsAndSaves()
    {
        GameWorld.Fresh();
        // Hero level 2 on pack 0, whose third mission is Break 3 objects.
        using (new KeptProgress(2))
        {
            EngineHost.LoadScene(GameHost.MenuScene);
            EngineHost.Frame();
            menu = GameManager.Instance.MenuManager;
            MissionsManager missions = MissionsManager.Instance;
            missions.Setter_Break_X_objects();
            missions.Setter_Break_X_objects();
            EngineHost.Frame();
            // Two breaks of three leave the mission open, so no pop-up yet.
            Assert.False(PopUp.gameObject.activeSelf);
            // Deleted here, so the File.Exists check below proves that the third break saved the
            // game.
            File.Delete(GameWorld.SaveFile);

            missions.Setter_Break_X_objects();
            EngineHost.Frame();

            Assert.True(PopUp.IsActive);
            Assert.Equal("Break 3 objects", menu.MissionPopUp.MissionName.text);
            Assert.Equal("100%", menu.MissionPopUp.ProgresLabel.text);
            Assert.Equal(1f, Current(2).progress_mission);
            Assert.True(File.Exists(GameWorld.SaveFile));
            Assert.Equal(1, AchievementManager.GetAchivements()[(int)AchievementTypes.FINISH_5_MISSIONS].iCounter);
            Assert.Equal(1, AchievementManager.GetAchivements()[(int)AchievementTypes.FINISH_30_MISSIONS].iCounter);
            Assert.Equal(4, SteamManager.Instance.Stats["zeus_missions"]);

            // Ten jumps finish pack 0's first mission, Jump 10 times.
            for (int jump = 0; jump < 10; jump++) missions.Setter_Jump_X_times();
            Assert.Equal(5, SteamManager.Instance.Stats["zeus_missions"]);
            Assert.Contains("STARTING_A_LEGEND", SteamManager.Instance.Achievements);
            // The second card waits: the Break card stays up, is gone by 4.5 s, and the Jump card
            // shows 3 s after that.
            Assert.Equal("Break 3 objects", menu.MissionPopUp.MissionName.text);
            EngineHost.RunSeconds(4.5f);
            Assert.False(PopUp.gameObject.activeSelf);
            EngineHost.RunSeconds(3f);
            Assert.True(PopUp.IsActive);
            Assert.Equal("Jump 10 times", menu.MissionPopUp.MissionName.text);

            missions.Setter_Break_X_objects();
            Assert.Equal(2, AchievementManager.GetAchivements()[(int)AchievementTypes.FINISH_5_MISSIONS].iCounter);
        }
    }

    [Fact]
    public void OpeningTheMissionsWithAFinishedPackLevelsTheHeroUpPaysAndMovesToTheNextPack()
    {
        GameWorld.Fresh();
        // Hero level 3, 100 vinyls, pack id 2.
        using (KeptProgress kept = new KeptProgress(3, 100, 2))
        {
            menu = kept.ToMap();
            MenuManager3D map = menu.menuManager3D;
            MissionsManager missions = MissionsManager.Instance;
            // These counts finish all three missions of pack 2.
            missions.Setter_Slide_over_X_meters(20f);
            for (int i = 0; i < 3; i++)
            {
                missions.Setter_Swing_over_X_hangers();
                missions.Setter_Beat_X_helmet_minions();
            }
            Assert.True(missions.CheckMissionPackCompletion());
            EngineHost.RunSeconds(8f);

            EngineHost.TapButton("Attack");
            EngineHost.RunSeconds(3f);
            Assert.True(menu.MissionsPanel.IsActive);
            Assert.Equal(4, GameManager.Instance.HeroLevel);
            // The 100 vinyls given plus the 40 reward make 140, matching the "+40" label.
            Assert.Equal(140, GameManager.Instance.VinylsCollected);
            Assert.Equal("+40", menu.MissionsPanel.MedalVinyls.GetComponent<UILabel>().text);
            // B while the level-up plays leaves the window open.
            EngineHost.TapButton("B");
            EngineHost.Frame();
            Assert.True(menu.MissionsPanel.IsActive);

            EngineHost.RunSeconds(8f);
            Assert.Equal(3, missions.missionsData.actual_pack_id);
            Assert.Equal(MissionCategories.MissionType.Jump_Over_X_cart_minions, Current(0).mission_type);
            Assert.Equal("4", menu.MissionsPanel.CurrentLevel.text);
            Assert.Equal("140", menu.MissionsPanel.CurrentVinyls.text);
            Assert.Equal("Jump on 3 cart minions", menu.MissionsPanel.MissionManager.missionCards[0].MissionName.text);
            // After the level is overwritten, LoadData brings 4 back, which proves that the
            // level-up and the new pack were saved.
            GameManager.Instance.HeroLevel = 1;
            PlayerProgression.LoadData();
            Assert.Equal(4, GameManager.Instance.HeroLevel);
            Assert.Equal(3, missions.missionsData.actual_pack_id);

            // A second B closes the window and returns to the level map.
            EngineHost.TapButton("B");
            EngineHost.RunSeconds(4f);
            Assert.False(menu.MissionsPanel.gameObject.activeSelf);
            Assert.True(map.CameraMap.activeSelf);
            Assert.True(menu.SelectLevelPanel.IsActive);
        }
    }

    [Fact]
    public void TheWindowLevelsUpOnlyForAFinishedPackBeforeTheLast()
    {
        GameWorld.Fresh();
        // Hero level 5 on pack 4.
        using (new KeptProgress(5, 100, 4))
        {
            EngineHost.LoadScene(GameHost.MenuScene);
            EngineHost.Frame();
            MissionsWindow window = GameManager.Instance.MenuManager.MissionsPanel;
            // Two armoured finishes don't finish the whole pack, so showing the window leaves the
            // level at 5.
            MissionsManager.Instance.Setter_Finish_X_levels_armored();
            MissionsManager.Instance.Setter_Finish_X_levels_armored();
            window.Show();
            EngineHost.RunSeconds(1f);
            Assert.Equal(5, GameManager.Instance.HeroLevel);
            Assert.Equal("5", window.CurrentLevel.text);
            window.HideWindow();
            EngineHost.RunSeconds(1f);
            Assert.False(window.gameObject.activeSelf);

            // Pack 14 is the last of 15, so finishing it shows "MAX" and pays nothing, and the
            // level and the pack stay where they were.
            GameManager.Instance.HeroLevel = 15;
            MissionsManager.Instance.missionsData.actual_pack_id = 14;
            MissionsManager.Instance.LoadCurrentPack();
            MissionsManager.Instance.CompleteMission1();
            MissionsManager.Instance.CompleteMission2();
            MissionsManager.Instance.CompleteMission3();
            MissionsManager.Instance.CheckMissionStatus(false);
            Assert.True(MissionsManager.Instance.CheckMissionPackCompletion());
            window.Show();
            EngineHost.RunSeconds(1f);
            Assert.Equal(15, GameManager.Instance.HeroLevel);
            Assert.Equal("MAX", window.CurrentLevel.text);
            Assert.Equal(100, GameManager.Instance.VinylsCollected);
            Assert.Equal(14, MissionsManager.Instance.missionsData.actual_pack_id);
        }
    }

    [Fact]
    public void SettersCountOnlyForTheCurrentMissionsAndBelowHeroLevel15()
    {
        GameWorld.Fresh();
        // Hero level 3 on pack 0, whose first mission counts jumps and third counts breaks.
        using (new KeptProgress(3))
        {
            MissionsManager missions = MissionsManager.Instance;
            // None of pack 0's current missions asks for wimpy kills or run meters, so these two
            // setters add nothing.
            missions.Setter_Beat_X_wimpy_minions();
            missions.Setter_Run_over_X_meters(50f);
            for (int jump = 0; jump < 4; jump++) missions.Setter_Jump_X_times();

            Assert.Equal(0, missions.missionsData.total_wimpies_for_mission);
            Assert.Equal(0f, missions.missionsData.total_meters_run_mission);
            Assert.Equal(4, missions.missionsData.total_jumps_for_mission);
            // Four jumps of the ten asked for give 4 / 10 = 0.4, compared to 3 decimals.
            Assert.Equal(0.4f, Current(0).progress_mission, 3);

            // At hero level 15 the setters stop counting: the jump total stays 4.
            GameManager.Instance.HeroLevel = 15;
            missions.Setter_Jump_X_times();
            missions.Setter_Collect_X_vinyls(10);
            Assert.Equal(4, missions.missionsData.total_jumps_for_mission);
            Assert.Equal(0f, Current(1).progress_mission);
        }
        // Pack 8 asks for 10 kills with the Cardboard sword; its other two missions carry the Standard armour.
        using (new KeptProgress(3, 0, 7))
        {
            MissionsManager missions = MissionsManager.Instance;
            Assert.Equal("Cardboard", Current(0).ID_Armor);
            GameManager.Instance.CurrentWeapon = WeaponTypes.Standard;
            // The Standard weapon isn't the mission's Cardboard, so no kill is counted; with
            // Cardboard, 1 kill of 10 gives 0.1.
            missions.Setter_Beat_X_minions_with_your_Y_sword();
            Assert.Equal(0, missions.missionsData.total_wimpies_for_mission_with_weapon);

            GameManager.Instance.CurrentWeapon = WeaponTypes.Cardboard;
            missions.Setter_Beat_X_minions_with_your_Y_sword();
            Assert.Equal(1, missions.missionsData.total_wimpies_for_mission_with_weapon);
            Assert.Equal(0.1f, Current(0).progress_mission, 3);
        }
    }

    [Fact]
    public void ThePacksComeFromTheShippedDataAndTheLastPackStays()
    {
        GameWorld.Fresh();
        using (new KeptProgress(1))
        {
            MissionsManager missions = MissionsManager.Instance;
            // Fifteen packs, ids 0 to 14.
            Assert.Equal(15, missions.missionCategories.mission_pack_list.Length);
            Assert.Equal(MissionCategories.MissionType.Jump_X_times, Current(0).mission_type);
            Assert.Equal("MISSION_BREAK_X_OBJECTS", Current(2).ID_Description);
            Assert.Equal(3, Current(2).value);
            Assert.Equal(20, missions.GetCurrentMissionPackReward());

            for (int i = 0; i < 3; i++) missions.Setter_Break_X_objects();
            // The break mission is done, but the other two are not, so the pack isn't finished.
            Assert.False(missions.CheckMissionPackCompletion());
            // Moves to pack 1 and resets its counters, as the checks below show; that pack's
            // reward is 30.
            missions.CompleteAllActualMissions();

            Assert.Equal(1, missions.missionsData.actual_pack_id);
            Assert.Equal(MissionCategories.MissionType.Beat_X_wimpy_minions, Current(0).mission_type);
            Assert.Equal(0, missions.missionsData.total_breaks_for_mission);
            Assert.Equal(0f, Current(0).progress_mission);
            Assert.Equal(30, missions.GetCurrentMissionPackReward());
            Assert.False(missions.AllPacksFinished());

            // On the last pack AllPacksFinished is already true after loading, completing it keeps
            // id 14, and its reward is 200.
            missions.missionsData.actual_pack_id = 14;
            missions.LoadCurrentPack();
            Assert.True(missions.AllPacksFinished());
            missions.CompleteAllActualMissions();
            Assert.Equal(14, missions.missionsData.actual_pack_id);
            Assert.Equal(200, missions.GetCurrentMissionPackReward());
        }
    }

    [Fact]
    public void TheEditorToolKeepsItsListWhenNoMissionValuesWereSavedYet()
    {
        GameWorld.Fresh();
        // Restored in finally, whatever creating a new MissionCategories does to the manager's
        // reference.
        MissionCategories kept = MissionsManager.Instance.missionCategories;
        MissionCategories tool = null;
        EngineHost.Construct(() => tool = new GameObject("Missions").AddComponent<MissionCategories>());
        MissionPack[] list = tool.mission_pack_list;
        // Deleted before and after, so no saved values exist while LoadToEditor runs and none are
        // left for other tests.
        File.Delete("SaveMissionsValues.xml");
        try
        {
            tool.LoadToEditor();
            // Assert.Same needs the very same array instance, not only equal contents.
            Assert.Same(list, tool.mission_pack_list);
        }
        finally
        {
            File.Delete("SaveMissionsValues.xml");
            UnityEngine.Object.DestroyImmediate(tool.gameObject);
            MissionsManager.Instance.missionCategories = kept;
        }
    }
}
