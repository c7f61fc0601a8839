/*
 * Holds the game's shared state in one instance. The static constructor creates it and runs Start,
 * so the progression grid, level names, availability flags, saved data, language and audio are
 * ready when GameManager.Instance is first used. Scene changes go through LoadLevel, LoadTown and
 * LoadTitan, which store the target scene in nextLevel and open the generic loading screen;
 * LoadNextLevel then loads nextLevel asynchronously. Level results live in a grid of LevelScore,
 * addressed with one-based reign and level numbers, and SaveLevelInfo writes them back and
 * persists through PlayerProgression. Shop, inventory, settings and key bindings are plain
 * properties with no checks, apart from the Pegasus record.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;

public class GameManager
{
    public const string PLAYER_NAME = "Player";
    /// <summary>
    /// Also sets the length of each reign's availability row and the number of levels
    /// IsWorldPerfect requires.
    /// </summary>
    public const int MAXHEROLEVEL = 15;

    public const string SCENE_ADVENTURE_UI = "AdventureUIScene";
    public const string SCENE_PEGASUS_UI = "PegasusUIScene";
    public const string SCENE_TOWN_UI = "TownUIScene";
    public const string SCENE_TITAN_UI = "TitanUIScene";

    public const string SAVEDIR = "SaveFiles";

    public int LastInput = 0;
    public FlurryManager flurryManager;
    public bool retry;


    // WHOLE GAME PROGRESS //////////
    public const int TOTAL_REIGNS = 3;
    /// <summary>
    /// Sets the size of the progression grid and the level name table, but Start names only the
    /// first 15 levels of each reign.
    /// </summary>
    public const int LEVELS_PER_REIGN = 17;

    private bool armored = true;
    public bool Armored
    {
        get { return armored; }
        set { armored = value; }
    }
    //////////////

    // LAST LEVEL SCORE /////////////
    private int vinlysCollected;
    public int VinylsCollected
    {
        get { return vinlysCollected; }
        set { vinlysCollected = value; }
    }
    
    private LevelScore lastScore;
    public LevelScore LastScore
    {
        get { return lastScore; }
        set { lastScore = value; }
    }
    //////////////

    // UPGRADE SHOP /////////////////
    private HelmetTypes currentHelmet;
    public HelmetTypes CurrentHelmet
    {
        get { return currentHelmet; }
        set { currentHelmet = value; }
    }

    private WeaponTypes currentWeapon;
    public WeaponTypes CurrentWeapon
    {
        get { return currentWeapon; }
        set { currentWeapon = value; }
    }

    /// <summary>
    /// One flag per weapon type, 17 in all. CheckItemToShow walks it with LEVELS_PER_REIGN as the
    /// bound, which is also 17.
    /// </summary>
    private bool[] weaponShown = new bool[17];
    public bool[] WeaponShown
    {
        get { return weaponShown; }
        set { weaponShown = value; }
    }

    /// <summary>
    /// One flag per helmet type, matching the fixed count of 12 that CheckItemToShow loops over.
    /// </summary>
    private bool[] helmetShown = new bool[12];
    public bool[] HelmetShown
    {
        get { return helmetShown; }
        set { helmetShown = value; }
    }

    // Status of the weapons
    private bool[] weaponStatus = new bool[17];
    public bool[] WeaponStatus
    {
        get { return weaponStatus; }
        set { weaponStatus = value; }
    }

    // Status of the helmets
    private bool[] helmetStatus = new bool[12];
    public bool[] HelmetStatus
    {
        get { return helmetStatus; }
        set { helmetStatus = value; }
    }

    private int heroLevel = 1;
    public int HeroLevel
    {
        get { return heroLevel; }
        set { heroLevel = value; }
    }

    //INVENTORY
    private int zeusLeft;
    public int C_ZeusLeft
    {
        get { return zeusLeft; }
        set { zeusLeft = value; }
    }

    private int magnetLeft;
    public int C_MagnetLeft
    {
        get { return magnetLeft; }
        set { magnetLeft = value; }
    }

    private int blessLeft;
    public int C_BlessLeft
    {
        get { return blessLeft; }
        set { blessLeft = value; }
    }

    public const int COST_CONTINUE = 10;
    public const int COST_ZEUS = 50;
    public const int COST_BLESS = 50;
    public const int COST_MAGNET = 50;
    public const int PRICE_PEGASUS = 50;

    private bool firstMissionsShown = false;
    public bool FirstMissionShown
    {
        get { return firstMissionsShown; }
        set { firstMissionsShown = value; }
    }

    private bool tutorialPegasusShown = false;
    public bool TutorialPegasusShown
    {
        get { return tutorialPegasusShown; }
        set { tutorialPegasusShown = value; }
    }

    private int mPegasusRecord = 0;
    public int PegasusRecord
    {
        get { return mPegasusRecord; }
        // Only ever raises the record. A lower or equal value is ignored and reports nothing: with
        // a record of 120, setting 90 keeps 120, while setting 150 stores 150 and calls
        // XRecordPegasus(150).
        set { 
            if (value > mPegasusRecord)
            {
                mPegasusRecord = value;
                AchievementManager.XRecordPegasus(value);
            } 
        }
    }

    /// <summary>
    /// Sets the record with no comparison, so it can lower it, and reports the new value either
    /// way.
    /// </summary>
    public int PegasusRecordForce
    {
        set
        {
            mPegasusRecord = value;
            AchievementManager.XRecordPegasus(value);
        }
    }

    /// <summary>
    /// Indexed [reign - 1, level - 1]. Start puts a new LevelScore in every cell before the saved
    /// data is loaded.
    /// </summary>
    private LevelScore[,] gameLevelProgression = new LevelScore[TOTAL_REIGNS, LEVELS_PER_REIGN];
    public LevelScore[,] GameLevelProgression
    {
        get { return gameLevelProgression; }

        set { gameLevelProgression = value; }
    }

    /// <summary>
    /// Stays null until Start sizes it to DialogManager.TotalDialogLines.
    /// </summary>
    private bool[] dialogLinesProgression;
    public bool[] DialogLinesProgression
    {
        get { return dialogLinesProgression; }

        set { dialogLinesProgression = value; }
    }

    public bool MusicOn = true;
    public bool FxOn = true;

    /// <summary>
    /// COUNT means no language has been chosen yet, which makes InitializeLocalization pick one
    /// from the system language.
    /// </summary>
    public Languajes CurrentLanguaje = Languajes.COUNT;

    public bool MedalsPanelActive = false;

    /// <summary>
    /// Both bindings stay KeyCode.None until Start runs.
    /// </summary>
    public KeyCode jumpKey;
    public KeyCode attackKey;

    // GAME SOUND
    private float FXvolume = 1f;
    private float MusicVolume = 1f;
    /// <summary>
    /// Passed as the first argument to AudioManager.SetMusicVolume, alongside MusicVolume.
    /// </summary>
    private float MinMusicVolume = 0.2f;

    // SINGLETON
    static GameManager() { _instance = new GameManager(); _instance.Start(); }
    /// <summary>
    /// Assigned only in the static constructor, so the first use of GameManager also runs Start,
    /// including loading the save and setting up audio.
    /// </summary>
    private static GameManager _instance;
    public static GameManager Instance { get { return _instance; } }


    // AUDIO
    public AudioManager AudioManager;

    // GAME LEVEL INFO
    public enum LevelType
    {
        Adventure,
        Pegasus,
        TitanBattle,
        Town,
        Endless,
        // The adventure levels are the platformer levels; UIPhraseManager reads them under this name.
        Platformer = Adventure
    }

    private LevelManager levelManager;

    /// <summary>
    /// One-based. NextLevel and the analytics in LoadLevel read these, and LoadLevel(int, int) sets
    /// actual_reign together with currentReign and currentLevel.
    /// </summary>
    public int actual_reign = 1;
    public int actual_level;
    /// <summary>
    /// Holds one entry per reign.
    /// </summary>
    private int[] lastPlayedLevel = new int[TOTAL_REIGNS];

    private MainMenuManager menuManager;

    public bool IsGamePaused;

    private int currentLevel = 1;

    public int CurrentLevel
    {
        get { return currentLevel; }
        set { currentLevel = value; }
    }

    private int currentReign = 1;

    public int CurrentReign
    {
        get { return currentReign; }
        set { currentReign = value; }
    }

    private float currentGameSpeed = 1;
    /// <summary>
    /// Set by LoadLevel, LoadLevelAsync, LoadTown or LoadTitan, and read by LoadNextLevel as the
    /// scene to load.
    /// </summary>
    private string nextLevel;

    private string[,] level_name_list;

    // Level availability
    private bool[][] mIsLevelAvailable;

    /// <summary>
    /// Order matters: the progression table and dialog array must exist before LoadData fills them,
    /// and localization and audio are set up after loading so the saved language and sound settings
    /// are applied. Default keys are only assigned when the save left them unset.
    /// </summary>
    void Start()
    {
        SteamManager.Instance.Initialize();

        flurryManager = new FlurryManager();
        flurryManager.Start();

        for (int i = 0; i < TOTAL_REIGNS; i++)
        {
            for (int j = 0; j < LEVELS_PER_REIGN; j++)
            {
                gameLevelProgression[i, j] = new LevelScore();
            }
        }

        DialogManager.InitializeLines();
        dialogLinesProgression = new bool[DialogManager.TotalDialogLines];

        // Only columns 0 to 14 of each row get a name, so columns 15 and 16 stay null. Column 13
        // is "GRUNT" in every reign, and column 14 is that reign's titan scene.
        level_name_list = new string[TOTAL_REIGNS, LEVELS_PER_REIGN];

        level_name_list[0, 0] = "R1L1";
        level_name_list[0, 1] = "R1L2";
        level_name_list[0, 2] = "R1L3";
        level_name_list[0, 3] = "R1L4";
        level_name_list[0, 4] = "R1L5";
        level_name_list[0, 5] = "R1L6";
        level_name_list[0, 6] = "R1L7";
        level_name_list[0, 7] = "R1L8";
        level_name_list[0, 8] = "R1L9";
        level_name_list[0, 9] = "R1L10";
        level_name_list[0, 10] = "R1L11";
        level_name_list[0, 11] = "R1L12";
        level_name_list[0, 12] = "R1L13";
        level_name_list[0, 13] = "GRUNT";
        level_name_list[0, 14] = "Titan1Gaga";

        level_name_list[1, 0] = "R2L1";
        level_name_list[1, 1] = "R2L2";
        level_name_list[1, 2] = "R2L3";
        level_name_list[1, 3] = "R2L4";
        level_name_list[1, 4] = "R2L5";
        level_name_list[1, 5] = "R2L6";
        level_name_list[1, 6] = "R2L7";
        level_name_list[1, 7] = "R2L8";
        level_name_list[1, 8] = "R2L9";
        level_name_list[1, 9] = "R2L10";
        level_name_list[1, 10] = "R2L11";
        level_name_list[1, 11] = "R2L12";
        level_name_list[1, 12] = "R2L13";
        level_name_list[1, 13] = "GRUNT";
        level_name_list[1, 14] = "Titan2Pitbull";

        level_name_list[2, 0] = "R3L1";
        level_name_list[2, 1] = "R3L2";
        level_name_list[2, 2] = "R3L3";
        level_name_list[2, 3] = "R3L4";
        level_name_list[2, 4] = "R3L5";
        level_name_list[2, 5] = "R3L6";
        level_name_list[2, 6] = "R3L7";
        level_name_list[2, 7] = "R3L8";
        level_name_list[2, 8] = "R3L9";
        level_name_list[2, 9] = "R3L10";
        level_name_list[2, 10] = "R3L11";
        level_name_list[2, 11] = "R3L12";
        level_name_list[2, 12] = "R3L13";
        level_name_list[2, 13] = "GRUNT";
        level_name_list[2, 14] = "Titan3Rocker";

        // Every level starts out available; ChunckInstalled can switch entries off or on again
        // later.
        mIsLevelAvailable = new bool[TOTAL_REIGNS][];
        for (int i = 0; i < TOTAL_REIGNS; ++i)
        {
            mIsLevelAvailable[i] = new bool[MAXHEROLEVEL];
            for (int j = 0; j < MAXHEROLEVEL; ++j)
            {
                mIsLevelAvailable[i][j] = true;
            }
        }

        MissionsManager.Instance.InitialValues();

        LoadGame();
        InitializeLocalization();
        InitializeAudio(false);

        if (jumpKey == KeyCode.None) jumpKey = KeyCode.Space;
        if (attackKey == KeyCode.None) attackKey = KeyCode.LeftControl;
    }

    public void InitializeLocalization()
    {
        // Any system language other than the five handled here falls back to English.
        if (CurrentLanguaje == Languajes.COUNT)
        {
            switch (Application.systemLanguage)
            {

                case SystemLanguage.English:
                    CurrentLanguaje = Languajes.English;
                    break;
                case SystemLanguage.Spanish:
                    CurrentLanguaje = Languajes.Spanish;
                    break;
                case SystemLanguage.Italian:
                    CurrentLanguaje = Languajes.Italian;
                    break;
                case SystemLanguage.German:
                    CurrentLanguaje = Languajes.German;
                    break;
                case SystemLanguage.French:
                    CurrentLanguaje = Languajes.French;
                    break;
                default:
                    CurrentLanguaje = Languajes.English;
                    break;
            }
        }

        // Maps the enum to the language name Localization uses. Any other value, COUNT included,
        // also ends up as English.
        switch (CurrentLanguaje)
        {
            case Languajes.English:
                Localization.instance.startingLanguage = "English";
                Localization.language = "English";
                break;
            case Languajes.Spanish:
                Localization.instance.startingLanguage = "Spanish";
                Localization.language = "Spanish";
                break;
            case Languajes.French:
                Localization.instance.startingLanguage = "French";
                Localization.language = "French";
                break;
            case Languajes.Italian:
                Localization.instance.startingLanguage = "Italian";
                Localization.language = "Italian";
                break;
            case Languajes.German:
                Localization.instance.startingLanguage = "German";
                Localization.language = "German";
                break;
            default:
                Localization.instance.startingLanguage = "English";
                Localization.language = "English";
                break;
        }
    }

    /// <summary>
    /// Only builds an audio manager when none is referenced or in the scene. Passing false during
    /// start-up avoids saving straight after loading.
    /// </summary>
    public void InitializeAudio(bool save)
    {
        GameObject AudioManagerObj;

        // AUDIO MANAGER
        if (AudioManager == null)
        {
            // Reuses an AudioManager already present in the scene before creating a new object.
            AudioManager = UnityEngine.Object.FindObjectOfType(typeof(AudioManager)) as AudioManager;
            if (AudioManager == null)
            {
                AudioManagerObj = new GameObject("Audio Manager");
                AudioManagerObj.AddComponent("AudioManager");
                AudioManager = AudioManagerObj.GetComponent("AudioManager") as AudioManager;
                // A newly created manager gets the stored volumes at once; UpdateAudioSettings
                // below then applies the FxOn choice.
                AudioManager.SetFxVolume(FXvolume);
                AudioManager.SetMusicVolume(MinMusicVolume, MusicVolume);
            }
        }

        UpdateAudioSettings(save);
    }

    public void UpdateAudioSettings(bool save = true)
    {
        // FxOn covers effects, the AudioManager's music volume and NGUI's UI sound volume. MusicOn
        // separately controls the MasterAudio playlists.
        if (FxOn)
        {
            AudioManager.SetFxVolume(FXvolume);
            AudioManager.SetMusicVolume(MinMusicVolume, MusicVolume);
            AudioManager.ResumeSounds();
            NGUITools.soundVolume = 1f;
        }
        else
        {
            AudioManager.SetFxVolume(0);
            AudioManager.SetMusicVolume(0, 0);
            AudioManager.PauseSounds();
            NGUITools.soundVolume = 0f;
        }
        if (Instance.MusicOn)
        {
            if (MasterAudio.Instance)
            {
                // Playlists muted earlier are resumed before the master playlist volume goes back
                // to full.
                if (MasterAudio.Instance.playlistsMuted)
                    MasterAudio.ResumeAllPlaylists();
                MasterAudio.Instance.masterPlaylistVolume = 1f;
                MasterAudio.FadeAllPlaylistsToVolume(1, 0);
            }
        }
        else
        {
            if (MasterAudio.Instance)
            {
                MasterAudio.Instance.masterPlaylistVolume = 0f;
                // Sets masterPlaylistVolume to zero every time, but fades the playlists to zero
                // only when a menu manager is registered.
                if(menuManager) MasterAudio.FadeAllPlaylistsToVolume(0, 0);
            }
        }
        // save defaults to true, so changing a setting at runtime is persisted; InitializeAudio
        // passes false while starting up.
        if (save) Instance.SaveGame();
    }

    public LevelManager LevelManager
    {
        get
        {
            return levelManager;
        }
    }

    public void RegisterLevelManager(LevelManager lvl)
    {
        levelManager = lvl;
    }

    /// <summary>
    /// Clears the reference only if the caller is the manager currently registered. A manager that
    /// a newly loaded level has already registered is therefore not dropped when the previous
    /// level's manager unregisters.
    /// </summary>
    public void UnregisterLevelManager(LevelManager lvl)
    {
        if (levelManager == lvl)
        {
            levelManager = null;
        }
    }

    /// <summary>
    /// Needs a registered LevelManager; with none, levelManager is null and this throws a
    /// NullReferenceException.
    /// </summary>
    public int GetFoundVinyls()
    {
        return levelManager.Score.VinylsCollected;
    }

    public MainMenuManager MenuManager
    {
        get { return menuManager; }
        set { menuManager = value; }
    }

    public MissionCategories MissionCategories
    {
        get { return MissionsManager.Instance.missionCategories; }
    }
    public void RegisterMissionCategories(MissionCategories missions)
    {
        if (MissionsManager.Instance.missionCategories == null)
        {
            MissionsManager.Instance.missionCategories = missions;
        }
        else
        {
            MissionsManager.Instance.missionCategories = missions;
        }
    }

    public void UnregisterMissionCategories(MissionCategories missions)
    {
        // Same rule as UnregisterLevelManager: the categories are cleared only when the caller
        // passes the instance currently held.
        if (MissionsManager.Instance.missionCategories == missions)
        {
            MissionsManager.Instance.missionCategories = null;
        }
    }

    public int[] LastPlayedLevel
    {
        get { return lastPlayedLevel; }

        set { lastPlayedLevel = value; }
    }

    public void LoadLevel(int _reign, int _level)
    {
        currentLevel = _level;
        currentReign = _reign;
        actual_reign = _reign;

        // Level 0 or below goes to the reign's town, and level 14 goes to the reign's titan fight.
        if (_level <= 0) LoadTown();
        else if (_level == 14) LoadTitan();
        else
        {
            // Looks up the one-based level in the name table: LoadLevel(2, 5) reads
            // level_name_list[1, 4], which is "R2L5". The town and titan branches above leave
            // actual_level unchanged.
            string newLevel = level_name_list[_reign - 1, _level - 1];
            actual_level = _level;
            LoadLevel(newLevel);
        }
    }

    public AsyncOperation LoadLevelAsync(int _reign, int _level)
    {
        currentLevel = _level;
        currentReign = _reign;
        actual_reign = _reign;
        AsyncOperation unloadAssets = Resources.UnloadUnusedAssets();

        // Level 0 or below and level 16 go through the loading screen and fall through to return
        // null, so callers must accept a null AsyncOperation.
        if (_level <= 0)
            LoadTown();
        else if (_level == 16)
            LoadTitan();
        else
        {
            // Every other level is taken from the name table: (1, 14) gives "GRUNT" and (1, 15)
            // gives "Titan1Gaga".
            string newLevel = level_name_list[_reign - 1, _level - 1];
            actual_level = _level;
            return LoadLevelAsync(newLevel);
        }
        return null;
    }

    public AsyncOperation LoadPegasusLevel()
    {
        string scene = "P_R1L11";
        AsyncOperation unloadAssets = Resources.UnloadUnusedAssets();

        scene = "NEW PEGASUS SCENE";
        // The achievement is recorded as soon as the load starts, before the scene has finished
        // loading.
        AchievementManager.RidePegasus();
        return Application.LoadLevelAsync(scene);
    }

    public AsyncOperation LoadSplash()
    {
        string scene = "EmptySplash";
        AsyncOperation unloadAssets = Resources.UnloadUnusedAssets();

        return Application.LoadLevelAsync(scene);
    }

    public void LoadLevel(string level)
    {
        // This method opens only "GenericLoadingScreen"; LoadNextLevel later loads the scene
        // stored in nextLevel.
        nextLevel = level;

        if (IsGamePaused)
        {
            // Resuming sets Time.timeScale back to 1, so the new scene does not start frozen.
            ResumeGame();
        }
        flurryManager.SendEvent("load level: " + level);
        var flurryEvent = new Dictionary<string, string>();
        flurryEvent.Add("Level", actual_level.ToString());
        flurryEvent.Add("World", actual_reign.ToString());
        flurryEvent.Add("Retry", retry.ToString());
        flurryManager.SendEvent("LEVEL LOAD", flurryEvent);
        // retry is sent with this load and then cleared, so setting it marks only the next load.
        retry = false;

        Application.LoadLevel("GenericLoadingScreen");
    }

    public AsyncOperation LoadLevelAsync(string level)
    {
        
        nextLevel = level;

        if (IsGamePaused)
        {
            ResumeGame();
        }
        flurryManager.SendEvent("load level: " + level);
        var flurryEvent = new Dictionary<string, string>();
        flurryEvent.Add("Level", actual_level.ToString());
        flurryEvent.Add("World", actual_reign.ToString());
        flurryEvent.Add("Retry", retry.ToString());
        flurryManager.SendEvent("LEVEL LOAD", flurryEvent);
        retry = false;
        // Forces a garbage collection before the load. Unlike LoadLevel(string), this overload
        // loads the target scene directly, without the loading screen.
        GC.Collect();

        return Application.LoadLevelAsync(level);
    }

    public void LoadTitan()
    {
        Debug.Log("LOAD TITAN: " + actual_reign);
        // For a reign outside 1 to 3, nextLevel keeps whatever it held before.
        if (actual_reign == 1)
        {
            nextLevel = "Titan1Gaga";
        }
        else if (actual_reign == 2)
        {
            nextLevel = "Titan2Pitbull";
        }
        else if (actual_reign == 3)
        {
            nextLevel = "Titan3Rocker";
        }

        if (IsGamePaused)
        {
            ResumeGame();
        }

        Application.LoadLevel("GenericLoadingScreen");
    }

    public void LoadTown()
    {
        Debug.Log("LOAD TOWN: " + actual_reign);
        // For a reign outside 1 to 3, nextLevel keeps whatever it held before.
        if (actual_reign == 1)
        {
            nextLevel = "Town1";
        }
        else if (actual_reign == 2)
        {
            nextLevel = "Town2";
        }
        else if (actual_reign == 3)
        {
            nextLevel = "Town3";
        }

        if (IsGamePaused)
        {
            ResumeGame();
        }

        Application.LoadLevel("GenericLoadingScreen");
    }

    public void NextLevel()
    {
        Debug.Log("LOADING PRE: " + actual_reign + "." + actual_level);
        // Moves to the next level of the same reign; after level 13 of reign 1, it continues at
        // level 1 of reign 2. currentLevel and currentReign are not updated here.
        actual_level++;

        if (actual_reign == 1 && actual_level == 14)
        {
            actual_reign++;
            actual_level = 1;
        }
        else if (actual_reign == 2 && actual_level == 14)
        {
            actual_reign = 1;
            actual_level = 1;
        }

        Debug.Log("LOADING: " + actual_reign + "." + actual_level);
        // Worked case: reign 1 level 3 becomes level 4, which loads "R1L4" through the loading
        // screen.
        string newLevel = level_name_list[actual_reign - 1, actual_level - 1];
        GameManager.Instance.LoadLevel(newLevel);
    }

    public IEnumerator LoadNextLevel()
    {
        // A high background priority makes loading finish sooner, at the cost of frame rate while
        // it runs.
        Application.backgroundLoadingPriority = ThreadPriority.High;
        // Keeps yielding the operation while it exists and is not done; a null operation ends the
        // loop at once.
        for (AsyncOperation op = Application.LoadLevelAsync(nextLevel); op != null && !op.isDone; )
        {
            yield return op;
        }
    }

    public void PauseGame()
    {
        flurryManager.SendEvent("Game Paused");

        IsGamePaused = true;
        AudioManager.PauseSounds();
        // A timeScale of 0 stops time-based updates until ResumeGame sets it back to 1.
        Time.timeScale = 0;

    }
    
    public void ResumeGame()
    {
        flurryManager.SendEvent("Game Resumed");

        AudioManager.ResumeSounds();
        IsGamePaused = false;
        // Clears the input axes, so a key held during the pause is not read as new input after
        // resuming.
        Input.ResetInputAxes();
        currentGameSpeed = 1.0f;
        Time.timeScale = currentGameSpeed;
    }
    
    public void SaveGame()
    {
        PlayerProgression.SaveData();
    }
    
    public void LoadGame()
    {
        //HACK to reduce the speed of the game at retrieving player data
        double dummy = 10000000;
        for (int i = 0; i <= dummy; i++, i++)
        {
            //do nothing
        }


        PlayerProgression.LoadData();
    }

    /// <summary>
    /// Returns true if any weapon or helmet whose required level in StoreManager's tables the hero
    /// has reached is still unmarked. For example, at hero level 3, a weapon that needs level 2 and
    /// has a false flag makes the result true.
    /// </summary>
    public bool CheckItemToShow()
    {
        bool show = false;
        for (int i = 0; i < LEVELS_PER_REIGN; i++)
        {
            if (weaponShown[i] == false && heroLevel >= StoreManager.WeaponponLevel[(WeaponTypes)i])
            {
                show = true;
            }
        }
        for (int i2 = 0; i2 < 12; i2++)
        {
            if (helmetShown[i2] == false && heroLevel >= StoreManager.HelmetLevel[(HelmetTypes)i2])
            {
                show = true;
            }
        }

        return show;
    }

    public void SetWeaponShown(int id)
    {
        // Saves only when the flag actually changes, so repeated calls do not rewrite the save.
        if (!weaponShown[id])
        {
            weaponShown[id] = true;
            SaveGame();
        }

    }
    public void SetHelmetShown(int id)
    {
        if (!helmetShown[id])
        {
            helmetShown[id] = true;
            SaveGame();
        }
    }

    /// <summary>
    /// Counts levels 1 to 15 of the one-based world that are completed, have all vinyls and are
    /// intact. The world counts as perfect only when all 15 pass.
    /// </summary>
    public bool IsWorldPerfect(int WorldID)
    {
        bool perfectWorld = false;

        int numCompleted = 0;
        for (int i = 0; i < MAXHEROLEVEL; i++)
        {
            LevelScore l = Instance.GetLevelScore(WorldID, i + 1);
            if (l.Completed && l.AllVinyls && l.Intact)
            {
                numCompleted++;
            }
        }

        if(numCompleted >= MAXHEROLEVEL)
        {
            perfectWorld = true;
        }

        return perfectWorld;
    }

    public LevelScore GetBestCurrentLevelScore()
    {
        return GetLevelScore(currentReign, currentLevel);
    }

    /// <summary>
    /// Levels below 1 are clamped to 1, so GetLevelScore(2, 0) returns reign 2 level 1; the reign
    /// is not checked.
    /// </summary>
    public LevelScore GetLevelScore(int _reign, int _level)
    {
        if (_level < 1)
            _level = 1;

        return gameLevelProgression[_reign - 1, _level - 1];
    }

    /// <summary>
    /// Returns one past the highest level that is completed and has a nonzero vinyl count, scanning
    /// all 17 slots without stopping at gaps. With levels 1 to 3 completed the result is 4; with
    /// none it is 1.
    /// </summary>
    public int GetLastLevelUnlocked(int reign)
    {
        int last = 0;

        for (int i = 0; i < LEVELS_PER_REIGN; i++)
        {
                       if (gameLevelProgression[reign - 1, i].VinylsInLevel != 0 && gameLevelProgression[reign - 1, i].Completed)
                {
                    last = i + 1;
                }
            }

        last += 1;
        return last;
    }

    /// <summary>
    /// Both arguments are one-based. Level 14 reads index 13, which ChunckInstalled sets for all
    /// reigns together.
    /// </summary>
    public bool IsLevelAvailable(int _reign, int _level)
    {
        return mIsLevelAvailable[_reign - 1][_level - 1];
    }

    public void ChunckInstalled(uint chunckNumber, bool installed)
    {
        // Only ids from 107 to 149 change anything. After subtracting 107, offset 7 sets level 14
        // in all three reigns. Larger offsets move down by one, are split into rows of 14, and
        // column 13 becomes 14. Traces: 115 gives 8, then 7, which is reign 1 column 7; 121 gives
        // 14, then 13, which is moved to column 14; 149 gives reign 3 column 14.
        if (chunckNumber >= 107 && chunckNumber <= (149))
        {
            chunckNumber -= 107;

            if (chunckNumber == 7)
            {
                mIsLevelAvailable[0][13] = installed;
                mIsLevelAvailable[1][13] = installed;
                mIsLevelAvailable[2][13] = installed;
            }
            else
            {
                if (chunckNumber > 7) --chunckNumber;
                var row = chunckNumber / 14;
                var col = chunckNumber % 14;
                if (col == 13) col = 14;

                mIsLevelAvailable[row][col] = installed;
            }
        }
    }

    public void SaveCurrentLevelInfo(LevelScore newScore)
    {
        // Uses currentReign and CurrentLevel, which LoadLevel and LoadLevelAsync set from their
        // arguments.
        SaveLevelInfo(newScore, Instance.currentReign, Instance.CurrentLevel);
    }

    public void SaveLevelInfo(LevelScore newScore, int reign, int level)
    {
        // Replaces the stored score outright, without comparing it to the previous best, then
        // saves at once.
        gameLevelProgression[reign - 1, level - 1] = newScore;

        SaveGame();
    }

    public void EraseSave()
    {
        PlayerProgression.EraseSave();
    }
}
