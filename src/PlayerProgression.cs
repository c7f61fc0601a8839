/*
 * Moves player progress between the live managers (GameManager, MissionsManager,
 * AchievementManager) and a BinaryFormatter file, SaveFiles/playerInfo.data, under
 * Application.dataPath. SaveData calls CreateDataInstance to snapshot the managers into the static
 * dataInstance, copies it into a SaveStruct and serializes that. LoadData deserializes a
 * SaveStruct, stages it in a new PlayerProgression and pushes each value back into the managers.
 * When no file exists, it seeds the starting unlocks and calls EraseSave, which resets every
 * manager and writes a fresh file through SaveData. Enum values travel as ints, so the member
 * order of both enums is part of the file format.
 */
using UnityEngine;
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

#region Enums
/// <summary>
/// Seventeen values including Stop, matching the 17-slot weapon arrays. Saves store CurrentWeapon
/// as its int, so reordering or inserting members changes what existing files mean.
/// </summary>
public enum WeaponTypes
{
	Standard,
	Cardboard,
	Cruncher,
	Flaming,
	LightSaber,
	LightSaber_Maul,
	Machete_Rambo,
	Masamune_Big,
	Poseidon,
	Vegetarian,
	Cassette,
	Chainsaw,
	Fish,
	Spanner,
	Skeleton,
	Shotgun,
	Stop
};

/// <summary>
/// COUNT equals 12, the number of helmets before it, which matches the 12-slot helmet arrays. Slot
/// 0, which EraseSave unlocks, lines up with Standard.
/// </summary>
public enum HelmetTypes
{
	Standard,
	FunkVader,
	Funkymus,
	StormFunk,
	Viernes13,
	Batfunk,
	Spartan,
	Funkneto,
	MrGatsby,
	Playmovil,
	SugarKid,
	Suparfly,
	COUNT
};
#endregion

/// <summary>
/// Plain data holder used as a staging copy. The file itself holds a SaveStruct, never this type.
/// </summary>
[Serializable]
public class PlayerProgression
{
	public int TotalVynils;
	public WeaponTypes CurrentWeapon;
	public HelmetTypes CurrentHelmet;
	public bool[] DialogLinesProgression;
	public MissionsProgresionData missions;
	private static FotXboxStorage storage;
	public bool MusicOn;
	public bool FxOn;
	public int JumpKey;
	public int AttackKey;
	public Languajes CurrentLanguaje;
	public int CurrentLevel;
	public Achievement[] AchivementsList;
	public bool tutorialPegasusShown;
	public bool firstMissionsShown;
	public int PegasusRecord;

    /// <summary>
    /// The literal sizes 17 and 12 must stay in step with the enums and with the same literals in
    /// SaveStruct and EraseSave.
    /// </summary>
    public bool[] WeaponStatus = new bool[17];
    public bool[] HelmetStatus = new bool[12];
    public bool[] WeaponShown = new bool[17];
    public bool[] HelmetShown = new bool[12];

    public int HeroLevel = 1;
    /// <summary>
    /// Sizes are read from GameManager constants when the object is built. Cells start null until
    /// something fills them.
    /// </summary>
    public LevelScore[,] GameLevelProgression = new LevelScore[GameManager.TOTAL_REIGNS,GameManager.LEVELS_PER_REIGN];
    public int CurrentReign = 1;
    public int[] lastPlayedLevel = new int[GameManager.TOTAL_REIGNS];

    /// <summary>
    /// Resets all progress to new-game values and writes it straight to disk through SaveData, so
    /// the old file is overwritten rather than deleted. Only weapon 0 and helmet 0 are unlocked,
    /// and helmets 0, 2 and 6 start as shown.
    /// </summary>
    public static void EraseSave()
	{
        GameManager.Instance.VinylsCollected = 0;
        GameManager.Instance.CurrentHelmet = HelmetTypes.Standard;
        GameManager.Instance.CurrentWeapon = WeaponTypes.Standard;
        GameManager.Instance.HeroLevel = 1;
        GameManager.Instance.TutorialPegasusShown = false;
        GameManager.Instance.FirstMissionShown = false;
        GameManager.Instance.CurrentReign = 1;
        GameManager.Instance.CurrentLevel = 1;
        // Indices 0 to 2 are written directly, so LastPlayedLevel must have at least three slots.
        GameManager.Instance.LastPlayedLevel[0] = 1;
        GameManager.Instance.LastPlayedLevel[1] = 1;
        GameManager.Instance.LastPlayedLevel[2] = 1;

        // New arrays replace the old ones instead of clearing them. Any other holder of the old
        // references keeps the old values.
        GameManager.Instance.WeaponShown = new bool[17];
        GameManager.Instance.HelmetShown = new bool[12];
        GameManager.Instance.WeaponStatus = new bool[17];
        GameManager.Instance.HelmetStatus = new bool[12];

        GameManager.Instance.HelmetStatus[0] = true;
        GameManager.Instance.WeaponStatus[0] = true;
        GameManager.Instance.WeaponShown[0] = true;
        GameManager.Instance.HelmetShown[0] = true;
        GameManager.Instance.HelmetShown[2] = true;
        GameManager.Instance.HelmetShown[6] = true;


        // Every cell gets a new LevelScore, so no grid entry is left null after a reset.
        GameManager.Instance.GameLevelProgression = new LevelScore[GameManager.TOTAL_REIGNS,GameManager.LEVELS_PER_REIGN];
        for (int i = 0; i < GameManager.TOTAL_REIGNS; i++)
        {
            for (int j = 0; j < GameManager.LEVELS_PER_REIGN; j++)
            {
                GameManager.Instance.GameLevelProgression[i,j] = new LevelScore();
            }
        }

        GameManager.Instance.DialogLinesProgression = new bool[DialogManager.TotalDialogLines];

        MissionsManager.Instance.PrepareVariables();
		MissionsManager.Instance.ResetMissions();

		AchievementManager.InitializeList(new Achievement[AchievementManager.TotalAchievements]);

		// Writes the reset state at once. SaveData rebuilds dataInstance from the values just set
		// on the managers.
		SaveData();   
	}

	public PlayerProgression(){}

	
	#region Datos
	
	/// <summary>
	/// Shared staging object for LoadData, SaveData and CreateDataInstance. A successful file load
	/// sets it back to null; a save leaves it holding the last snapshot.
	/// </summary>
	public static PlayerProgression dataInstance = null;
	
    /// <summary>
    /// Stores newData and then runs the file-based LoadData(), which assigns dataInstance again in
    /// both of its branches.
    /// </summary>
    public static void LoadData(PlayerProgression newData)
    {        
        dataInstance = newData;
        LoadData();   
    }
   
    /// <summary>
    /// Creates the SaveFiles folder when missing. SaveData's File.Create does not create folders,
    /// so saving depends on this having run first.
    /// </summary>
    public static void LoadData()
	{
		bool firstTime = false;
		bool saveExists = false;
		if (!Directory.Exists(Application.dataPath + "/SaveFiles"))
		{
			Debug.Log("Creating SaveFiles Folder");
			Directory.CreateDirectory(Application.dataPath + "/SaveFiles");
		}
		
		
		saveExists = File.Exists(Application.dataPath + "/SaveFiles/playerInfo.data");
		
		if (saveExists)
		{
			Debug.Log("ENTRA EN LOAD PC");
			BinaryFormatter bf = new BinaryFormatter();
    		FileStream file = File.Open(Application.dataPath + "/SaveFiles/playerInfo.data", FileMode.Open);
            
                SaveStruct saveData;
                // If deserialization throws, the stream is closed and the exception is rethrown. A
                // corrupt file therefore leaves the managers untouched, and the caller gets the
                // error.
                try
                {
                    saveData = (SaveStruct)bf.Deserialize(file);
                }
                catch
                {
                    file.Close();
                    throw;
                }
			    #region Datos  
			    // Enum fields are cast back from the ints that SaveStruct stores, e.g.
			    // CurrentHelmet 2 becomes HelmetTypes.Funkymus.
			    dataInstance = new PlayerProgression();
                dataInstance.TotalVynils = saveData.TotalVynils;
                dataInstance.CurrentHelmet = (HelmetTypes)saveData.CurrentHelmet;
                dataInstance.CurrentWeapon = (WeaponTypes)saveData.CurrentWeapon;
                dataInstance.WeaponStatus = saveData.WeaponStatus;
                dataInstance.HelmetStatus = saveData.HelmetStatus;
                dataInstance.WeaponShown = saveData.WeaponShown;
                dataInstance.HelmetShown = saveData.HelmetShown;
                dataInstance.HeroLevel = saveData.HeroLevel;
                dataInstance.GameLevelProgression = saveData.GameLevelProgression;
                dataInstance.DialogLinesProgression = saveData.DialogLinesProgression;
                dataInstance.missions = saveData.missions;
                dataInstance.FxOn = saveData.FxOn;
                dataInstance.MusicOn = saveData.MusicOn;
                dataInstance.CurrentLanguaje = (Languajes)saveData.CurrentLanguaje;
                dataInstance.JumpKey = saveData.JumpKey;
                dataInstance.AttackKey = saveData.AttackKey;
                dataInstance.CurrentReign = saveData.CurrentReign;
                dataInstance.CurrentLevel = saveData.CurrentLevel;
                dataInstance.lastPlayedLevel = saveData.lastPlayedLevel;
                dataInstance.AchivementsList = saveData.AchivementsList;
                dataInstance.tutorialPegasusShown = saveData.tutorialPegasusShown;
                dataInstance.firstMissionsShown = saveData.firstMissionsShown;
                dataInstance.PegasusRecord = saveData.PegasusRecord;
                
			    #endregion
    		    file.Close();    
            
			    GameManager.Instance.VinylsCollected = dataInstance.TotalVynils;
			    GameManager.Instance.CurrentHelmet = dataInstance.CurrentHelmet;
			    GameManager.Instance.CurrentWeapon = dataInstance.CurrentWeapon;
			    GameManager.Instance.HeroLevel = dataInstance.HeroLevel;
			    GameManager.Instance.WeaponStatus = dataInstance.WeaponStatus;
			    GameManager.Instance.HelmetStatus = dataInstance.HelmetStatus;
                GameManager.Instance.TutorialPegasusShown = dataInstance.tutorialPegasusShown;
                GameManager.Instance.FirstMissionShown = dataInstance.firstMissionsShown;
                GameManager.Instance.CurrentReign = dataInstance.CurrentReign;
                GameManager.Instance.CurrentLevel = dataInstance.CurrentLevel;
                GameManager.Instance.PegasusRecordForce = dataInstance.PegasusRecord;
			    // WeaponShown and HelmetShown are applied together only when WeaponShown is
			    // non-null; otherwise the managers keep their current arrays.
			    if(dataInstance.WeaponShown!=null)
			    {
					GameManager.Instance.WeaponShown = dataInstance.WeaponShown;
					GameManager.Instance.HelmetShown = dataInstance.HelmetShown;
			    }
			    if (dataInstance.GameLevelProgression != null)
			        GameManager.Instance.GameLevelProgression = dataInstance.GameLevelProgression;
			    GameManager.Instance.DialogLinesProgression = dataInstance.DialogLinesProgression;
			    // With saved mission data, the saved pack is loaded and mission status is checked.
			    // Without it, MissionsManager starts from InitialValues.
			    if(dataInstance.missions!=null)
			    {
					MissionsManager.Instance.missionsData = dataInstance.missions;
					MissionsManager.Instance.LoadCurrentPack(false);
					MissionsManager.Instance.CheckMissionStatus(false, true);
					MissionsManager.Instance.ShowDebugInfo();
			    }
			    else
			    {
					MissionsManager.Instance.InitialValues();
					firstTime = true;
			    }
			    GameManager.Instance.CurrentLanguaje = dataInstance.CurrentLanguaje;
				GameManager.Instance.MusicOn = dataInstance.MusicOn;
                GameManager.Instance.FxOn = dataInstance.FxOn;
			    // Key bindings are stored as ints and cast back to KeyCode.
			    GameManager.Instance.attackKey = (KeyCode)dataInstance.AttackKey;
			    GameManager.Instance.jumpKey = (KeyCode)dataInstance.JumpKey;
			    // The saved achievement list is used only when its length equals
			    // TotalAchievements. A save with a different count falls back to the parameterless
			    // InitializeList.
			    if (dataInstance.AchivementsList != null && dataInstance.AchivementsList.Length == AchievementManager.TotalAchievements)
			        AchievementManager.InitializeList(dataInstance.AchivementsList);
			    else
			        AchievementManager.InitializeList();


                // A non-null list is assigned by reference. A null list sets level 1 in each of
                // the first three reigns.
                if (dataInstance.lastPlayedLevel != null)
                    GameManager.Instance.LastPlayedLevel = dataInstance.lastPlayedLevel;
                else
                {
                    GameManager.Instance.LastPlayedLevel[0] = 1;
                    GameManager.Instance.LastPlayedLevel[1] = 1;
                    GameManager.Instance.LastPlayedLevel[2] = 1;
                }

            // Drops the staging copy; the next SaveData builds a fresh one from the managers.
            dataInstance = null;
		}
		else 
		{
			// No save file: the starting weapon and helmet are granted, then EraseSave resets
			// everything and writes the first file.
			Debug.Log("ENTRA EN FIRST TIME");
            GameManager.Instance.WeaponStatus[0] = true;
			GameManager.Instance.HelmetStatus[0] = true;
			GameManager.Instance.WeaponShown[0] = true;
			GameManager.Instance.HelmetShown[0] = true;
			GameManager.Instance.HelmetShown[2] = true;
            GameManager.Instance.HelmetShown[6] = true;

            GameManager.Instance.LastPlayedLevel[0] = 1;
            GameManager.Instance.LastPlayedLevel[1] = 1;
            GameManager.Instance.LastPlayedLevel[2] = 1;

			EraseSave();
		}
	}


    /// <summary>
    /// Same two steps as LoadData(PlayerProgression).
    /// </summary>
    public static void LoadStorage(PlayerProgression newData)
   {
       dataInstance = newData;
       LoadData();
   }
   
	/// <summary>
	/// Snapshots the managers, copies the fields into a SaveStruct and serializes it. File.Create
	/// truncates any existing file, and SaveStruct.GetObjectData decides the key layout. Arrays are
	/// shared by reference during the write, so GetObjectData's null replacements land on the
	/// staging copy.
	/// </summary>
	public static void SaveData()
	{
        CreateDataInstance();

        SaveStruct saveData = new SaveStruct();

        saveData.TotalVynils = dataInstance.TotalVynils;
        saveData.CurrentWeapon = (int)dataInstance.CurrentWeapon;
        saveData.CurrentHelmet = (int)dataInstance.CurrentHelmet;
        saveData.WeaponShown= dataInstance.WeaponShown;
        saveData.HelmetShown = dataInstance.HelmetShown;
        saveData.WeaponStatus = dataInstance.WeaponStatus;
        saveData.HelmetStatus = dataInstance.HelmetStatus;
        saveData.HeroLevel = dataInstance.HeroLevel;
        saveData.GameLevelProgression = dataInstance.GameLevelProgression;
        saveData.DialogLinesProgression = dataInstance.DialogLinesProgression;
        saveData.missions = dataInstance.missions;
        saveData.FxOn = dataInstance.FxOn;
        saveData.MusicOn = dataInstance.MusicOn;
        saveData.JumpKey = dataInstance.JumpKey;
        saveData.AttackKey = dataInstance.AttackKey;
        saveData.CurrentLanguaje = (int)dataInstance.CurrentLanguaje;
        saveData.CurrentLevel = dataInstance.CurrentLevel;
        saveData.CurrentReign = dataInstance.CurrentReign;
        saveData.PegasusRecord = dataInstance.PegasusRecord;
        saveData.lastPlayedLevel = dataInstance.lastPlayedLevel;
        saveData.tutorialPegasusShown = dataInstance.tutorialPegasusShown;
        saveData.firstMissionsShown = dataInstance.firstMissionsShown;
        saveData.AchivementsList = dataInstance.AchivementsList;

		BinaryFormatter bf = new BinaryFormatter();
		FileStream file = File.Create(Application.dataPath+ "/SaveFiles/playerInfo.data");
        
        bf.Serialize(file, saveData);
		file.Close();
	}

    /// <summary>
    /// Replaces dataInstance with a new snapshot of the managers. Arrays and mission data are
    /// shared references rather than copies, and enums stay typed until SaveData casts them to int.
    /// </summary>
    private static void CreateDataInstance()
    {
        dataInstance = new PlayerProgression();
        dataInstance.TotalVynils = GameManager.Instance.VinylsCollected;
        dataInstance.CurrentHelmet = GameManager.Instance.CurrentHelmet;
        dataInstance.CurrentWeapon = GameManager.Instance.CurrentWeapon;
        dataInstance.HeroLevel = GameManager.Instance.HeroLevel;
		dataInstance.tutorialPegasusShown = GameManager.Instance.TutorialPegasusShown;
		dataInstance.firstMissionsShown = GameManager.Instance.FirstMissionShown;
		dataInstance.CurrentReign = GameManager.Instance.CurrentReign;
		dataInstance.CurrentLevel = GameManager.Instance.CurrentLevel;
        dataInstance.WeaponStatus = GameManager.Instance.WeaponStatus;
		dataInstance.WeaponShown = GameManager.Instance.WeaponShown;
        dataInstance.HelmetStatus = GameManager.Instance.HelmetStatus;
		dataInstance.HelmetShown = GameManager.Instance.HelmetShown;
		dataInstance.PegasusRecord = GameManager.Instance.PegasusRecord;
        dataInstance.GameLevelProgression = GameManager.Instance.GameLevelProgression;
		dataInstance.DialogLinesProgression = GameManager.Instance.DialogLinesProgression;
        dataInstance.missions = MissionsManager.Instance.missionsData;
		dataInstance.CurrentLanguaje = GameManager.Instance.CurrentLanguaje;
		dataInstance.MusicOn = GameManager.Instance.MusicOn;
        dataInstance.FxOn = GameManager.Instance.FxOn;
		dataInstance.AttackKey = (int) GameManager.Instance.attackKey;
		dataInstance.JumpKey = (int) GameManager.Instance.jumpKey;
        dataInstance.AchivementsList = AchievementManager.GetAchivements ();
        dataInstance.lastPlayedLevel = GameManager.Instance.LastPlayedLevel;
    }

	
	#endregion //Datos
}
