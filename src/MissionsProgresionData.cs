/*
 * Holds one player's mission progress as a flat set of counters, flags, distances, timers and two
 * enum choices, and copies it into and out of a SerializationInfo under string keys. The
 * constructor sets the starting values. SaveGame writes each field under a key equal to its name,
 * turning bools and enums into ints. LoadGame reads the same keys back and reverses those
 * conversions. Two counters, pegasus and swinger, are read only when a SaveVersion entry of 1 or
 * more is present; otherwise they are set to zero.
 */
using UnityEngine;

/// <summary>
/// Apart from this attribute, SaveGame and LoadGame handle persistence to a SerializationInfo. They
/// copy fields one by one, so a new field is saved only if it is added to both methods.
/// </summary>
[System.Serializable]
public class MissionsProgresionData
{
    //Storing mission pack number
    public MissionPack missionPack;
    /// <summary>
    /// This id is the only pack value that SaveGame and LoadGame copy. The missionPack object is
    /// neither written nor read there, so after a load it keeps whatever the constructor or other
    /// code assigned.
    /// </summary>
    public int actual_pack_id;

    //WIMPIES
    public int total_wimpies_for_mission;                
	//HELMET
	public int total_helmet_for_mission;
	//CART
	public int total_cart_jumps_for_mission;
	//JUMP
	public int total_jumps_for_mission;
	//WALL                
	public int total_wall_jumps_for_mission;
    //BREAK
    public int total_breaks_for_mission;
    //VINYLS                
	public int total_vinyls_for_mission;
    //PEGASUS
    public int total_pegasus_for_mission;
    //GET NAKED
    public int total_get_naked_for_mission;
    //SWINGER
    public int total_swinger_for_mission;
    //CONTINUE
    public bool continue_for_mission;
    //DEATH_BY_GRUNT
    public bool death_by_grunt_mission;
    //GRUNT2
    public int hitted_then_defeat_grunt_mission;
    //GRMINUTE
    public float time_of_grunt_mission;
    /// <summary>
    /// This flag is kept apart from the float timer above it. Each is saved under its own key, the
    /// timer as a float and the flag as the int 1 or 0.
    /// </summary>
    public bool time_of_grunt_time_activated;
    //HALL
    public int total_breaks_in_level_for_mission;   //use save lvl X MAXbreaks
    public int total_jumps_in_level_for_mission;    //use save lvl X MAXjumps
    //NAKED
    public int total_levels_armored_for_mission;    //use save lvl X MAX STD
    public int total_levels_naked_for_mission;      //use save lvl X MAX Biker
    //REIGN_HARD
    public bool finish_naked_reign_level_mission;
    public int total_enemies_reign_level_for_mission; //use save lvl X enemies
    //REIGN02
    public int total_breaks_reign_level_for_mission;
    /// <summary>
    /// Despite its name this is a bool, so it is saved and loaded through the 1/0 int conversion,
    /// not as a count.
    /// </summary>
    public bool total_vinyls_reign_level_for_mission; //use save lvl X vinyl 3/3
    //RUN01
    public float total_meters_run_mission;
    //RUN02
    public float total_meters_slide_mission;
    //TITAN_F
    public bool funk_titan_without_fial_for_mission;
    //TITAN_HARD
    public bool funk_titan_using_hard_for_mission;
    //TMINUTE
    public float time_of_titan_mission;
    public bool time_of_titan_time_activated;
    //TOWN_G
    public bool town_kind_activated;
    /// <summary>
    /// Each town float is paired with an _activated bool next to it. The two travel under separate
    /// keys, so restoring one does not restore the other.
    /// </summary>
    public float town_kind;
    //TOWN_E
    public bool town_esceptic_activated;
    public float town_esceptic;
    //TOWN_M
    public bool town_grumpy_activated;
    public float town_grumpy;
    //PEGA00
    public float total_meters_pegasus_mission;
    //PEGA01
    public float total_pegasus_levels_mission;
    //PEGA02
    public float total_pegasus_crashes_mission;
    //PEGA03
    public float total_pegasus_vinyls_mission;
    //PEGA04
    public float total_meters_pegasus_one_level_mission;
    //X Helmet
    public HelmetTypes complete_a_level_with_the_Y_helmet;
    //X Weapon
    public WeaponTypes beat_X_minions_with_your_Y_sword;
    /// <summary>
    /// This kill count is an int saved under its own key. The weapon choice above it is saved
    /// separately as the enum's int value.
    /// </summary>
    public int total_wimpies_for_mission_with_weapon;
    //GRUNT1
    public bool beat_a_Grunt_without_a_single_fail; //or time  //Use Grumpy 01 mission
    //DOOR
    public float burst_X_magic_doors;

    /// <summary>
    /// Every int and float counter starts at 0 and every bool at false. Most of these lines repeat
    /// C#'s field defaults. The assignments that change state are the new MissionPack and the
    /// Standard helmet. beat_X_minions_with_your_Y_sword is not assigned, so it holds the
    /// WeaponTypes value whose number is 0.
    /// </summary>
    public MissionsProgresionData()
    {
        // This gives missionPack a non-null object from construction. LoadGame never replaces it.
        this.missionPack = new MissionPack();
        this.actual_pack_id = 0;
        this.total_wimpies_for_mission = 0;
        this.total_helmet_for_mission = 0;
        this.total_cart_jumps_for_mission = 0;
        this.total_jumps_for_mission = 0;
        this.total_wall_jumps_for_mission = 0;
        this.total_breaks_for_mission = 0;
        this.total_vinyls_for_mission = 0;
        this.total_pegasus_for_mission = 0;
        this.total_get_naked_for_mission = 0;
        this.total_swinger_for_mission = 0;
        this.continue_for_mission = false;
        this.death_by_grunt_mission = false;
        this.hitted_then_defeat_grunt_mission = 0;
        this.time_of_grunt_mission = 0.0f;
        this.time_of_grunt_time_activated = false;
        this.total_breaks_in_level_for_mission = 0;
        this.total_jumps_in_level_for_mission = 0;
        this.total_levels_armored_for_mission = 0;
        this.total_levels_naked_for_mission = 0;
        this.finish_naked_reign_level_mission = false;
        this.total_enemies_reign_level_for_mission = 0;
        this.total_breaks_reign_level_for_mission = 0;
        this.total_vinyls_reign_level_for_mission = false;
        this.total_meters_run_mission = 0.0f;
        this.total_meters_slide_mission = 0.0f;
        this.funk_titan_without_fial_for_mission = false;
        this.funk_titan_using_hard_for_mission = false;
        this.time_of_titan_mission = 0.0f;
        this.time_of_titan_time_activated = false;
        this.town_kind_activated = false;
        this.town_kind = 0.0f;
        this.town_esceptic_activated = false;
        this.town_esceptic = 0.0f;
        this.town_grumpy_activated = false;
        this.town_grumpy = 0.0f;
        this.total_meters_pegasus_mission = 0.0f;
        this.total_pegasus_levels_mission = 0.0f;
        this.total_pegasus_crashes_mission = 0.0f;
        this.total_pegasus_vinyls_mission = 0.0f;
        this.total_meters_pegasus_one_level_mission = 0.0f;
        // The helmet choice is set explicitly here rather than left at the enum's zero value.
        this.complete_a_level_with_the_Y_helmet = HelmetTypes.Standard; //STANDARD
        this.total_wimpies_for_mission_with_weapon = 0;
        this.beat_a_Grunt_without_a_single_fail = false;
        this.burst_X_magic_doors = 0.0f;
    }

	/// <summary>
	/// Saves the game.
	/// </summary>
	/// <param name="info">Info.</param>
	public void SaveGame(ref System.Runtime.Serialization.SerializationInfo info)
	{
        // Keys must match the strings in LoadGame exactly, because lookup is by name and the order
        // of AddValue calls does not matter. AddValue throws a SerializationException if the same
        // name is added twice to one info, so each key may appear only once here.
        info.AddValue("actual_pack_id", this.actual_pack_id, typeof(int));
        info.AddValue("total_wimpies_for_mission", this.total_wimpies_for_mission, typeof(int));
		info.AddValue("total_helmet_for_mission", this.total_helmet_for_mission, typeof(int));
		info.AddValue("total_cart_jumps_for_mission", this.total_cart_jumps_for_mission, typeof(int));
		info.AddValue("total_jumps_for_mission", this.total_jumps_for_mission, typeof(int));
		info.AddValue("total_wall_jumps_for_mission", this.total_wall_jumps_for_mission, typeof(int));
		info.AddValue("total_breaks_for_mission", this.total_breaks_for_mission, typeof(int));
		info.AddValue("total_vinyls_for_mission", this.total_vinyls_for_mission, typeof(int));
        info.AddValue("total_get_naked_for_mission", this.total_get_naked_for_mission, typeof(int));
        info.AddValue("hitted_then_defeat_grunt_mission", this.hitted_then_defeat_grunt_mission, typeof(int));
        info.AddValue("total_breaks_in_level_for_mission", this.total_breaks_in_level_for_mission, typeof(int));
        info.AddValue("total_jumps_in_level_for_mission", this.total_jumps_in_level_for_mission, typeof(int));
        info.AddValue("total_levels_armored_for_mission", this.total_levels_armored_for_mission, typeof(int));
        info.AddValue("total_levels_naked_for_mission", this.total_levels_naked_for_mission, typeof(int));
        info.AddValue("total_enemies_reign_level_for_mission", this.total_enemies_reign_level_for_mission, typeof(int));
        info.AddValue("total_breaks_reign_level_for_mission", this.total_breaks_reign_level_for_mission, typeof(int));
        info.AddValue("total_wimpies_for_mission_with_weapon", this.total_wimpies_for_mission_with_weapon, typeof(int));
                
        // Float fields, including the distance and count-like ones such as the pegasus levels, are
        // stored as float and read back with a (float) cast.
        info.AddValue("time_of_grunt_mission", this.time_of_grunt_mission, typeof(float));
        info.AddValue("total_meters_run_mission", this.total_meters_run_mission, typeof(float));
        info.AddValue("total_meters_slide_mission", this.total_meters_slide_mission, typeof(float));
        info.AddValue("time_of_titan_mission", this.time_of_titan_mission, typeof(float));
        info.AddValue("town_kind", this.town_kind, typeof(float));
        info.AddValue("town_esceptic", this.town_esceptic, typeof(float));
        info.AddValue("town_grumpy", this.town_grumpy, typeof(float));
        info.AddValue("total_meters_pegasus_mission", this.total_meters_pegasus_mission, typeof(float));
        info.AddValue("total_pegasus_levels_mission", this.total_pegasus_levels_mission, typeof(float));
        info.AddValue("total_pegasus_crashes_mission", this.total_pegasus_crashes_mission, typeof(float));
        info.AddValue("total_pegasus_vinyls_mission", this.total_pegasus_vinyls_mission, typeof(float));
        info.AddValue("total_meters_pegasus_one_level_mission", this.total_meters_pegasus_one_level_mission, typeof(float));
        info.AddValue("burst_X_magic_doors", this.burst_X_magic_doors, typeof(float));

        // Enums are stored as their underlying int. For example, HelmetTypes.Standard is saved as
        // its numeric value. If enum members are reordered or renumbered, saves made earlier will
        // load as different members.
        info.AddValue("complete_a_level_with_the_Y_helmet", ((int)this.complete_a_level_with_the_Y_helmet), typeof(int));
        info.AddValue("beat_X_minions_with_your_Y_sword", ((int)this.beat_X_minions_with_your_Y_sword), typeof(int));
        
        // Bools become ints: true is written as 1 and false as 0. LoadGame treats only 1 as true.
        info.AddValue("continue_for_mission", this.continue_for_mission == true ? 1 : 0, typeof(int));
        info.AddValue("death_by_grunt_mission", this.death_by_grunt_mission == true ? 1 : 0, typeof(int));
        info.AddValue("time_of_grunt_time_activated", this.time_of_grunt_time_activated == true ? 1 : 0, typeof(int));
        info.AddValue("finish_naked_reign_level_mission", this.finish_naked_reign_level_mission == true ? 1 : 0, typeof(int));
        info.AddValue("total_vinyls_reign_level_for_mission", this.total_vinyls_reign_level_for_mission == true ? 1 : 0, typeof(int));
        info.AddValue("funk_titan_without_fial_for_mission", this.funk_titan_without_fial_for_mission == true ? 1 : 0, typeof(int));
        info.AddValue("funk_titan_using_hard_for_mission", this.funk_titan_using_hard_for_mission == true ? 1 : 0, typeof(int));
        info.AddValue("time_of_titan_time_activated", this.time_of_titan_time_activated == true ? 1 : 0, typeof(int));
        info.AddValue("town_kind_activated", this.town_kind_activated == true ? 1 : 0, typeof(int));
        info.AddValue("town_esceptic_activated", this.town_esceptic_activated == true ? 1 : 0, typeof(int));
        info.AddValue("town_grumpy_activated", this.town_grumpy_activated == true ? 1 : 0, typeof(int));
        info.AddValue("beat_a_Grunt_without_a_single_fail", this.beat_a_Grunt_without_a_single_fail == true ? 1 : 0, typeof(int));
        // These two counters are written on every save. LoadGame reads them back only when
        // SaveVersion is 1 or more.
        info.AddValue("total_pegasus_for_mission", this.total_pegasus_for_mission, typeof(int));
        info.AddValue("total_swinger_for_mission", this.total_swinger_for_mission, typeof(int));

    }

    /// <summary>
    /// Loads the game.
    /// </summary>
    /// <param name="info">Info.</param>
    public void LoadGame(ref System.Runtime.Serialization.SerializationInfo info)
    {
        // GetValue throws a SerializationException when a key is absent, so every key read before
        // the SaveVersion block must exist in info. If one is missing, the fields assigned before
        // it already hold loaded values and the rest keep their previous values.
        this.actual_pack_id = (int)info.GetValue("actual_pack_id", typeof(int));
        this.total_wimpies_for_mission = (int)info.GetValue("total_wimpies_for_mission", typeof(int));
        this.total_helmet_for_mission = (int)info.GetValue("total_helmet_for_mission", typeof(int));
        this.total_cart_jumps_for_mission = (int)info.GetValue("total_cart_jumps_for_mission", typeof(int));
        this.total_jumps_for_mission = (int)info.GetValue("total_jumps_for_mission", typeof(int));
        this.total_wall_jumps_for_mission = (int)info.GetValue("total_wall_jumps_for_mission", typeof(int));
        this.total_breaks_for_mission = (int)info.GetValue("total_breaks_for_mission", typeof(int));
        this.total_vinyls_for_mission = (int)info.GetValue("total_vinyls_for_mission", typeof(int));
        this.total_get_naked_for_mission = (int)info.GetValue("total_get_naked_for_mission", typeof(int));
        this.hitted_then_defeat_grunt_mission = (int)info.GetValue("hitted_then_defeat_grunt_mission", typeof(int));
        this.total_breaks_in_level_for_mission = (int)info.GetValue("total_breaks_in_level_for_mission", typeof(int));
        this.total_jumps_in_level_for_mission = (int)info.GetValue("total_jumps_in_level_for_mission", typeof(int));
        this.total_levels_armored_for_mission = (int)info.GetValue("total_levels_armored_for_mission", typeof(int));
        this.total_levels_naked_for_mission = (int)info.GetValue("total_levels_naked_for_mission", typeof(int));
        this.total_enemies_reign_level_for_mission = (int)info.GetValue("total_enemies_reign_level_for_mission", typeof(int));
        this.total_breaks_reign_level_for_mission = (int)info.GetValue("total_breaks_reign_level_for_mission", typeof(int));
        this.total_wimpies_for_mission_with_weapon = (int)info.GetValue("total_wimpies_for_mission_with_weapon", typeof(int));

        // Each float key is cast back to float; a key stored with another type would fail here.
        this.time_of_grunt_mission = (float)info.GetValue("time_of_grunt_mission", typeof(float));
        this.total_meters_run_mission = (float)info.GetValue("total_meters_run_mission", typeof(float));
        this.total_meters_slide_mission = (float)info.GetValue("total_meters_slide_mission", typeof(float));
        this.time_of_titan_mission = (float)info.GetValue("time_of_titan_mission", typeof(float));
        this.town_kind = (float)info.GetValue("town_kind", typeof(float));
        this.town_esceptic = (float)info.GetValue("town_esceptic", typeof(float));
        this.town_grumpy = (float)info.GetValue("town_grumpy", typeof(float));
        this.total_meters_pegasus_mission = (float)info.GetValue("total_meters_pegasus_mission", typeof(float));
        this.total_pegasus_levels_mission = (float)info.GetValue("total_pegasus_levels_mission", typeof(float));
        this.total_pegasus_crashes_mission = (float)info.GetValue("total_pegasus_crashes_mission", typeof(float));
        this.total_pegasus_vinyls_mission = (float)info.GetValue("total_pegasus_vinyls_mission", typeof(float));
        this.total_meters_pegasus_one_level_mission = (float)info.GetValue("total_meters_pegasus_one_level_mission", typeof(float));
        this.burst_X_magic_doors = (float)info.GetValue("burst_X_magic_doors", typeof(float));

        // The int is cast straight to the enum with no range check. A stored number that matches
        // no HelmetTypes member still becomes that numeric enum value.
        this.complete_a_level_with_the_Y_helmet = (HelmetTypes)((int)info.GetValue("complete_a_level_with_the_Y_helmet", typeof(int)));
        this.beat_X_minions_with_your_Y_sword = (WeaponTypes)((int)info.GetValue("beat_X_minions_with_your_Y_sword", typeof(int)));

        // Only exactly 1 gives true. A stored 0, 2 or -1 all load as false, so 1/0 must stay the
        // encoding used in SaveGame.
        this.continue_for_mission = (int)info.GetValue("continue_for_mission", typeof(int)) == 1 ? true : false;
        this.death_by_grunt_mission = (int)info.GetValue("death_by_grunt_mission", typeof(int)) == 1 ? true : false;
        this.time_of_grunt_time_activated = (int)info.GetValue("time_of_grunt_time_activated", typeof(int)) == 1 ? true : false;
        this.finish_naked_reign_level_mission = (int)info.GetValue("finish_naked_reign_level_mission", typeof(int)) == 1 ? true : false;
        this.total_vinyls_reign_level_for_mission = (int)info.GetValue("total_vinyls_reign_level_for_mission", typeof(int)) == 1 ? true : false;
        this.funk_titan_without_fial_for_mission = (int)info.GetValue("funk_titan_without_fial_for_mission", typeof(int)) == 1 ? true : false;
        this.funk_titan_using_hard_for_mission = (int)info.GetValue("funk_titan_using_hard_for_mission", typeof(int)) == 1 ? true : false;
        this.time_of_titan_time_activated = (int)info.GetValue("time_of_titan_time_activated", typeof(int)) == 1 ? true : false;
        this.town_kind_activated = (int)info.GetValue("town_kind_activated", typeof(int)) == 1 ? true : false;
        this.town_esceptic_activated = (int)info.GetValue("town_esceptic_activated", typeof(int)) == 1 ? true : false;
        this.town_grumpy_activated = (int)info.GetValue("town_grumpy_activated", typeof(int)) == 1 ? true : false;
        this.beat_a_Grunt_without_a_single_fail = (int)info.GetValue("beat_a_Grunt_without_a_single_fail", typeof(int)) == 1 ? true : false;
        // Zero is the fallback that selects the older layout when no usable SaveVersion entry is
        // found.
        int save_game_version = 0;
        try
        {
            // SaveGame in this class does not add a SaveVersion key. Unless info already carries
            // one, GetValue throws and the catch below leaves the version at 0.
            save_game_version = (int)info.GetValue("SaveVersion", typeof(int));
        }
        catch(System.Exception e)
        {
            // The exception is logged and swallowed so the load continues. For example, an info
            // without SaveVersion goes on to the else branch instead of aborting the whole load.
            Debug.Log("Save version no guardado: " + e.Message);
        }
        // With version 1 or higher, both counters are read and must be present. With version 0,
        // for example when SaveVersion is absent, both are reset to 0 even if SaveGame wrote their
        // keys.
        if(save_game_version >= 1)
        {
            this.total_pegasus_for_mission = (int)info.GetValue("total_pegasus_for_mission", typeof(int));
            this.total_swinger_for_mission = (int)info.GetValue("total_swinger_for_mission", typeof(int));
        }
        else
        {
            // The explicit reset keeps values from an earlier in-memory session from surviving a
            // load of an older save.
            this.total_pegasus_for_mission = 0;
            this.total_swinger_for_mission = 0;
        }
    }
}
