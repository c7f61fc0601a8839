/*
 * Tracks game achievements in two parallel ways: a static array of local Achievement counters
 * indexed by AchievementTypes, and Steam stats and achievements computed from GameManager's level
 * scores, hero level and shop items and from MissionsManager progress. Event entry points such as
 * ItemBought and RidePegasus bump local counters through AddInAchievement, which reruns
 * UpdateAchievementsState over the whole array. That pass recomputes per-world figures from
 * GameLevelProgression, pushes stats to SteamManager and flips local flags through
 * SetAchievementState, which saves the game on each change. Most X-prefixed methods rebuild their
 * figures from GameManager state on every call and report only to Steam, without touching the
 * local array.
 */
using UnityEngine;
using System;

public class AchievementManager
{
    // The reference to the instance of AchievementManager
	private static AchievementManager _instance;
    /// <summary>
    /// One slot per achievement, addressed by casting an AchievementTypes value to int. It is
    /// shared by every static method here, and each indexing method throws if it is null or too
    /// short for that value.
    /// </summary>
    private static Achievement[] AchievementsList;
	/// <summary>
	/// Sets the array length only when InitializeList() allocates it. Changing this value later
	/// does not resize an array that already exists.
	/// </summary>
	public static int TotalAchievements = 21;
    static private Guid sessionID = Guid.Empty;

    /// <summary>
    /// Instances carry no state; all data lives in static fields.
    /// </summary>
    public AchievementManager()
    {
    }

    /// <summary>
    /// Runs before the first use of any static member, so AchievementsList already exists when
    /// callers such as AddInAchievement index into it.
    /// </summary>
    static AchievementManager()
    {
        _instance = new AchievementManager();
        InitializeList();
    }



    /// <summary>
	/// Get the instance of AchievementManager
	/// </summary>
	public static AchievementManager Instance
	{
		// Returns the single object created by the static constructor, which is never null.
		get
		{
			return _instance;		
		}
	}

    /// <summary>
    /// Allocates only when no array exists yet, so a repeated call keeps the counters already
    /// stored.
    /// </summary>
    public static void InitializeList()
    {
        if (AchievementsList == null)
            AchievementsList = new Achievement[TotalAchievements];
    }

    /// <summary>
    /// Replaces the array wholesale and stores the caller's reference, so later changes made
    /// through either side are shared. Passing null makes every later indexing method throw.
    /// </summary>
    public static void InitializeList(Achievement[] list)
    {
        AchievementsList = list;
    }


    #region Steam Achievements
    // Funcion para obtener la candidad de medallas por mundo:
    public static int GetWorldMedals(int WorldID)
    {
        // Each level 1 to 16 can add up to three medals (Intact, AllVinyls, PegasusFound), so the
        // result ranges from 0 to 48. For example, a level that is intact with all vinyls but no
        // Pegasus found adds 2.
        int numMedals = 0;
        LevelScore levelData;

        // Se toman en cuenta desde el apartado 1 (1, 2, 3) porque el ID 0 corresponde a los tutoriales
        for (int indexLevel = 1; indexLevel <= 16; indexLevel++)
        {
            // Worlds and levels are 1-based here, unlike the 0-based GameLevelProgression indices
            // used in UpdateAchievementsState.
            levelData = GameManager.Instance.GetLevelScore(WorldID, indexLevel);

            if (levelData.Intact)
                numMedals++;

            if (levelData.AllVinyls)
                numMedals++;

            if (levelData.PegasusFound)
                numMedals++;
        }

        return numMedals;
    }

    // Funcion para obtener la candidad de niveles completados por mundo:
    public static int GetLevelsCompleted(int WorldID)
    {
        // Counts levels 1 to 16 whose Completed flag is set, giving a value from 0 to 16.
        int numLevelsCompleted = 0;
        LevelScore levelData;

        // Se toman en cuenta desde el apartado 1 (1, 2, 3) porque el ID 0 corresponde a los tutoriales
        for (int indexLevel = 1; indexLevel <= 16; indexLevel++)
        {
            levelData = GameManager.Instance.GetLevelScore(WorldID, indexLevel);
            if (levelData.Completed)
                numLevelsCompleted++;
        }

        return numLevelsCompleted;
    }

    /// <summary>
    /// Recomputes every per-world medal and level count from the saved scores and pushes them to
    /// Steam, so repeated calls are idempotent for stats. The progress figure divides (medals + 3
    /// per completed level) by 270. For example, 6 medals and 4 completed levels give (6 + 12) /
    /// 270 * 100, which is about 6.67.
    /// </summary>
    public static void XLevelCompleted()
    {
        // Variables de la cantidad de medallas por Reino:
        int medalsWorld1 = GetWorldMedals(1);
        int medalsWorld2 = GetWorldMedals(2);
        int medalsWorld3 = GetWorldMedals(3);

        // Calculamos los total del juego (3 Reinos):
        int totalGameMedals = medalsWorld1 + medalsWorld2 + medalsWorld3;

        // Variables de la cantidad de niveles completados por Reino:
        int levelsCompletedWorld1 = GetLevelsCompleted(1);
        int levelsCompletedWorld2 = GetLevelsCompleted(2);
        int levelsCompletedWorld3 = GetLevelsCompleted(3);

        // Calculamos los nivelesthe que el usuario ha completado en cada Reino:
        int totalCompletedGameLevels = levelsCompletedWorld1 + levelsCompletedWorld2 + levelsCompletedWorld3;

        // To get the current % progresion we need to multiply the levels completed for the total medals a level has:
        // Example if you completed Level 1 (+10 levels remaining "OPEN"), you get +3% (number of completed levels * 3)
        float progressPercent = ((totalGameMedals + (totalCompletedGameLevels * 3)) / 270.0f) * 100;

        // Grunt counter for each grunt
        int gruntsPerfect = 0;

        // First, let's check Grunt fight
        LevelScore lvlScore = GameManager.Instance.GetLevelScore(1, 14);
        // Level 14 of each world is the grunt fight; a fight counts only when all three medals
        // were earned there.
        if ((lvlScore.Intact == true) && (lvlScore.AllVinyls == true) && (lvlScore.PegasusFound == true))
            gruntsPerfect++;

        lvlScore = GameManager.Instance.GetLevelScore(2, 14);
        if ((lvlScore.Intact == true) && (lvlScore.AllVinyls == true) && (lvlScore.PegasusFound == true))
            gruntsPerfect++;

        lvlScore = GameManager.Instance.GetLevelScore(3, 14);
        if ((lvlScore.Intact == true) && (lvlScore.AllVinyls == true) && (lvlScore.PegasusFound == true))
            gruntsPerfect++;

        // Titan counter for each titan
        int titansPerfect = 0;

        // After Grunt, perform the same check for Titan
        lvlScore = GameManager.Instance.GetLevelScore(1, 15);
        // Level 15 of each world is the titan fight, checked with the same three-medal rule.
        if ((lvlScore.Intact == true) && (lvlScore.AllVinyls == true) && (lvlScore.PegasusFound == true))
            titansPerfect++;

        lvlScore = GameManager.Instance.GetLevelScore(2, 15);
        if ((lvlScore.Intact == true) && (lvlScore.AllVinyls == true) && (lvlScore.PegasusFound == true))
            titansPerfect++;

        lvlScore = GameManager.Instance.GetLevelScore(3, 15);
        if ((lvlScore.Intact == true) && (lvlScore.AllVinyls == true) && (lvlScore.PegasusFound == true))
            titansPerfect++;

        // Sets Achievements and Stats in Steam:
        // 1. Titans Fights:
        SteamManager.Instance.SetStat("perfect_titans", titansPerfect);
        // The stat is written on every call, but the achievement is requested only once all three
        // titan fights are perfect.
        if (titansPerfect >= 3)
            SteamManager.Instance.SetAchievement("FUNK_TRAVOLTA");

        // 2. Grunts Fights:
        SteamManager.Instance.SetStat("perfect_grunts", gruntsPerfect);
        if (gruntsPerfect >= 3)
            SteamManager.Instance.SetAchievement("GRUNT_HUNTER");

        // 3. Medals per world:
        SteamManager.Instance.SetStat("medals_world_1", medalsWorld1);
        // The progress popup needs the count to be a multiple of 5 and the player to be in that
        // world. For example, 20 medals while actual_reign is 1 shows 20/45. A count of 0 also
        // passes the % 5 test.
        if (medalsWorld1 >= 45)
        {
            SteamManager.Instance.SetAchievement("FUNK_OVER_POP");
        }
        else if (medalsWorld1 % 5 == 0 && GameManager.Instance.actual_reign == 1)
        {
            SteamManager.Instance.ShowAchievementProgress("FUNK_OVER_POP", medalsWorld1, 45);
        }

        SteamManager.Instance.SetStat("medals_world_2", medalsWorld2);
        if (medalsWorld2 >= 45)
        {
            SteamManager.Instance.SetAchievement("FUNK_OVER_RAP");
        }
        else if (medalsWorld2 % 5 == 0 && GameManager.Instance.actual_reign == 2)
        {
            SteamManager.Instance.ShowAchievementProgress("FUNK_OVER_RAP", medalsWorld2, 45);
        }

        SteamManager.Instance.SetStat("medals_world_3", medalsWorld3);
        if (medalsWorld3 >= 45)
        {
            SteamManager.Instance.SetAchievement("FUNK_OVER_ROCK");
        }
        else if (medalsWorld3 % 5 == 0 && GameManager.Instance.actual_reign == 3)
        {
            SteamManager.Instance.ShowAchievementProgress("FUNK_OVER_ROCK", medalsWorld3, 45);
        }

        // 4. Completed levels per world:
        SteamManager.Instance.SetStat("levels_world_1", levelsCompletedWorld1);
        // The popup fires at exactly 0 or 10 completed levels, and only while the player is in
        // that world. From 15 levels on, the achievement is set instead.
        if (levelsCompletedWorld1 >= 15)
        {
            SteamManager.Instance.SetAchievement("NO_MORE_POP");
        }
        else if (levelsCompletedWorld1 % 10 == 0 && GameManager.Instance.actual_reign == 1)
        {
            SteamManager.Instance.ShowAchievementProgress("NO_MORE_POP", levelsCompletedWorld1, 15);
        }

        SteamManager.Instance.SetStat("levels_world_2", levelsCompletedWorld2);
        if (levelsCompletedWorld2 >= 15)
        {
            SteamManager.Instance.SetAchievement("NO_MORE_RAP");
        }
        else if (levelsCompletedWorld2 % 10 == 0 && GameManager.Instance.actual_reign == 2)
        {
            SteamManager.Instance.ShowAchievementProgress("NO_MORE_RAP", levelsCompletedWorld2, 15);
        }

        SteamManager.Instance.SetStat("levels_world_3", levelsCompletedWorld3);
        if (levelsCompletedWorld3 >= 15)
        {
            SteamManager.Instance.SetAchievement("NO_MORE_ROCK");
        }
        else if (levelsCompletedWorld3 % 10 == 0 && GameManager.Instance.actual_reign == 3)
        {
            SteamManager.Instance.ShowAchievementProgress("NO_MORE_ROCK", levelsCompletedWorld3, 15);
        }
    }

    // Function to count buyed items
    public static void XBuyItem()
    {
        // Counts owned shop items from GameManager's status arrays and reports the total to Steam.
        int itemsBought = 0;
        // Both loops start at index 1, so slot 0 of HelmetStatus and of WeaponStatus is never
        // counted.
        for (int headIndex = 1; headIndex < GameManager.Instance.HelmetStatus.Length; headIndex++)
        {
            if (GameManager.Instance.HelmetStatus[headIndex] == true)
                itemsBought++;
        }

        for (int weaponIndex = 1; weaponIndex < GameManager.Instance.WeaponStatus.Length; weaponIndex++)
        {
            if (GameManager.Instance.WeaponStatus[weaponIndex] == true)
                itemsBought++;
        }

        SteamManager.Instance.SetStat("items_bought", itemsBought);

        // The three thresholds are checked independently, so a total of 25 or more requests all
        // three achievements on the same call.
        if (itemsBought >= 5)
            SteamManager.Instance.SetAchievement("CASUAL_BUYER");

        if (itemsBought >= 10)
            SteamManager.Instance.SetAchievement("WORKING_ON_THE_GIFT_LIST");

        // Below 25, progress is shown only at exactly 15 or 20 items; any other count below 25
        // shows nothing.
        if (itemsBought >= 25)
            SteamManager.Instance.SetAchievement("THE_COLLECTOR");
        else if(itemsBought == 15 || (itemsBought == 20 && itemsBought < 25))
            SteamManager.Instance.ShowAchievementProgress("THE_COLLECTOR", itemsBought, 25);
    }

    /// <summary>
    /// Unlocks GRUNT_DOWN on every call and, while the player is on level 14, shows how many of the
    /// three grunt fights have all three medals.
    /// </summary>
    public static void XGruntDefeated()
    {
        // Grunt counter for each grunt
        int gruntsPerfect = 0;

        // First, let's check Grunt fight
        LevelScore lvlScore = GameManager.Instance.GetLevelScore(1, 14);
        if ((lvlScore.Intact == true) && (lvlScore.AllVinyls == true) && (lvlScore.PegasusFound == true))
            gruntsPerfect++;

        lvlScore = GameManager.Instance.GetLevelScore(2, 14);
        if ((lvlScore.Intact == true) && (lvlScore.AllVinyls == true) && (lvlScore.PegasusFound == true))
            gruntsPerfect++;

        lvlScore = GameManager.Instance.GetLevelScore(3, 14);
        if ((lvlScore.Intact == true) && (lvlScore.AllVinyls == true) && (lvlScore.PegasusFound == true))
            gruntsPerfect++;

        // Progress is suppressed once all three are perfect, because XLevelCompleted sets
        // GRUNT_HUNTER at that point.
        if (gruntsPerfect < 3 && GameManager.Instance.actual_level == 14)
            SteamManager.Instance.ShowAchievementProgress("GRUNT_HUNTER", gruntsPerfect, 3);

        SteamManager.Instance.SetAchievement("GRUNT_DOWN");
    }

    /// <summary>
    /// Mirrors XGruntDefeated for the titan fight on level 15, reporting FUNK_TRAVOLTA progress and
    /// always unlocking FOOTLOOSE.
    /// </summary>
    public static void XTitanDefeated()
    {
        // Titan counter for each titan
        int titansPerfect = 0;

        LevelScore lvlScore;

        // After Grunt, perform the same check for Titan
        lvlScore = GameManager.Instance.GetLevelScore(1, 15);
        lvlScore = GameManager.Instance.GetLevelScore(1, 15);
        if ((lvlScore.Intact == true) && (lvlScore.AllVinyls == true) && (lvlScore.PegasusFound == true))
            titansPerfect++;

        lvlScore = GameManager.Instance.GetLevelScore(2, 15);
        if ((lvlScore.Intact == true) && (lvlScore.AllVinyls == true) && (lvlScore.PegasusFound == true))
            titansPerfect++;

        lvlScore = GameManager.Instance.GetLevelScore(3, 15);
        if ((lvlScore.Intact == true) && (lvlScore.AllVinyls == true) && (lvlScore.PegasusFound == true))
            titansPerfect++;

        if (titansPerfect < 3 && GameManager.Instance.actual_level == 15)
            SteamManager.Instance.ShowAchievementProgress("FUNK_TRAVOLTA", titansPerfect, 3);

        SteamManager.Instance.SetAchievement("FOOTLOOSE");
    }

    /// <summary>
    /// Derives the mission total without a stored counter: three finished missions per hero level
    /// above 1, plus the finished missions in the current pack. For example, hero level 3 with 2
    /// finished pack missions gives (3 - 1) * 3 + 2 = 8.
    /// </summary>
    public static void XFinishMision()
    {
        // Variables de la cantidad de misiones completados:
        int heroLevel = GameManager.Instance.HeroLevel;

        // En base al nivel del Hero, podemos obtener cuantas misiones se han completado, porque obtiene 3 por cada nivel superior:
        int missionsCompleted = (heroLevel - 1) * 3;

        // Calculamos el progreso de comlpetado de la misión actual:
        for (int indexMission = 0; indexMission < MissionPack.PACK_SIZE; indexMission++)
        {
            // A mission counts as finished when its progress_mission value is 1 or more.
            if (MissionsManager.Instance.missionsData.missionPack.Missions[indexMission].progress_mission >= 1)
                missionsCompleted++;
        }

        // Sets Achievements and Stats in Steam:
        SteamManager.Instance.SetStat("zeus_missions", missionsCompleted);

        // These tests use equality, so each achievement is requested only when the total lands
        // exactly on 5, 10, 20 or 30.
        if (missionsCompleted == 5)
            SteamManager.Instance.SetAchievement("STARTING_A_LEGEND");

        if (missionsCompleted == 10)
            SteamManager.Instance.SetAchievement("TRUSTWORTHY");

        if (missionsCompleted == 20)
            SteamManager.Instance.SetAchievement("RISK_LOVER");

        // Only one branch of this chain runs, so progress appears at exactly 25 or 15; at 30 the
        // achievement is set instead.
        if (missionsCompleted == 30)
            SteamManager.Instance.SetAchievement("FUNK_JAMES_FUNK");
        else if (missionsCompleted == 25)
            SteamManager.Instance.ShowAchievementProgress("FUNK_JAMES_FUNK", missionsCompleted, 30);
        else if (missionsCompleted == 15)
            SteamManager.Instance.ShowAchievementProgress("RISK_LOVER", missionsCompleted, 20);
    }

    /// <summary>
    /// Reports the hero level as a stat and as DEMIGOD progress. The achievement is set only when
    /// the level equals MAXHEROLEVEL, and a level above it triggers neither call.
    /// </summary>
    public static void XHeroLevelAquired()
    {
        // Sets Achievements and Stats in Steam:
        SteamManager.Instance.SetStat("hero_level", GameManager.Instance.HeroLevel);
        if (GameManager.Instance.HeroLevel < GameManager.MAXHEROLEVEL)
            SteamManager.Instance.ShowAchievementProgress("DEMIGOD", GameManager.Instance.HeroLevel, GameManager.MAXHEROLEVEL);
        else if(GameManager.Instance.HeroLevel == GameManager.MAXHEROLEVEL)
            SteamManager.Instance.SetAchievement("DEMIGOD");
    }

    /// <summary>
    /// Has an empty body, so the call at the end of RidePegasus has no effect.
    /// </summary>
    public static void XRidePegasus()
    {
    }

    /// <summary>
    /// Passes the distance straight to SteamManager as the leaderboard score, with no check on the
    /// value.
    /// </summary>
    public static void XRecordPegasus(int meters)
    {
        // Sets Achievements and Stats in Steam:
        SteamManager.Instance.SetLeaderboardScore(meters);
    }
    #endregion






    /// <summary>
    /// Has an empty body.
    /// </summary>
    public static void NotifyCurrentReignLevel()
    {}

	/// <summary>
	/// Each of the three AddInAchievement calls reruns the full UpdateAchievementsState pass, so
	/// one purchase runs that pass three times before XBuyItem reports to Steam.
	/// </summary>
	public static void ItemBought()
	{
		AddInAchievement(AchievementTypes.BUY_5_ITEMS,1);
		AddInAchievement(AchievementTypes.BUY_10_ITEMS,1);
		AddInAchievement(AchievementTypes.BUY_25_ITEMS,1);


        // Runs after the local counters change, but XBuyItem recounts owned items from GameManager
        // rather than reading those counters.
        AchievementManager.XBuyItem();
	}

	/// <summary>
	/// Increments all three Pegasus counters together, so they hold the same ride count unless they
	/// were set apart elsewhere.
	/// </summary>
	public static void RidePegasus()
	{
		AddInAchievement(AchievementTypes.USE_PEGASUS_15_TIMES,1);
        AddInAchievement(AchievementTypes.USE_PEGASUS_30_TIMES,1);
        AddInAchievement(AchievementTypes.USE_PEGASUS_50_TIMES,1);

        // The checks run after the increments, so each milestone fires once, on the ride that
        // brings a counter to exactly 10, 20, 35 or 45.
        if (AchievementsList[(int)AchievementTypes.USE_PEGASUS_15_TIMES].iCounter == 10)
            SteamManager.Instance.ShowAchievementProgress("FLY_ME_TO_THE_MOON_BABY", 10, 15);
        if (AchievementsList[(int)AchievementTypes.USE_PEGASUS_30_TIMES].iCounter == 20)
            SteamManager.Instance.ShowAchievementProgress("FLY_ME_TO_THE_MOON_BABY", 20, 30);
        if (AchievementsList[(int)AchievementTypes.USE_PEGASUS_50_TIMES].iCounter == 35)
            SteamManager.Instance.ShowAchievementProgress("FLY_ME_TO_THE_MOON_BABY", 35, 50);
        if (AchievementsList[(int)AchievementTypes.USE_PEGASUS_50_TIMES].iCounter == 45)
            SteamManager.Instance.ShowAchievementProgress("FLY_ME_TO_THE_MOON_BABY", 45, 50);

        AchievementManager.XRidePegasus();
    }

    /// <summary>
    /// Adds to the slot for the given type and then re-evaluates every achievement, not just the
    /// one changed. A negative amount lowers the counter, but a flag already set stays set.
    /// </summary>
    public static void AddInAchievement(AchievementTypes currentAchievement, int ammount)
    {
        AchievementsList[((int)currentAchievement)].iCounter += ammount;
        UpdateAchievementsState();
    }

	/// <summary>
	/// Stores a new completion flag for the given type and saves the game only when the flag
	/// actually changes.
	/// </summary>
	public static void SetAchievementState(AchievementTypes currentAchievement, bool newState)
    {
		// Skipping unchanged states keeps the repeated UpdateAchievementsState passes from saving
		// the game on every call.
		if (newState != AchievementsList[((int)currentAchievement)].Completed)
		{
			AchievementsList[((int)currentAchievement)].Completed = newState;
			// The per-achievement key uses the numeric enum value, for example
			// "ACHIEVEMENT_KEY_3", rather than the named keys returned by
			// GetAchivementDescriptionKey.
			string message = string.Format(Localization.Get("ACHIEVEMENT_UNLOCKED"), Localization.Get("ACHIEVEMENT_KEY_" + ((int)currentAchievement).ToString()));

			GameManager.Instance.SaveGame ();
            
		}
    }

    /// <summary>
    /// Walks every slot and treats the index as an AchievementTypes value, so slot order must match
    /// the enum's numeric order. Each case pushes the matching Steam stat and sets the local flag
    /// when its condition holds. Flags are only ever set to true here.
    /// </summary>
    public static void UpdateAchievementsState()
    {
        for (int i = 0; i < AchievementsList.Length; i++)
        {
            Achievement achievement = AchievementsList[i];
            int medalCount = 0;
            int levelCount = 0;
            

            // An index with no matching case is skipped without any Steam call.
            switch ((AchievementTypes)i)
            {
                case AchievementTypes.FINISH_REIGN1:
                    levelCount = 0;
                    // This stat is overwritten a few lines below by the level count, so Steam
                    // keeps the count from GameLevelProgression.
                    SteamManager.Instance.SetStat("levels_world_1",  achievement.iCounter);
                    
                    for (int j = 0; j < 15; j++)
                    {
                        if (GameManager.Instance.GameLevelProgression[0, j].Completed)
                            levelCount++;
                    }

                    SteamManager.Instance.SetStat("levels_world_1",  levelCount);
                    
                    // The reign counts as finished when its 15th level (index 14) is completed,
                    // whatever the count of earlier levels.
                    if (GameManager.Instance.GameLevelProgression[0, 14].Completed)
                        SetAchievementState(AchievementTypes.FINISH_REIGN1, true);
                    break;

                case AchievementTypes.FINISH_REIGN2:
                    levelCount = 0;
                    
                    for (int j = 0; j < 15; j++)
                    {
                        if (GameManager.Instance.GameLevelProgression[1, j].Completed)
                            levelCount++;
                    }

                    SteamManager.Instance.SetStat("levels_world_2",  levelCount);

                    if (GameManager.Instance.GameLevelProgression[1, 14].Completed)
                        SetAchievementState(AchievementTypes.FINISH_REIGN2, true);
                    break;

                case AchievementTypes.FINISH_REIGN3:
                    levelCount = 0;
                    
                    for (int j = 0; j < 15; j++)
                    {
                        if (GameManager.Instance.GameLevelProgression[2, j].Completed)
                            levelCount++;
                    }

                    SteamManager.Instance.SetStat("levels_world_3",  levelCount);
                    if (GameManager.Instance.GameLevelProgression[2, 14].Completed)
                        SetAchievementState(AchievementTypes.FINISH_REIGN3, true);
                    break;
                

                // With 15 levels and three medals each, the medal stat ranges from 0 to 45.
                // levelCount counts only levels that have all three medals.
                case AchievementTypes.FINISH_REIGN1_PERFECT:
                    levelCount= 0;
                    medalCount = 0;
                    for (int j = 0; j < 15; j++)
                    {
                        if (GameManager.Instance.GameLevelProgression[0,j].AllVinyls)
                            medalCount++;
                        if (GameManager.Instance.GameLevelProgression[0,j].Intact)
                            medalCount++;
                        if (GameManager.Instance.GameLevelProgression[0,j].PegasusFound)
                            medalCount++;
                        if (GameManager.Instance.GameLevelProgression[0, j].AllVinyls && GameManager.Instance.GameLevelProgression[0,j].Intact && GameManager.Instance.GameLevelProgression[0,j].PegasusFound)
                            levelCount++;

                    }


                    SteamManager.Instance.SetStat("medals_world_1",  medalCount);

                    // Requires every one of the 15 levels to be perfect; the medal total alone
                    // does not decide the achievement.
                    if (levelCount >= 15)
                        SetAchievementState(AchievementTypes.FINISH_REIGN1_PERFECT, true);
                    break;


                case AchievementTypes.FINISH_REIGN2_PERFECT:
                    levelCount= 0;
                    medalCount = 0;
                    for (int j = 0; j < 15; j++)
                    {
                        if (GameManager.Instance.GameLevelProgression[1,j].AllVinyls)
                            medalCount++;
                        if (GameManager.Instance.GameLevelProgression[1,j].Intact)
                            medalCount++;
                        if (GameManager.Instance.GameLevelProgression[1,j].PegasusFound)
                            medalCount++;
                        if (GameManager.Instance.GameLevelProgression[1, j].AllVinyls && GameManager.Instance.GameLevelProgression[1,j].Intact && GameManager.Instance.GameLevelProgression[1,j].PegasusFound)
                            levelCount++;

                    }
                    SteamManager.Instance.SetStat("medals_world_2",  medalCount);

                    if (levelCount >= 15)
                        SetAchievementState(AchievementTypes.FINISH_REIGN2_PERFECT, true);
                    break;

                case AchievementTypes.FINISH_REIGN3_PERFECT:
                    levelCount= 0;
                    medalCount = 0;
                    for (int j = 0; j < 15; j++)
                    {
                        if (GameManager.Instance.GameLevelProgression[2,j].AllVinyls)
                            medalCount++;
                        if (GameManager.Instance.GameLevelProgression[2,j].Intact)
                            medalCount++;
                        if (GameManager.Instance.GameLevelProgression[2,j].PegasusFound)
                            medalCount++;
                        if (GameManager.Instance.GameLevelProgression[2, j].AllVinyls && GameManager.Instance.GameLevelProgression[2,j].Intact && GameManager.Instance.GameLevelProgression[2,j].PegasusFound)
                            levelCount++;

                    }
                    SteamManager.Instance.SetStat("medals_world_3",  medalCount);

                    if (levelCount >= 15)
                        SetAchievementState(AchievementTypes.FINISH_REIGN3_PERFECT, true);
                    break;

                // All four mission cases write the same zeus_missions stat from their own
                // counters, so the value left on Steam is from the last of these cases the loop
                // reaches.
                case AchievementTypes.FINISH_5_MISSIONS:
                    SteamManager.Instance.SetStat("zeus_missions",  achievement.iCounter);
                    if (achievement.iCounter >= 5)
                        SetAchievementState(AchievementTypes.FINISH_5_MISSIONS, true);

                    break;
                
                case AchievementTypes.FINISH_10_MISSIONS:
                    SteamManager.Instance.SetStat("zeus_missions",  achievement.iCounter);
                    if (achievement.iCounter >= 10)
                        SetAchievementState(AchievementTypes.FINISH_10_MISSIONS, true);
                    break;

                case AchievementTypes.FINISH_20_MISSIONS:
                    SteamManager.Instance.SetStat("zeus_missions",  achievement.iCounter);
                    if (achievement.iCounter >= 20)
                        SetAchievementState(AchievementTypes.FINISH_20_MISSIONS, true);
                    break;

                case AchievementTypes.FINISH_30_MISSIONS:
                    SteamManager.Instance.SetStat("zeus_missions",  achievement.iCounter);
                    if (achievement.iCounter >= 30)
                        SetAchievementState(AchievementTypes.FINISH_30_MISSIONS, true);
                    break;

                
                // Ignores the stored counter and reads the hero level from GameManager directly.
                case AchievementTypes.REACH_LEVEL_15:
                    SteamManager.Instance.SetStat("hero_level",  GameManager.Instance.HeroLevel);
                    if (GameManager.Instance.HeroLevel >= GameManager.MAXHEROLEVEL)
                        SetAchievementState(AchievementTypes.REACH_LEVEL_15, true);
                    break;
                

                // The three purchase cases all write items_bought, so, as with missions, the last
                // case reached sets the stat.
                case AchievementTypes.BUY_5_ITEMS:
                    SteamManager.Instance.SetStat("items_bought",  achievement.iCounter);
                    if (achievement.iCounter >= 5)
                        SetAchievementState(AchievementTypes.BUY_5_ITEMS, true);
                    break;
                

                case AchievementTypes.BUY_10_ITEMS:
                    SteamManager.Instance.SetStat("items_bought",  achievement.iCounter);
                    if (achievement.iCounter >= 10)
                        SetAchievementState(AchievementTypes.BUY_10_ITEMS, true);

                    break;

                case AchievementTypes.BUY_25_ITEMS:
                    SteamManager.Instance.SetStat("items_bought",  achievement.iCounter);
                    if (achievement.iCounter >= 25)
                        SetAchievementState(AchievementTypes.BUY_25_ITEMS, true);
                    break;

                
                // Pegasus milestones set the Steam achievement here as well as the local flag; the
                // other cases change only local state.
                case AchievementTypes.USE_PEGASUS_15_TIMES:
                    SteamManager.Instance.SetStat("pegasus_ride",  achievement.iCounter);
                    if (achievement.iCounter >= 15)
                    {
                        SteamManager.Instance.SetAchievement("FLY_ME_TO_THE_MOON_BABY");
                        SetAchievementState(AchievementTypes.USE_PEGASUS_15_TIMES, true);
                    }
                    break;
                

                case AchievementTypes.USE_PEGASUS_30_TIMES:
                    SteamManager.Instance.SetStat("pegasus_ride",  achievement.iCounter);
                    if (achievement.iCounter >= 30)
                    {
                        SteamManager.Instance.SetAchievement("TOP_GUN_PILOT");
                        SetAchievementState(AchievementTypes.USE_PEGASUS_30_TIMES, true);
                    }
                    break;                


                case AchievementTypes.USE_PEGASUS_50_TIMES:
                    SteamManager.Instance.SetStat("pegasus_ride",  achievement.iCounter);
                    if (achievement.iCounter >= 50)
                    {
                        SteamManager.Instance.SetAchievement("GROOVY_AIR_COMMANDER");
                        SetAchievementState(AchievementTypes.USE_PEGASUS_50_TIMES, true);
                    }
                    break;

                
                // Boss cases change only local flags and send nothing to Steam; the Steam side is
                // handled by XGruntDefeated and XTitanDefeated.
                case AchievementTypes.WIN_GRUNT:
                    if (achievement.iCounter >= 1)
                        SetAchievementState(AchievementTypes.WIN_GRUNT, true);
                    break;
                

                case AchievementTypes.WIN_TITAN:
                    if (achievement.iCounter >= 1)
                        SetAchievementState(AchievementTypes.WIN_TITAN, true);
                    break;
                

                case AchievementTypes.WIN_GRUNT_3_TIMES_3_MEDALS:
                    if (achievement.iCounter >= 3)
                        SetAchievementState(AchievementTypes.WIN_GRUNT_3_TIMES_3_MEDALS, true);
                    break;
                

                case AchievementTypes.WIN_TITAN_3_TIMES_3_MEDALS:
                    if (achievement.iCounter >= 3)
                        SetAchievementState(AchievementTypes.WIN_TITAN_3_TIMES_3_MEDALS, true);
                    break;
            }
        }
    }

    /// <summary>
    /// Returns the live array, not a copy, so a caller's changes alter the counters this class
    /// evaluates.
    /// </summary>
    public static Achievement[] GetAchivements()
    {
        return AchievementsList;
    }

    /// <summary>
    /// Maps each type to a named localization key; any value not listed returns an empty string.
    /// </summary>
    public static string GetAchivementDescriptionKey(AchievementTypes currentAchivement)
    {
        string desc = string.Empty;

        switch (currentAchivement)
        {
            case AchievementTypes.FINISH_REIGN1:
                desc = "ACHIEVEMENT_KEY_FINISH_REIGN1";
                break;
            case AchievementTypes.FINISH_REIGN2:
                desc = "ACHIEVEMENT_KEY_FINISH_REIGN2";
                break;
            case AchievementTypes.FINISH_REIGN3:
                desc = "ACHIEVEMENT_KEY_FINISH_REIGN3";
                break;
            case AchievementTypes.FINISH_REIGN1_PERFECT:
                // The three perfect-reign keys put the world number at the end, unlike the enum
                // names.
                desc = "ACHIEVEMENT_KEY_FINISH_REIGN_PERFECT1";
                break;
            case AchievementTypes.FINISH_REIGN2_PERFECT:
                desc = "ACHIEVEMENT_KEY_FINISH_REIGN_PERFECT2";
                break;
            case AchievementTypes.FINISH_REIGN3_PERFECT:
                desc = "ACHIEVEMENT_KEY_FINISH_REIGN_PERFECT3";
                break;
            case AchievementTypes.FINISH_5_MISSIONS:
                desc = "ACHIEVEMENT_KEY_FINISH_5_MISSIONS";
                break;
            case AchievementTypes.FINISH_10_MISSIONS:
                desc = "ACHIEVEMENT_KEY_FINISH_10_MISSIONS";
                break;
            case AchievementTypes.FINISH_20_MISSIONS:
                desc = "ACHIEVEMENT_KEY_FINISH_20_MISSIONS";
                break;
            case AchievementTypes.FINISH_30_MISSIONS:
                desc = "ACHIEVEMENT_KEY_FINISH_30_MISSIONS";
                break;
            case AchievementTypes.REACH_LEVEL_15:
                desc = "ACHIEVEMENT_KEY_REACH_LEVEL_15";
                break;
            case AchievementTypes.BUY_5_ITEMS:
                desc = "ACHIEVEMENT_KEY_BUY_5_ITEMS";
                break;
            case AchievementTypes.BUY_10_ITEMS:
                desc = "ACHIEVEMENT_KEY_BUY_10_ITEMS";
                break;
            case AchievementTypes.BUY_25_ITEMS:
                desc = "ACHIEVEMENT_KEY_BUY_25_ITEMS";
                break;
            case AchievementTypes.USE_PEGASUS_15_TIMES:
                desc = "ACHIEVEMENT_KEY_USE_PEGASUS_15_TIMES";
                break;
            case AchievementTypes.USE_PEGASUS_30_TIMES:
                desc = "ACHIEVEMENT_KEY_USE_PEGASUS_30_TIMES";
                break;
            case AchievementTypes.USE_PEGASUS_50_TIMES:
                desc = "ACHIEVEMENT_KEY_USE_PEGASUS_50_TIMES";
                break;
            case AchievementTypes.WIN_GRUNT:
                desc = "ACHIEVEMENT_KEY_WIN_GRUNT";
                break;
            case AchievementTypes.WIN_TITAN:
                desc = "ACHIEVEMENT_KEY_WIN_TITAN";
                break;
            case AchievementTypes.WIN_GRUNT_3_TIMES_3_MEDALS:
                desc = "ACHIEVEMENT_KEY_WIN_GRUNT_3_TIMES_3_MEDALS";
                break;
            case AchievementTypes.WIN_TITAN_3_TIMES_3_MEDALS:
                desc = "ACHIEVEMENT_KEY_WIN_TITAN_3_TIMES_3_MEDALS";
                break;
        }

        return desc;
    }        

}
