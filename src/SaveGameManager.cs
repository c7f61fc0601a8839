/*
 * Defines the on-disk save record and a storage component that lasts across scenes. SaveStruct
 * implements ISerializable by hand. GetObjectData writes each field under a string key: arrays as
 * one key per element plus a Length key, level cells as keys built from reign and level indices,
 * and finally SaveVersion 2. The deserialization constructor reads those same keys back, and
 * missions and achievements load and save themselves through the same SerializationInfo.
 * FotXboxStorage converts between PlayerProgression and SaveStruct in both directions; the
 * SaveStruct path ends in PlayerProgression.LoadData. Its static constructor creates the single
 * GameObject that carries the shared instance.
 */
using System;
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using Storage;

[System.Serializable]
public class SaveStruct : System.Runtime.Serialization.ISerializable
{
	// Player Progression Info
	public int TotalVynils;
	public int CurrentWeapon;
	public int CurrentHelmet;
	public int HeroLevel;
	public LevelScore[,] GameLevelProgression = new LevelScore[GameManager.TOTAL_REIGNS, GameManager.LEVELS_PER_REIGN];
	public bool[] DialogLinesProgression;
	public bool[] WeaponStatus = new bool[17];
	public bool[] HelmetStatus = new bool[12];
	public bool[] WeaponShown = new bool[17];
	public bool[] HelmetShown = new bool[12];
	public int PegasusRecord;
	
	//Missions
	public MissionsProgresionData missions;
	
	public bool MusicOn;
	public bool FxOn;
	public int JumpKey;
	public int AttackKey;
	public int CurrentLanguaje;
	public int CurrentReign;
	public int CurrentLevel;
	public int[] lastPlayedLevel = new int[GameManager.TOTAL_REIGNS];
	public Achievement[] AchivementsList;
	public bool tutorialPegasusShown;
	public bool firstMissionsShown;
	
	public SaveStruct()
	{
		for (int r = 0; r < GameManager.TOTAL_REIGNS; r++)
		{
			for (int c = 0; c < GameManager.LEVELS_PER_REIGN; c++)
			{
				GameLevelProgression[r, c] = new LevelScore();
			}	
		}
		DialogLinesProgression = new bool[DialogManager.TotalDialogLines];
		
	}
	
	#region Serialization
    /// <summary>
    /// Called by BinaryFormatter. Keys must match the names GetObjectData writes, but the read
    /// order does not matter. A missing key makes GetValue throw, which is why only SaveVersion is
    /// read inside a try.
    /// </summary>
    public SaveStruct(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
    {
		TotalVynils = (int)info.GetValue("TotalVynils", typeof(int));
		CurrentWeapon = (int)info.GetValue("CurrentWeapon", typeof(int));
		CurrentHelmet = (int)info.GetValue("CurrentHelmet", typeof(int));
		HeroLevel = (int)info.GetValue("HeroLevel", typeof(int));
		// Each bool array is rebuilt from its Length key and then the keys Name0, Name1 and so on.
		// For example, HelmetStatus.Length 12 reads HelmetStatus0 to HelmetStatus11, so the loaded
		// size follows the file, not the field initializer.
		int tempLength = (int)info.GetValue("HelmetStatus.Length", typeof(int));
		HelmetStatus = new bool[tempLength];
		for (int i = 0; i < tempLength; i++)
		{
			HelmetStatus[i] = (bool)info.GetValue("HelmetStatus"+i, typeof(bool));
		}
		
		tempLength = (int)info.GetValue("WeaponStatus.Length", typeof(int));
		WeaponStatus = new bool[tempLength];
		for (int i = 0; i < tempLength; i++)
		{
			WeaponStatus[i] = (bool)info.GetValue("WeaponStatus"+i, typeof(bool));
		}
		
		tempLength = (int)info.GetValue("WeaponShown.Length", typeof(int));
		WeaponShown = new bool[tempLength];
		for (int i = 0; i < tempLength; i++)
		{
			WeaponShown[i] = (bool)info.GetValue("WeaponShown"+i, typeof(bool));
		}
		
		tempLength = (int)info.GetValue("HelmetShown.Length", typeof(int));
		HelmetShown = new bool[tempLength];
		for (int i = 0; i < tempLength; i++)
		{
			HelmetShown[i] = (bool)info.GetValue("HelmetShown"+i, typeof(bool));
		}
		tempLength = (int)info.GetValue("DialogLinesProgression.Length", typeof(int));
		DialogLinesProgression = new bool[tempLength];
		for (int i = 0; i < tempLength; i++)
		{
			DialogLinesProgression[i] = (bool)info.GetValue("DialogLinesProgression"+i, typeof(bool));
		}
		
		// Missions are loaded into the object MissionsManager.Instance already holds, so the
		// manager must exist before deserialization, and missions refers to that same object.
		missions = MissionsManager.Instance.missionsData;
		missions.LoadGame(ref info);
		// The achievement count comes from the file, and each entry reads its own keys by index.
		AchivementsList = new Achievement[(int)info.GetValue("AchivementsList.Length", typeof(int))];
		for (int i = 0; i < AchivementsList.Length; i++)
		{
			AchivementsList[i].LoadGame(ref info, i);
		}
		
		FxOn = (bool)info.GetValue("FxOn", typeof(bool));
		MusicOn = (bool)info.GetValue("MusicOn", typeof(bool));
		JumpKey = (int)info.GetValue("JumpKey", typeof(int));
		AttackKey = (int)info.GetValue("AttackKey", typeof(int));
		firstMissionsShown = (bool)info.GetValue("firstMissionsShown", typeof(bool));
		tutorialPegasusShown = (bool)info.GetValue("tutorialPegasusShown", typeof(bool));
		CurrentLanguaje = (int)info.GetValue("CurrentLanguaje", typeof(int));
		CurrentReign = (int)info.GetValue("CurrentReign", typeof(int));
		CurrentLevel = (int)info.GetValue("CurrentLevel", typeof(int));
		
        // The loop bound is the live GameManager array length, while lastPlayedLevel was sized by
        // TOTAL_REIGNS. A stored 0 becomes level 1, e.g. LastPlayedLevel1 = 0 loads as 1.
        for (int i = 0; i < GameManager.Instance.LastPlayedLevel.Length; i++)
		{
			int levelData = (int)info.GetValue("LastPlayedLevel"+i, typeof(int));
			if (levelData != 0)
			{
				lastPlayedLevel[i] = levelData;
			}
			else 
			{
				lastPlayedLevel[i] = 1;
			}
		}
		
		// Cell keys join a prefix with the reign and level index; r = 1, c = 3 reads completed13.
		for (int r = 0; r < GameManager.TOTAL_REIGNS; r++)
		{
			for (int c = 0; c < GameManager.LEVELS_PER_REIGN; c++)
			{
				GameLevelProgression[r, c] = new LevelScore();
				GameLevelProgression[r, c].Time = (string)info.GetValue("minutes"+r+c, typeof(string));
				GameLevelProgression[r, c].Completed = (bool)info.GetValue("completed"+r+c, typeof(bool));
				GameLevelProgression[r, c].Intact = (bool)info.GetValue("intact"+r+c, typeof(bool));
				GameLevelProgression[r, c].PegasusFound = (bool)info.GetValue("pegasus"+r+c, typeof(bool));
				GameLevelProgression[r, c].AllVinyls = (bool)info.GetValue("vinyls"+r+c, typeof(bool));
				GameLevelProgression[r, c].VinylsCollected = (int)info.GetValue("vinylsCollected"+r+c, typeof(int));
				GameLevelProgression[r, c].VinylsInLevel = (int)info.GetValue("vinylsInLevel"+r+c, typeof(int));
                GameLevelProgression[r, c].UnlockShown = (bool)info.GetValue("unlockShown" + r + c, typeof(bool));
                GameLevelProgression[r, c].PerfectShown = (bool)info.GetValue("perfectShown" + r + c, typeof(bool));

			}	
		}

        // Saves written without a SaveVersion key make GetValue throw; the catch logs it and
        // leaves version at 0. Only version 2 or later carries PegasusRecord, so older saves load
        // it as 0.
        int version = 0;
        try
        {
            version = (int)info.GetValue("SaveVersion", typeof(int));
        }
        catch (Exception e)
        {
            Debug.Log("Save version no guardado: " + e.Message);
        }

        if (version >= 2)
            PegasusRecord = (int)info.GetValue("PegasusRecord", typeof(int));
        else
            PegasusRecord = 0;

    }

    
    /// <summary>
    /// Writes the keys the deserialization constructor reads. Null missions, lastPlayedLevel and
    /// AchivementsList are replaced before writing, and null level cells get a new LevelScore, so
    /// those fields are also filled in on this object.
    /// </summary>
    public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
    {
		info.AddValue("TotalVynils", TotalVynils, typeof(int));
		info.AddValue("CurrentWeapon", CurrentWeapon, typeof(int));
		info.AddValue("CurrentHelmet", CurrentHelmet, typeof(int));
        info.AddValue("HeroLevel", HeroLevel, typeof(int));
		// Element keys come before their Length key. The reader looks keys up by name, so write
		// order does not matter.
		for (int i = 0; i < HelmetStatus.Length; i++)
		{
			info.AddValue("HelmetStatus"+i, HelmetStatus[i], typeof(bool));
		}
			
		info.AddValue("HelmetStatus.Length", HelmetStatus.Length, typeof(int));
		
		for (int i = 0; i < WeaponStatus.Length; i++)
		{
			info.AddValue("WeaponStatus"+i, WeaponStatus[i], typeof(bool));
		}
			
		info.AddValue("WeaponStatus.Length", WeaponStatus.Length, typeof(int));
		
		for (int i = 0; i < WeaponShown.Length; i++)
		{
			info.AddValue("WeaponShown"+i, WeaponShown[i], typeof(bool));
		}
			
		info.AddValue("WeaponShown.Length", WeaponShown.Length, typeof(int));
		
		for (int i = 0; i < HelmetShown.Length; i++)
		{
			info.AddValue("HelmetShown"+i, HelmetShown[i], typeof(bool));
		}
			
		info.AddValue("HelmetShown.Length", HelmetShown.Length, typeof(int));
		
		for (int i = 0; i < DialogLinesProgression.Length; i++)
		{
			info.AddValue("DialogLinesProgression"+i, DialogLinesProgression[i], typeof(bool));
		}
			
		info.AddValue("DialogLinesProgression.Length", DialogLinesProgression.Length, typeof(int));
		
		if (missions == null)
			missions = MissionsManager.Instance.missionsData;
		missions.SaveGame(ref info);
		
		info.AddValue("FxOn", FxOn, typeof(bool));
		info.AddValue("MusicOn", MusicOn, typeof(bool));
		info.AddValue("AttackKey", AttackKey, typeof(int));
		info.AddValue("JumpKey", JumpKey, typeof(int));
		info.AddValue("tutorialPegasusShown", tutorialPegasusShown, typeof(bool));
		info.AddValue("firstMissionsShown", firstMissionsShown, typeof(bool));
		info.AddValue("CurrentLanguaje", CurrentLanguaje, typeof(int));
		info.AddValue("CurrentReign", CurrentReign, typeof(int));
		info.AddValue("CurrentLevel", CurrentLevel, typeof(int));
        info.AddValue("PegasusRecord", PegasusRecord, typeof(int));

        if (lastPlayedLevel == null)
			lastPlayedLevel = new int[GameManager.TOTAL_REIGNS];
		// The number of keys follows GameManager.Instance.LastPlayedLevel, but the values come
		// from this object's lastPlayedLevel, so the two must have the same length.
		for (int i = 0; i < GameManager.Instance.LastPlayedLevel.Length; i++)
		{
			info.AddValue("LastPlayedLevel"+i, lastPlayedLevel[i], typeof(int));
		}
		
		if (AchivementsList == null)
			AchivementsList = new Achievement[AchievementManager.TotalAchievements];
		for (int i = 0; i < AchivementsList.Length; i++)
		{
			AchivementsList[i].SaveGame(ref info, i);
		}
		
		info.AddValue("AchivementsList.Length", AchivementsList.Length, typeof(int));
		
		for (int r = 0; r < GameManager.TOTAL_REIGNS; r++)
		{
			for (int c = 0; c < GameManager.LEVELS_PER_REIGN; c++)
			{
				if (GameLevelProgression[r, c] == null)
				{
					GameLevelProgression[r, c] = new LevelScore();	
				}
				info.AddValue("minutes"+r+c, GameLevelProgression[r, c].Time, typeof(string));
				info.AddValue("completed"+r+c, GameLevelProgression[r, c].Completed, typeof(bool));
				info.AddValue("intact"+r+c, GameLevelProgression[r, c].Intact, typeof(bool));
				info.AddValue("pegasus"+r+c, GameLevelProgression[r, c].PegasusFound, typeof(bool));
				info.AddValue("vinyls"+r+c, GameLevelProgression[r, c].AllVinyls, typeof(bool));
				info.AddValue("vinylsCollected"+r+c, GameLevelProgression[r, c].VinylsCollected, typeof(int));
				info.AddValue("vinylsInLevel"+r+c, GameLevelProgression[r, c].VinylsInLevel, typeof(int));
                info.AddValue("unlockShown" + r + c, GameLevelProgression[r, c].UnlockShown, typeof(bool));
                info.AddValue("perfectShown" + r + c, GameLevelProgression[r, c].PerfectShown, typeof(bool));

            }	
		}

        // Guardamos la version de save
        info.AddValue("SaveVersion", 2 , typeof(int));
	}
	
    #endregion // Serialization
}

/// <summary>
/// MonoBehaviour holding one static SaveStruct in gameProgress.
/// AssignProgression(PlayerProgression) fills it and GameProgress exposes it.
/// </summary>
public class FotXboxStorage : MonoBehaviour
{
	public FotXboxStorage()
	{
		mFlags = ConnectedStorageCreationFlags.UseSamples;
		mUserId = -1;
	}
	
	/// <summary>
	/// Like the parameterless constructor, it sets mFlags and mUserId, with -1 as the default user.
	/// It also builds gameProgress from progress.
	/// </summary>
	public FotXboxStorage(PlayerProgression progress, int userId = -1, ConnectedStorageCreationFlags flags = ConnectedStorageCreationFlags.UseNone)
	{
		mFlags = flags;
		mUserId = userId;
		AssignProgression(progress);
	}
	
	private const int kBufferSize = 4*1024*1024;
	private ConnectedStorage mConnectedStorage = null;
	private DataMap mDataToSave = null;
	private int mUserId;

	private DataMap mReadAsyncMap = null;
	
	/// <summary>
	/// Builds a new SaveStruct and stores it in the static gameProgress, replacing the previous
	/// one. Missions are taken from MissionsManager.Instance, not from progress.missions, and
	/// arrays are shared by reference.
	/// </summary>
	public void AssignProgression(PlayerProgression progress)
	{
		gameProgress = new SaveStruct();
		gameProgress.TotalVynils = progress.TotalVynils;
		gameProgress.CurrentWeapon = (int)progress.CurrentWeapon;
		gameProgress.CurrentHelmet = (int)progress.CurrentHelmet;
		gameProgress.WeaponShown = progress.WeaponShown;
		gameProgress.HelmetShown = progress.HelmetShown;
		gameProgress.WeaponStatus = progress.WeaponStatus;
		gameProgress.HelmetStatus = progress.HelmetStatus;
        gameProgress.HeroLevel = progress.HeroLevel;
		gameProgress.GameLevelProgression = progress.GameLevelProgression;
		gameProgress.DialogLinesProgression = progress.DialogLinesProgression;
		gameProgress.missions = MissionsManager.Instance.missionsData;
		gameProgress.FxOn = progress.FxOn;
		gameProgress.MusicOn = progress.MusicOn;
		gameProgress.AttackKey = progress.AttackKey;
		gameProgress.JumpKey = progress.JumpKey;
		gameProgress.CurrentLanguaje = (int)progress.CurrentLanguaje;
		gameProgress.CurrentLevel = progress.CurrentLevel;
		gameProgress.CurrentReign = progress.CurrentReign;
		gameProgress.lastPlayedLevel = progress.lastPlayedLevel;
		gameProgress.tutorialPegasusShown = progress.tutorialPegasusShown;
		gameProgress.firstMissionsShown = progress.firstMissionsShown;
		gameProgress.AchivementsList = progress.AchivementsList;
        gameProgress.PegasusRecord = progress.PegasusRecord;
	}
	
	/// <summary>
	/// Copies a SaveStruct into a new PlayerProgression, casting ints back to HelmetTypes,
	/// WeaponTypes and Languajes. It then hands that object to PlayerProgression.LoadData, which
	/// goes on to the file-based load.
	/// </summary>
	public void AssignProgression(SaveStruct newSave)
	{
		PlayerProgression playerProgress = new PlayerProgression();
		playerProgress.TotalVynils = newSave.TotalVynils;
		playerProgress.CurrentHelmet = (HelmetTypes) newSave.CurrentHelmet;
		playerProgress.CurrentWeapon = (WeaponTypes) newSave.CurrentWeapon;
		playerProgress.WeaponStatus = newSave.WeaponStatus;
		playerProgress.HelmetStatus = newSave.HelmetStatus;
		playerProgress.WeaponShown = newSave.WeaponShown;
		playerProgress.HelmetShown = newSave.HelmetShown;
		playerProgress.HeroLevel = newSave.HeroLevel;
		playerProgress.GameLevelProgression = newSave.GameLevelProgression;
		playerProgress.DialogLinesProgression = newSave.DialogLinesProgression;
		playerProgress.missions = newSave.missions;
		playerProgress.FxOn = newSave.FxOn;
		playerProgress.MusicOn = newSave.MusicOn;
		playerProgress.JumpKey = newSave.JumpKey;
		playerProgress.AttackKey = newSave.AttackKey;
		playerProgress.CurrentLanguaje = (Languajes)newSave.CurrentLanguaje;
		playerProgress.CurrentReign = newSave.CurrentReign;
		playerProgress.CurrentLevel = newSave.CurrentLevel;
		playerProgress.lastPlayedLevel = newSave.lastPlayedLevel;
		playerProgress.AchivementsList = newSave.AchivementsList;
		playerProgress.tutorialPegasusShown = newSave.tutorialPegasusShown;
		playerProgress.firstMissionsShown = newSave.firstMissionsShown;
        playerProgress.PegasusRecord = newSave.PegasusRecord;
		PlayerProgression.LoadData(playerProgress);
	}

	/// <summary>
	/// Sequential layout with Pack = 1 fixes field order and removes padding when marshalled. Its
	/// fields mirror LevelScore's saved values, plus TotalTime.
	/// </summary>
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
	public class LevelStruct
	{
		public string Time;
    	public float TotalTime;
    	public bool Completed;
    	public bool Intact;
    	public bool PegasusFound;
    	public bool AllVinyls;
    	public int VinylsCollected;
    	public int VinylsInLevel;
        public bool UnlockShown;
        public bool PerfectShown;
	}
	
	public bool AmDone {
		get {return amDone;}	
	}
	
	private bool amDone;
	
	private Storage.ConnectedStorageCreationFlags mFlags;
	
	//We must save player progression
	private static SaveStruct gameProgress; 
	
	/// <summary>
	/// Static, so every FotXboxStorage shares one SaveStruct; the setter replaces it without
	/// copying.
	/// </summary>
	public static SaveStruct GameProgress{
		get { return FotXboxStorage.gameProgress; }
		set { FotXboxStorage.gameProgress = value; }
	}
	
	private static FotXboxStorage _instance;
	public static FotXboxStorage Instance{get{return _instance;}}

	/// <summary>
	/// Runs once, on first use of the type, and creates a GameObject named FotXboxStorage that
	/// survives scene loads, with this component as Instance. Because it creates Unity objects, the
	/// first use of the type must happen on Unity's main thread.
	/// </summary>
	static FotXboxStorage()
	{
		GameObject storage = new GameObject("FotXboxStorage");
		DontDestroyOnLoad(storage);
		_instance = storage.AddComponent<FotXboxStorage>();
	}

}
