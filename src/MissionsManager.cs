/*
 * Tracks the player's progress through a list of mission packs loaded from a Resources prefab.
 * Gameplay code calls the Setter_ methods as things happen. Each one works only while the hero is
 * below the maximum level and some slot of the current pack has the matching mission type. It then
 * updates a counter or flag in missionsData and calls CheckMissionStatus. CheckMissionStatus turns
 * those values into progress fractions, handles each new completion once (event, achievements,
 * save) and stores the fractions on the pack's missions. LoadCurrentPack, NextPack,
 * PrepareVariables and ResetLevelMissionstatus select packs and clear counters, and the
 * CompleteMission methods force completions directly. All progress state lives in missionsData, on
 * a single instance built by the static constructor.
 */
using System;
using UnityEngine;

public class MissionsManager
{
    /// <summary>
    /// Holds mission_pack_list. It is read from the prefab in Start, and read again in
    /// LoadCurrentPack and NextPack.
    /// </summary>
    public MissionCategories missionCategories;
    /// <summary>
    /// Holds every counter, flag, the current pack and actual_pack_id. InitialValues replaces it
    /// with a new object, so a reference taken before that call keeps pointing at the old instance.
    /// </summary>
    public MissionsProgresionData missionsData;
    /// <summary>
    /// Stays 0 until LoadCurrentPack or NextPack sets it from the list length. AllPacksFinished
    /// compares against it, so it is only meaningful after one of those calls.
    /// </summary>
    private int totalpacks;
    /// <summary>
    /// Prefab loaded once in Start; later calls read the MissionCategories component from this same
    /// object.
    /// </summary>
    private GameObject missionsPackList;
    private static MissionsManager _instance;

    /// <summary>
    /// Runs once, before the first access to Instance or the event, so loading happens on first
    /// touch of the class. If Start throws here, every later use of the type fails with a
    /// TypeInitializationException.
    /// </summary>
    static MissionsManager()
    {
        _instance = new MissionsManager();
        _instance.Start();
    }

    /// <summary>
    /// Raised from CheckMissionStatus with the Mission that just reached full progress. It fires
    /// only when notify is true, and at most once per mission until PrepareVariables clears Shown.
    /// </summary>
    public static event MissionCompleted OnMissionCompleted;

    public static MissionsManager Instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// Each setter follows this shape. At or above MAXHEROLEVEL nothing moves and no check runs.
    /// The type test looks at all three slots, so one event adds one to a single shared counter,
    /// even when two slots have the same type.
    /// </summary>
    public void Setter_Beat_X_wimpy_minions()
    {
        if (GameManager.Instance.HeroLevel < GameManager.MAXHEROLEVEL)
        {
            if (missionsData.missionPack.Mission1.mission_type == MissionCategories.MissionType.Beat_X_wimpy_minions || missionsData.missionPack.Mission2.mission_type == MissionCategories.MissionType.Beat_X_wimpy_minions || missionsData.missionPack.Mission3.mission_type == MissionCategories.MissionType.Beat_X_wimpy_minions)
            {
                missionsData.total_wimpies_for_mission++;
                // CheckMissionStatus recomputes every mission of the pack, not only the one this
                // counter feeds.
                CheckMissionStatus(true);
            }
        }
    }

    public void Setter_Beat_X_helmet_minions()
    {
        if (GameManager.Instance.HeroLevel < GameManager.MAXHEROLEVEL)
        {
            // Runs before the helmet test. Every helmet minion beaten also counts for a sword
            // mission when the current weapon matches, whether or not a helmet mission is in the
            // pack. The wimpy setter makes no such call.
            Setter_Beat_X_minions_with_your_Y_sword();
            if (missionsData.missionPack.Mission1.mission_type == MissionCategories.MissionType.Beat_X_helmet_minions || missionsData.missionPack.Mission2.mission_type == MissionCategories.MissionType.Beat_X_helmet_minions || missionsData.missionPack.Mission3.mission_type == MissionCategories.MissionType.Beat_X_helmet_minions)
            {
                missionsData.total_helmet_for_mission++;
                CheckMissionStatus(true);
            }
        }
    }

    public void Setter_Jump_Over_X_cart_minions()
    {
        if (GameManager.Instance.HeroLevel < GameManager.MAXHEROLEVEL)
        {
            if (missionsData.missionPack.Mission1.mission_type == MissionCategories.MissionType.Jump_Over_X_cart_minions || missionsData.missionPack.Mission2.mission_type == MissionCategories.MissionType.Jump_Over_X_cart_minions || missionsData.missionPack.Mission3.mission_type == MissionCategories.MissionType.Jump_Over_X_cart_minions)
            {
                missionsData.total_cart_jumps_for_mission++;
                CheckMissionStatus(true);
            }
        }
    }

    public void Setter_Jump_X_times()
    {
        if (GameManager.Instance.HeroLevel < GameManager.MAXHEROLEVEL)
        {
            if (missionsData.missionPack.Mission1.mission_type == MissionCategories.MissionType.Jump_X_times || missionsData.missionPack.Mission2.mission_type == MissionCategories.MissionType.Jump_X_times || missionsData.missionPack.Mission3.mission_type == MissionCategories.MissionType.Jump_X_times)
            {
                missionsData.total_jumps_for_mission++;
                CheckMissionStatus(true);
            }
        }
    }

    public void Setter_Perform_X_wall_jumps()
    {
        if (GameManager.Instance.HeroLevel < GameManager.MAXHEROLEVEL)
        {
            if (missionsData.missionPack.Mission1.mission_type == MissionCategories.MissionType.Perform_X_wall_jumps || missionsData.missionPack.Mission2.mission_type == MissionCategories.MissionType.Perform_X_wall_jumps || missionsData.missionPack.Mission3.mission_type == MissionCategories.MissionType.Perform_X_wall_jumps)
            {
                missionsData.total_wall_jumps_for_mission++;
                CheckMissionStatus(true);
            }
        }
    }

    public void Setter_Break_X_objects()
    {
        if (GameManager.Instance.HeroLevel < GameManager.MAXHEROLEVEL)
        {
            if (missionsData.missionPack.Mission1.mission_type == MissionCategories.MissionType.Break_X_objects || missionsData.missionPack.Mission2.mission_type == MissionCategories.MissionType.Break_X_objects || missionsData.missionPack.Mission3.mission_type == MissionCategories.MissionType.Break_X_objects)
            {
                missionsData.total_breaks_for_mission++;
                CheckMissionStatus(true);
            }
        }
    }

    public void Setter_Collect_X_vinyls()
    {
        if (GameManager.Instance.HeroLevel < GameManager.MAXHEROLEVEL)
        {
            if (missionsData.missionPack.Mission1.mission_type == MissionCategories.MissionType.Collect_X_vinyls || missionsData.missionPack.Mission2.mission_type == MissionCategories.MissionType.Collect_X_vinyls || missionsData.missionPack.Mission3.mission_type == MissionCategories.MissionType.Collect_X_vinyls)
            {
                missionsData.total_vinyls_for_mission++;
                CheckMissionStatus(true);
            }
        }
    }

    /// <summary>
    /// Adds count in one step and runs a single check. For example, 10 collected toward a target of
    /// 20 plus count 5 gives 15, and progress 0.75. A negative count lowers the total.
    /// </summary>
    public void Setter_Collect_X_vinyls(int count)
    {
        if (GameManager.Instance.HeroLevel < GameManager.MAXHEROLEVEL)
        {
            if (missionsData.missionPack.Mission1.mission_type == MissionCategories.MissionType.Collect_X_vinyls || missionsData.missionPack.Mission2.mission_type == MissionCategories.MissionType.Collect_X_vinyls || missionsData.missionPack.Mission3.mission_type == MissionCategories.MissionType.Collect_X_vinyls)
            {
                missionsData.total_vinyls_for_mission += count;
                CheckMissionStatus(true);
            }
        }
    }

    public void Setter_Find_X_Pegasus_Idols()
    {
        if (GameManager.Instance.HeroLevel < GameManager.MAXHEROLEVEL)
        {
            if (missionsData.missionPack.Mission1.mission_type == MissionCategories.MissionType.Find_X_Pegasus_Idols || missionsData.missionPack.Mission2.mission_type == MissionCategories.MissionType.Find_X_Pegasus_Idols || missionsData.missionPack.Mission3.mission_type == MissionCategories.MissionType.Find_X_Pegasus_Idols)
            {
                missionsData.total_pegasus_for_mission++;
                CheckMissionStatus(true);
            }
        }
    }

    public void Setter_Get_naked_X_times()
    {
        if (GameManager.Instance.HeroLevel < GameManager.MAXHEROLEVEL)
        {
            if (missionsData.missionPack.Mission1.mission_type == MissionCategories.MissionType.Get_naked_X_times || missionsData.missionPack.Mission2.mission_type == MissionCategories.MissionType.Get_naked_X_times || missionsData.missionPack.Mission3.mission_type == MissionCategories.MissionType.Get_naked_X_times)
            {
                missionsData.total_get_naked_for_mission++;
                CheckMissionStatus(true);
            }
        }
    }

    public void Setter_Swing_over_X_hangers()
    {
        if (GameManager.Instance.HeroLevel < GameManager.MAXHEROLEVEL)
        {
            if (missionsData.missionPack.Mission1.mission_type == MissionCategories.MissionType.Swing_over_X_hangers || missionsData.missionPack.Mission2.mission_type == MissionCategories.MissionType.Swing_over_X_hangers || missionsData.missionPack.Mission3.mission_type == MissionCategories.MissionType.Swing_over_X_hangers)
            {
                missionsData.total_swinger_for_mission++;
                CheckMissionStatus(true);
            }
        }
    }

    /// <summary>
    /// A state of 0 restarts the count, 1 adds one break, and any other value does nothing.
    /// Progress reaches 1 only if the target is hit within one run of counting. A mission already
    /// at 1 is skipped by CheckMissionStatus, so a reset does not undo it.
    /// </summary>
    public void Setter_Break_X_objects_over_a_level(int state)
    {
        if (GameManager.Instance.HeroLevel < GameManager.MAXHEROLEVEL)
        {
            if (missionsData.missionPack.Mission1.mission_type == MissionCategories.MissionType.Break_X_objects_over_a_level || missionsData.missionPack.Mission2.mission_type == MissionCategories.MissionType.Break_X_objects_over_a_level || missionsData.missionPack.Mission3.mission_type == MissionCategories.MissionType.Break_X_objects_over_a_level)
            {
                if (state == 0)
                {
                    missionsData.total_breaks_in_level_for_mission = 0;
                    CheckMissionStatus(true);
                }
                else if (state == 1)
                {
                    missionsData.total_breaks_in_level_for_mission++;
                    CheckMissionStatus(true);
                }
            }
        }
    }

    /// <summary>
    /// Same 0-restart and 1-increment protocol as the per-level break counter, here for jumps.
    /// </summary>
    public void Setter_Jump_X_times_over_a_level(int state)
    {
        if (GameManager.Instance.HeroLevel < GameManager.MAXHEROLEVEL)
        {
            if (missionsData.missionPack.Mission1.mission_type == MissionCategories.MissionType.Jump_X_times_over_a_level || missionsData.missionPack.Mission2.mission_type == MissionCategories.MissionType.Jump_X_times_over_a_level || missionsData.missionPack.Mission3.mission_type == MissionCategories.MissionType.Jump_X_times_over_a_level)
            {
                if (state == 0)
                {
                    Debug.Log("start");
                    missionsData.total_jumps_in_level_for_mission = 0;
                    CheckMissionStatus(true);
                }
                else if (state == 1)
                {
                    Debug.Log("jump");
                    missionsData.total_jumps_in_level_for_mission++;
                    CheckMissionStatus(true);
                }
            }
        }
    }

    public void Setter_Finish_X_levels_armored()
    {
        if (GameManager.Instance.HeroLevel < GameManager.MAXHEROLEVEL)
        {
            if (missionsData.missionPack.Mission1.mission_type == MissionCategories.MissionType.Finish_X_levels_armored || missionsData.missionPack.Mission2.mission_type == MissionCategories.MissionType.Finish_X_levels_armored || missionsData.missionPack.Mission3.mission_type == MissionCategories.MissionType.Finish_X_levels_armored)
            {
                missionsData.total_levels_armored_for_mission++;
                CheckMissionStatus(true);
            }
        }
    }

    public void Setter_Finish_X_levels_naked()
    {
        if (GameManager.Instance.HeroLevel < GameManager.MAXHEROLEVEL)
        {
            if (missionsData.missionPack.Mission1.mission_type == MissionCategories.MissionType.Finish_X_levels_naked || missionsData.missionPack.Mission2.mission_type == MissionCategories.MissionType.Finish_X_levels_naked || missionsData.missionPack.Mission3.mission_type == MissionCategories.MissionType.Finish_X_levels_naked)
            {
                missionsData.total_levels_naked_for_mission++;
                CheckMissionStatus(true);
            }
        }
    }

    /// <summary>
    /// Meters add up across calls and levels, unlike the Survive setter, which overwrites its
    /// value.
    /// </summary>
    public void Setter_Run_over_X_meters(float meters)
    {
        if (GameManager.Instance.HeroLevel < GameManager.MAXHEROLEVEL)
        {
            if (missionsData.missionPack.Mission1.mission_type == MissionCategories.MissionType.Run_over_X_meters || missionsData.missionPack.Mission2.mission_type == MissionCategories.MissionType.Run_over_X_meters || missionsData.missionPack.Mission3.mission_type == MissionCategories.MissionType.Run_over_X_meters)
            {
                missionsData.total_meters_run_mission += meters;
                CheckMissionStatus(true);
            }
        }
    }

    /// <summary>
    /// Adds to the slide total the same way the run total grows; the meters passed are not checked
    /// for sign.
    /// </summary>
    public void Setter_Slide_over_X_meters(float meters)
    {
        if (GameManager.Instance.HeroLevel < GameManager.MAXHEROLEVEL)
        {
            if (missionsData.missionPack.Mission1.mission_type == MissionCategories.MissionType.Slide_over_X_meters || missionsData.missionPack.Mission2.mission_type == MissionCategories.MissionType.Slide_over_X_meters || missionsData.missionPack.Mission3.mission_type == MissionCategories.MissionType.Slide_over_X_meters)
            {
                missionsData.total_meters_slide_mission += meters;
                CheckMissionStatus(true);
            }
        }
    }

    /// <summary>
    /// The flag stays true until PrepareVariables clears it, so later checks keep returning
    /// progress 1 for this type.
    /// </summary>
    public void Setter_Funk_a_Titan_without_a_single_fail()
    {
        if (GameManager.Instance.HeroLevel < GameManager.MAXHEROLEVEL)
        {
            if (missionsData.missionPack.Mission1.mission_type == MissionCategories.MissionType.Funk_a_Titan_without_a_single_fail || missionsData.missionPack.Mission2.mission_type == MissionCategories.MissionType.Funk_a_Titan_without_a_single_fail || missionsData.missionPack.Mission3.mission_type == MissionCategories.MissionType.Funk_a_Titan_without_a_single_fail)
            {
                missionsData.funk_titan_without_fial_for_mission = true;
                CheckMissionStatus(true);
            }
        }
    }

    /// <summary>
    /// Accumulates flight distance across calls; the target comparison happens in
    /// CheckMissionStatus.
    /// </summary>
    public void Setter_Fly_over_X_meters_on_Pegasus(float meters)
    {
        if (GameManager.Instance.HeroLevel < GameManager.MAXHEROLEVEL)
        {
            if (missionsData.missionPack.Mission1.mission_type == MissionCategories.MissionType.Fly_over_X_meters_on_Pegasus || missionsData.missionPack.Mission2.mission_type == MissionCategories.MissionType.Fly_over_X_meters_on_Pegasus || missionsData.missionPack.Mission3.mission_type == MissionCategories.MissionType.Fly_over_X_meters_on_Pegasus)
            {
                missionsData.total_meters_pegasus_mission += meters;
                CheckMissionStatus(true);
            }
        }
    }

    public void Setter_Collect_X_vinyls_riding_Pegasus()
    {
        if (GameManager.Instance.HeroLevel < GameManager.MAXHEROLEVEL)
        {
            if (missionsData.missionPack.Mission1.mission_type == MissionCategories.MissionType.Collect_X_vinyls_riding_Pegasus || missionsData.missionPack.Mission2.mission_type == MissionCategories.MissionType.Collect_X_vinyls_riding_Pegasus || missionsData.missionPack.Mission3.mission_type == MissionCategories.MissionType.Collect_X_vinyls_riding_Pegasus)
            {
                missionsData.total_pegasus_vinyls_mission++;
                CheckMissionStatus(true);
            }
        }
    }

    /// <summary>
    /// Overwrites rather than adds, so progress follows the last reported distance. With a target
    /// of 500, a report of 300 stores 0.6, and a later report of 200 lowers it to 0.4, unless the
    /// mission had already reached 1.
    /// </summary>
    public void Setter_Survive_X_meters_riding_Pegasus(float meters)
    {
        if (GameManager.Instance.HeroLevel < GameManager.MAXHEROLEVEL)
        {
            if (missionsData.missionPack.Mission1.mission_type == MissionCategories.MissionType.Survive_X_meters_riding_Pegasus || missionsData.missionPack.Mission2.mission_type == MissionCategories.MissionType.Survive_X_meters_riding_Pegasus || missionsData.missionPack.Mission3.mission_type == MissionCategories.MissionType.Survive_X_meters_riding_Pegasus)
            {
                missionsData.total_meters_pegasus_one_level_mission = meters;
                CheckMissionStatus(true);
            }
        }
    }

    /// <summary>
    /// Stores the helmet last reported. The next check gives progress 1 only if it equals the
    /// helmet named by the mission's ID_Armor; any other helmet leaves progress 0.
    /// </summary>
    public void Setter_Complete_a_level_with_the_Y_helmet(HelmetTypes helmet)
    {
        if (GameManager.Instance.HeroLevel < GameManager.MAXHEROLEVEL)
        {
            if (missionsData.missionPack.Mission1.mission_type == MissionCategories.MissionType.Complete_a_level_with_the_Y_helmet || missionsData.missionPack.Mission2.mission_type == MissionCategories.MissionType.Complete_a_level_with_the_Y_helmet || missionsData.missionPack.Mission3.mission_type == MissionCategories.MissionType.Complete_a_level_with_the_Y_helmet)
            {
                missionsData.complete_a_level_with_the_Y_helmet = helmet;
                CheckMissionStatus(true);
            }
        }
    }

    /// <summary>
    /// Counts a minion only when the current weapon matches the ID_Armor of a slot that holds the
    /// sword mission type.
    /// </summary>
    public void Setter_Beat_X_minions_with_your_Y_sword()
    {
        if (GameManager.Instance.HeroLevel < GameManager.MAXHEROLEVEL)
        {
            if (missionsData.missionPack.Mission1.mission_type == MissionCategories.MissionType.Beat_X_minions_with_your_Y_sword || missionsData.missionPack.Mission2.mission_type == MissionCategories.MissionType.Beat_X_minions_with_your_Y_sword || missionsData.missionPack.Mission3.mission_type == MissionCategories.MissionType.Beat_X_minions_with_your_Y_sword)
            {
                // The weapon's enum name is compared as a string with the sword mission's ID_Armor.
                string weaponName = GameManager.Instance.CurrentWeapon.ToString();
                // If two slots hold sword missions naming different weapons, a match with either
                // counts, and both read the same counter.
                if ((missionsData.missionPack.Mission1.mission_type == MissionCategories.MissionType.Beat_X_minions_with_your_Y_sword && missionsData.missionPack.Mission1.ID_Armor == weaponName) || (missionsData.missionPack.Mission2.mission_type == MissionCategories.MissionType.Beat_X_minions_with_your_Y_sword && missionsData.missionPack.Mission2.ID_Armor == weaponName) || (missionsData.missionPack.Mission3.mission_type == MissionCategories.MissionType.Beat_X_minions_with_your_Y_sword && missionsData.missionPack.Mission3.ID_Armor == weaponName))
                {
                    missionsData.total_wimpies_for_mission_with_weapon++;
                    CheckMissionStatus(true);
                }
            }
        }
    }

    public void Setter_Beat_a_Grunt_without_a_single_fail()
    {
        if (GameManager.Instance.HeroLevel < GameManager.MAXHEROLEVEL)
        {
            if (missionsData.missionPack.Mission1.mission_type == MissionCategories.MissionType.Beat_a_Grunt_without_a_single_fail || missionsData.missionPack.Mission2.mission_type == MissionCategories.MissionType.Beat_a_Grunt_without_a_single_fail || missionsData.missionPack.Mission3.mission_type == MissionCategories.MissionType.Beat_a_Grunt_without_a_single_fail)
            {
                missionsData.beat_a_Grunt_without_a_single_fail = true;
                CheckMissionStatus(true);
            }
        }
    }

    /// <summary>
    /// The counter is a float, but it only ever goes up by one here.
    /// </summary>
    public void Setter_Burst_X_magic_doors()
    {
        if (GameManager.Instance.HeroLevel < GameManager.MAXHEROLEVEL)
        {
            if (missionsData.missionPack.Mission1.mission_type == MissionCategories.MissionType.Burst_X_magic_doors || missionsData.missionPack.Mission2.mission_type == MissionCategories.MissionType.Burst_X_magic_doors || missionsData.missionPack.Mission3.mission_type == MissionCategories.MissionType.Burst_X_magic_doors)
            {
                missionsData.burst_X_magic_doors++;
                CheckMissionStatus(true);
            }
        }
    }

    /// <summary>
    /// Each crash adds one, and the total is compared with the target in CheckMissionStatus.
    /// </summary>
    public void Setter_Get_crashed_X_times_riding_Pegasus()
    {
        if (GameManager.Instance.HeroLevel < GameManager.MAXHEROLEVEL)
        {
            if (missionsData.missionPack.Mission1.mission_type == MissionCategories.MissionType.Get_crashed_X_times_riding_Pegasus || missionsData.missionPack.Mission2.mission_type == MissionCategories.MissionType.Get_crashed_X_times_riding_Pegasus || missionsData.missionPack.Mission3.mission_type == MissionCategories.MissionType.Get_crashed_X_times_riding_Pegasus)
            {
                missionsData.total_pegasus_crashes_mission++;
                CheckMissionStatus(true);
            }
        }
    }

    public void MissionReportDone()
    {
        Debug.LogError("FALTABA ESTA FUNCION perraca!");
    }

    /// <summary>
    /// Called from the static constructor and from InitialValues when the component is missing.
    /// </summary>
    private void Start()
    {
        // Resources.Load returns null when no asset exists at that path, and the next line then
        // throws.
        missionsPackList = Resources.Load("MissionsPackList") as GameObject;
        missionCategories = missionsPackList.GetComponent("MissionCategories") as MissionCategories;
        // missionCategories is already set here, so the check in InitialValues does not call Start
        // again.
        InitialValues();
        ShowDebugInfo();
    }

    /// <summary>
    /// Selects the pack at actual_pack_id. An id outside the list throws IndexOutOfRangeException.
    /// With reset false, the counters and Shown flags are kept as they are.
    /// </summary>
    public void LoadCurrentPack(bool reset = true)
    {
        missionCategories = (missionsPackList.GetComponent("MissionCategories") as MissionCategories);
        totalpacks = missionCategories.mission_pack_list.Length;
        missionsData.missionPack = missionCategories.mission_pack_list[missionsData.actual_pack_id];

        if (reset)
        {
            PrepareVariables();
        }
    }

    /// <summary>
    /// Moves to the following pack, unless the current one is the last.
    /// </summary>
    private void NextPack()
    {
        missionCategories = (missionsPackList.GetComponent("MissionCategories") as MissionCategories);
        totalpacks = missionCategories.mission_pack_list.Length;

        // On the last pack this returns with the pack, its counters and actual_pack_id unchanged.
        if (AllPacksFinished())
        {
            return;
        }

        // The first call clears Shown and the counters while missionPack still points at the pack
        // being left. The second clears Shown on the pack just entered.
        PrepareVariables();
        missionsData.actual_pack_id++;
        missionsData.missionPack = missionCategories.mission_pack_list[missionsData.actual_pack_id];
        PrepareVariables();
        // PrepareVariables leaves progress untouched, so the new pack's slots are zeroed here.
        missionsData.missionPack.Mission1.progress_mission = missionsData.missionPack.Mission2.progress_mission = missionsData.missionPack.Mission3.progress_mission = 0f;
    }

    /// <summary>
    /// Accumulates the grunt timer by frame time while its flag is set. The class is not a
    /// MonoBehaviour, so this advances only when some caller invokes it each frame.
    /// </summary>
    public void Update()
    {
        if (missionsData.time_of_grunt_time_activated)
        {
            missionsData.time_of_grunt_mission += Time.deltaTime;
            Debug.Log(missionsData.time_of_grunt_mission);
        }
    }


    /// <summary>
    /// Replaces all progress data and points it at the first pack, whatever actual_pack_id was
    /// before.
    /// </summary>
    public void InitialValues()
    {
        missionsData = new MissionsProgresionData();

        // Unity's bool conversion treats a null or destroyed component as false. In that case
        // Start reloads the prefab first.
        if (!missionCategories)
        {
            Start();
        }


        // The new MissionsProgresionData keeps its own default actual_pack_id. Nothing here aligns
        // it with index 0.
        missionsData.missionPack = missionCategories.mission_pack_list[0];
        missionsData.missionPack.Missions[0].Shown = false;
        missionsData.missionPack.Missions[1].Shown = false;
        missionsData.missionPack.Missions[2].Shown = false;
        missionsData.missionPack.Missions[0].progress_mission = 0f;
        missionsData.missionPack.Missions[1].progress_mission = 0f;
        missionsData.missionPack.Missions[2].progress_mission = 0f;
    }

    /// <summary>
    /// Zeroes every counter and flag and clears Shown, so the next completion in this pack is
    /// handled again. It leaves progress_mission and actual_pack_id alone.
    /// </summary>
    public void PrepareVariables()
    {
        missionsData.missionPack.Missions[0].Shown = false;
        missionsData.missionPack.Missions[1].Shown = false;
        missionsData.missionPack.Missions[2].Shown = false;
        missionsData.total_wimpies_for_mission = 0;
        missionsData.total_helmet_for_mission = 0;
        missionsData.total_cart_jumps_for_mission = 0;
        missionsData.total_jumps_for_mission = 0;
        missionsData.total_wall_jumps_for_mission = 0;
        missionsData.total_breaks_for_mission = 0;
        missionsData.total_vinyls_for_mission = 0;
        missionsData.total_pegasus_for_mission = 0;
        missionsData.total_get_naked_for_mission = 0;
        missionsData.total_swinger_for_mission = 0;
        missionsData.total_breaks_in_level_for_mission = 0;
        missionsData.total_jumps_in_level_for_mission = 0;
        missionsData.total_levels_armored_for_mission = 0;
        missionsData.total_levels_naked_for_mission = 0;
        missionsData.total_meters_run_mission = 0f;
        missionsData.total_meters_slide_mission = 0f;
        missionsData.funk_titan_without_fial_for_mission = false;
        missionsData.total_meters_pegasus_mission = 0f;
        missionsData.total_pegasus_vinyls_mission = 0f;
        missionsData.total_meters_pegasus_one_level_mission = 0f;
        // Resets to Standard, whereas ResetLevelMissionstatus resets to COUNT.
        missionsData.complete_a_level_with_the_Y_helmet = HelmetTypes.Standard;
        missionsData.total_wimpies_for_mission_with_weapon = 0;
        missionsData.beat_a_Grunt_without_a_single_fail = false;
        missionsData.burst_X_magic_doors = 0f;
        missionsData.total_pegasus_crashes_mission = 0f;
    }

    /// <summary>
    /// Exact equality holds because CheckMissionStatus clamps finished missions to exactly 1f, and
    /// the Complete methods assign 1f. A value such as 0.999 counts as unfinished.
    /// </summary>
    public bool CheckMissionPackCompletion()
    {
        bool result = false;
        if (missionsData.missionPack.Mission1.progress_mission == 1f && missionsData.missionPack.Mission2.progress_mission == 1f && missionsData.missionPack.Mission3.progress_mission == 1f)
        {
            result = true;
        }

        return result;
    }

    /// <summary>
    /// Same test as CheckMissionPackCompletion, but it returns false at the maximum hero level even
    /// when all three missions are done.
    /// </summary>
    public bool CheckFirstMissionPackCompletion()
    {
        bool result = false;
        if (CheckMissionPackCompletion() && GameManager.Instance.HeroLevel < GameManager.MAXHEROLEVEL)
        {
            result = true;
        }

        return result;
    }

    /// <summary>
    /// Example: with 5 packs, an actual_pack_id of 4 gives 4 + 1 == 5, so this returns true. While
    /// totalpacks is still 0, only an id of -1 makes it true.
    /// </summary>
    public bool AllPacksFinished()
    {
        return (missionsData.actual_pack_id + 1) == totalpacks;
    }

    /// <summary>
    /// Clears the per-level counters of unfinished missions, so an attempt within one level starts
    /// from zero. Other counters keep accumulating.
    /// </summary>
    public void ResetLevelMissionstatus()
    {
        MissionCategories.MissionType mission_type = MissionCategories.MissionType.none;
        Mission mission = null;
        float percentage = 0f;
        float compare_to = 0f;

        for (int i = 0; i < MissionPack.PACK_SIZE; i++)
        {
            mission_type = missionsData.missionPack.Missions[i].mission_type;
            mission = missionsData.missionPack.Missions[i];
            percentage = missionsData.missionPack.Missions[i].progress_mission;

            // Finished missions are skipped, so their counters are not cleared here.
            if (percentage >= 1f)
                continue;

            switch (mission_type)
            {
                case MissionCategories.MissionType.Break_X_objects_over_a_level:
                    {
                        missionsData.total_breaks_in_level_for_mission = 0;
                        break;
                    }
                case MissionCategories.MissionType.Jump_X_times_over_a_level:
                    {
                        missionsData.total_jumps_in_level_for_mission = 0;
                        break;
                    }
                case MissionCategories.MissionType.Survive_X_meters_riding_Pegasus:
                    {
                        missionsData.total_meters_pegasus_one_level_mission = 0f;
                        break;
                    }
                case MissionCategories.MissionType.Complete_a_level_with_the_Y_helmet:
                    {
                        // COUNT is used instead of the Standard value that PrepareVariables sets.
                        missionsData.complete_a_level_with_the_Y_helmet = HelmetTypes.COUNT;
                        break;
                    }

            }


        }
    }

    /// <summary>
    /// Returns the vinyl reward of the pack currently held in missionsData.
    /// </summary>
    public int GetCurrentMissionPackReward()
    {
        return missionsData.missionPack.Vynil_Reward;
    }

    /// <summary>
    /// Recomputes progress for each slot up to PACK_SIZE. Unfinished slots are recomputed always,
    /// and finished ones too when preLoad is true. Types not listed in the switch get progress 0.
    /// </summary>
    public void CheckMissionStatus(bool notify, bool preLoad = false)
    {
        // At maximum hero level no event is raised, but progress is still computed and stored.
        if (GameManager.Instance.HeroLevel >= GameManager.MAXHEROLEVEL)
        {
            notify = false;
        }

        MissionCategories.MissionType mission_type = MissionCategories.MissionType.none;
        Mission mission = null;
        float progress = 0f;

        for (int i = 0; i < MissionPack.PACK_SIZE; i++)
        {
            mission_type = missionsData.missionPack.Missions[i].mission_type;
            mission = missionsData.missionPack.Missions[i];
            progress = 0f;
            // With preLoad, a mission already at 1 is recomputed from the counters. It can drop
            // below 1 if they are lower, for example just after PrepareVariables.
            if (mission.progress_mission < 1f || preLoad)
            {
                switch (mission_type)
                {
                    case MissionCategories.MissionType.Beat_X_wimpy_minions:
                        {
                            // The cast forces float division: 7 beaten with a target of 10 gives
                            // 0.7 instead of the integer 0. A target of 0 divides to infinity for
                            // a positive count, which clamps to 1, and to NaN for a count of 0.
                            progress = (float)missionsData.total_wimpies_for_mission / mission.value;
                            break;
                        }
                    case MissionCategories.MissionType.Beat_X_minions_with_your_Y_sword:
                        {
                            progress = (float)missionsData.total_wimpies_for_mission_with_weapon / mission.value;
                            break;
                        }
                    case MissionCategories.MissionType.Beat_X_helmet_minions:
                        {
                            progress = (float)missionsData.total_helmet_for_mission / mission.value;
                            break;
                        }
                    case MissionCategories.MissionType.Jump_Over_X_cart_minions:
                        {
                            progress = (float)missionsData.total_cart_jumps_for_mission / mission.value;
                            break;
                        }
                    case MissionCategories.MissionType.Jump_X_times:
                        {
                            progress = (float)missionsData.total_jumps_for_mission / mission.value;
                            break;
                        }
                    case MissionCategories.MissionType.Perform_X_wall_jumps:
                        {
                            progress = (float)missionsData.total_wall_jumps_for_mission / mission.value;
                            break;
                        }
                    case MissionCategories.MissionType.Break_X_objects:
                        {
                            progress = (float)missionsData.total_breaks_for_mission / mission.value;
                            break;
                        }
                    case MissionCategories.MissionType.Collect_X_vinyls:
                        {
                            progress = (float)missionsData.total_vinyls_for_mission / mission.value;
                            break;
                        }
                    case MissionCategories.MissionType.Find_X_Pegasus_Idols:
                        {
                            progress = (float)missionsData.total_pegasus_for_mission / mission.value;
                            break;
                        }
                    case MissionCategories.MissionType.Get_naked_X_times:
                        {
                            progress = (float)missionsData.total_get_naked_for_mission / mission.value;
                            break;
                        }
                    case MissionCategories.MissionType.Swing_over_X_hangers:
                        {
                            progress = (float)missionsData.total_swinger_for_mission / mission.value;
                            break;
                        }
                    case MissionCategories.MissionType.Break_X_objects_over_a_level:
                        {
                            progress = (float)missionsData.total_breaks_in_level_for_mission / mission.value;
                            break;
                        }
                    case MissionCategories.MissionType.Jump_X_times_over_a_level:
                        {
                            progress = (float)missionsData.total_jumps_in_level_for_mission / mission.value;
                            break;
                        }
                    case MissionCategories.MissionType.Finish_X_levels_armored:
                        {
                            progress = (float)missionsData.total_levels_armored_for_mission / mission.value;
                            break;
                        }
                    case MissionCategories.MissionType.Finish_X_levels_naked:
                        {
                            progress = (float)missionsData.total_levels_naked_for_mission / mission.value;
                            break;
                        }
                    case MissionCategories.MissionType.Run_over_X_meters:
                        {
                            progress = missionsData.total_meters_run_mission / mission.value;
                            break;
                        }
                    case MissionCategories.MissionType.Slide_over_X_meters:
                        {
                            progress = missionsData.total_meters_slide_mission / mission.value;
                            break;
                        }
                    case MissionCategories.MissionType.Funk_a_Titan_without_a_single_fail:
                        {
                            if (missionsData.funk_titan_without_fial_for_mission)
                            {
                                progress = 1f;
                            }
                            else
                            {
                                progress = 0f;
                            }

                            break;
                        }
                    case MissionCategories.MissionType.Collect_X_vinyls_riding_Pegasus:
                        {
                            progress = missionsData.total_pegasus_vinyls_mission / mission.value;
                            break;
                        }
                    case MissionCategories.MissionType.Fly_over_X_meters_on_Pegasus:
                        {
                            progress = missionsData.total_meters_pegasus_mission / mission.value;
                            break;
                        }
                    case MissionCategories.MissionType.Survive_X_meters_riding_Pegasus:
                        {
                            progress = missionsData.total_meters_pegasus_one_level_mission / mission.value;
                            break;
                        }
                    case MissionCategories.MissionType.Complete_a_level_with_the_Y_helmet:
                        {
                            // Enum.Parse throws ArgumentException if ID_Armor is not a HelmetTypes
                            // name or number. When the helmets differ, progress stays at the 0 set
                            // above.
                            if (missionsData.complete_a_level_with_the_Y_helmet == (HelmetTypes)System.Enum.Parse(typeof(HelmetTypes), mission.ID_Armor))
                            {
                                progress = 1f;
                            }
                            break;
                        }
                    case MissionCategories.MissionType.Beat_a_Grunt_without_a_single_fail:
                        {
                            if (missionsData.beat_a_Grunt_without_a_single_fail)
                            {
                                progress = 1f;
                            }
                            else
                            {
                                progress = 0f;
                            }

                            break;
                        }
                    case MissionCategories.MissionType.Burst_X_magic_doors:
                        {
                            progress = missionsData.burst_X_magic_doors / mission.value;
                            break;
                        }
                    case MissionCategories.MissionType.Get_crashed_X_times_riding_Pegasus:
                        {
                            progress = missionsData.total_pegasus_crashes_mission / mission.value;
                            break;
                        }
                }
                // Overshoot is clamped, so 12 against a target of 10 stores 1 rather than 1.2.
                if (progress >= 1f)
                {
                    progress = 1f;
                    // Stored before the completion is handled, so XFinishMision counts this mission.
                    missionsData.missionPack.Missions[i].progress_mission = progress;
                    // Shown marks a completion as already handled, so the event, the achievements
                    // and the save happen once per mission per pack. With no listener subscribed
                    // the completion is still handled, without the event.
                    if (!missionsData.missionPack.Missions[i].Shown)
                    {
                        if (notify && OnMissionCompleted != null)
                        {
                            OnMissionCompleted(missionsData.missionPack.Missions[i]);
                        }
                        missionsData.missionPack.Missions[i].Shown = true;
                        // A completion found during preLoad still sets Shown, so a later normal
                        // check neither counts it for achievements nor saves it.
                        if (!preLoad)
                        {
                            AchievementManager.AddInAchievement(AchievementTypes.FINISH_5_MISSIONS, 1);
                            AchievementManager.AddInAchievement(AchievementTypes.FINISH_10_MISSIONS, 1);
                            AchievementManager.AddInAchievement(AchievementTypes.FINISH_20_MISSIONS, 1);
                            AchievementManager.AddInAchievement(AchievementTypes.FINISH_30_MISSIONS, 1);
                            AchievementManager.XFinishMision();
                            GameManager.Instance.SaveGame();
                        }
                    }
                }
                // Stores the fraction for unfinished missions. For finished ones it writes the
                // same 1 again.
                missionsData.missionPack.Missions[i].progress_mission = progress;
            }
        }
    }

    /// <summary>
    /// Returns to the start of the first pack and resets the hero to level 1, then saves.
    /// </summary>
    public void ResetMissions()
    {
        Debug.Log("Reset");
        InitialValues();
        PrepareVariables();
        // NextPack adds one, so -1 lands on pack 0. NextPack also sets totalpacks before its
        // last-pack check.
        missionsData.actual_pack_id = -1;
        NextPack();
        ShowDebugInfo();
        GameManager.Instance.HeroLevel = 1;
        GameManager.Instance.SaveGame();
    }

    /// <summary>
    /// Sets the slot's counter to its target, then marks it complete directly. CheckMissionStatus
    /// is not called, so no event fires, Shown is not set and no achievement is counted.
    /// </summary>
    public void CompleteMission1()
    {
        assignVariableMission(0);
        // SaveGame has already run inside assignVariableMission, before this line sets progress.
        missionsData.missionPack.Mission1.progress_mission = 1f;
    }

    /// <summary>
    /// Same as CompleteMission1, for the second slot and Mission2.
    /// </summary>
    public void CompleteMission2()
    {
        assignVariableMission(1);
        missionsData.missionPack.Mission2.progress_mission = 1f;
    }

    /// <summary>
    /// Same as CompleteMission1, for the third slot and Mission3.
    /// </summary>
    public void CompleteMission3()
    {
        assignVariableMission(2);
        missionsData.missionPack.Mission3.progress_mission = 1f;
    }

    /// <summary>
    /// Writes the target value into the counter or flag behind a slot's mission type. A later
    /// recompute from the counters then yields exactly 1 for that slot.
    /// </summary>
    private void assignVariableMission(int missionNum)
    {
        Mission mission = missionsData.missionPack.Missions[missionNum];
        // An already finished mission leaves its counter alone; only the save below still runs.
        if (mission.progress_mission < 1f)
        {
            switch (missionsData.missionPack.Missions[missionNum].mission_type)
            {
                case MissionCategories.MissionType.Beat_X_wimpy_minions:
                    {
                        missionsData.total_wimpies_for_mission = mission.value;
                        break;
                    }
                case MissionCategories.MissionType.Beat_X_minions_with_your_Y_sword:
                    {
                        missionsData.total_wimpies_for_mission_with_weapon = mission.value;
                        break;
                    }
                case MissionCategories.MissionType.Beat_X_helmet_minions:
                    {
                        missionsData.total_helmet_for_mission = mission.value;
                        break;
                    }
                case MissionCategories.MissionType.Jump_Over_X_cart_minions:
                    {
                        missionsData.total_cart_jumps_for_mission = mission.value;
                        break;
                    }
                case MissionCategories.MissionType.Jump_X_times:
                    {
                        missionsData.total_jumps_for_mission = mission.value;
                        break;
                    }
                case MissionCategories.MissionType.Perform_X_wall_jumps:
                    {
                        missionsData.total_wall_jumps_for_mission = mission.value;
                        break;
                    }
                case MissionCategories.MissionType.Break_X_objects:
                    {
                        missionsData.total_breaks_for_mission = mission.value;
                        break;
                    }
                case MissionCategories.MissionType.Collect_X_vinyls:
                    {
                        missionsData.total_vinyls_for_mission = mission.value;
                        break;
                    }
                case MissionCategories.MissionType.Find_X_Pegasus_Idols:
                    {
                        missionsData.total_pegasus_for_mission = mission.value;
                        break;
                    }
                case MissionCategories.MissionType.Get_naked_X_times:
                    {
                        missionsData.total_get_naked_for_mission = mission.value;
                        break;
                    }
                case MissionCategories.MissionType.Swing_over_X_hangers:
                    {
                        missionsData.total_swinger_for_mission = mission.value;
                        break;
                    }
                case MissionCategories.MissionType.Break_X_objects_over_a_level:
                    {
                        missionsData.total_breaks_in_level_for_mission = mission.value;
                        break;
                    }
                case MissionCategories.MissionType.Jump_X_times_over_a_level:
                    {
                        missionsData.total_jumps_in_level_for_mission = mission.value;
                        break;
                    }
                case MissionCategories.MissionType.Finish_X_levels_armored:
                    {
                        missionsData.total_levels_armored_for_mission = mission.value;
                        break;
                    }
                case MissionCategories.MissionType.Finish_X_levels_naked:
                    {
                        missionsData.total_levels_naked_for_mission = mission.value;
                        break;
                    }
                case MissionCategories.MissionType.Run_over_X_meters:
                    {
                        missionsData.total_meters_run_mission = mission.value;
                        break;
                    }
                case MissionCategories.MissionType.Slide_over_X_meters:
                    {
                        missionsData.total_meters_slide_mission = mission.value;
                        break;
                    }
                // Flag-based missions have no target value, so completion is the flag set to true.
                case MissionCategories.MissionType.Funk_a_Titan_without_a_single_fail:
                    {
                        missionsData.funk_titan_without_fial_for_mission = true;
                        break;
                    }
                case MissionCategories.MissionType.Collect_X_vinyls_riding_Pegasus:
                    {
                        missionsData.total_pegasus_vinyls_mission = mission.value;
                        break;
                    }
                case MissionCategories.MissionType.Fly_over_X_meters_on_Pegasus:
                    {
                        missionsData.total_meters_pegasus_mission = mission.value;
                        break;
                    }
                case MissionCategories.MissionType.Survive_X_meters_riding_Pegasus:
                    {
                        // Overwrites the per-level distance with the target, matching how the
                        // setter assigns it rather than adding to it.
                        missionsData.total_meters_pegasus_one_level_mission = mission.value;
                        break;
                    }
                case MissionCategories.MissionType.Complete_a_level_with_the_Y_helmet:
                    {
                        // Parses ID_Armor the same way CheckMissionStatus does, and throws in the
                        // same case.
                        missionsData.complete_a_level_with_the_Y_helmet = (HelmetTypes)System.Enum.Parse(typeof(HelmetTypes), mission.ID_Armor);
                        break;
                    }
                case MissionCategories.MissionType.Beat_a_Grunt_without_a_single_fail:
                    {
                        missionsData.beat_a_Grunt_without_a_single_fail = true;
                        break;
                    }
                case MissionCategories.MissionType.Burst_X_magic_doors:
                    {
                        missionsData.burst_X_magic_doors = mission.value;
                        break;
                    }
                case MissionCategories.MissionType.Get_crashed_X_times_riding_Pegasus:
                    {
                        missionsData.total_pegasus_crashes_mission = mission.value;
                        break;
                    }

            }
        }
        // Saves on every call, including when nothing was assigned.
        GameManager.Instance.SaveGame();
    }

    /// <summary>
    /// Marks all three missions done, clears counters and Shown, then moves on. On the last pack
    /// NextPack returns early, leaving that pack at progress 1 with its counters zeroed.
    /// </summary>
    public void CompleteAllActualMissions()
    {
        missionsData.missionPack.Mission1.progress_mission = missionsData.missionPack.Mission2.progress_mission = missionsData.missionPack.Mission3.progress_mission = 1f;
        PrepareVariables();
        NextPack();
    }

    public void ShowDebugInfo()
    {
    }

    /// <summary>
    /// Signature for OnMissionCompleted. The argument is the Mission whose progress has just
    /// reached 1.
    /// </summary>
    public delegate void MissionCompleted(Mission m);
}
