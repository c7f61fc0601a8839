using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One per level scene. It is GameManager's level manager while it lives, keeps this run's score, puts the level
/// objects back to their start state when play starts, readies the player, and keeps the best score when the
/// level is finished.
/// </summary>
public class LevelManager : MonoBehaviour
{
    public GameManager.LevelType CurrentLevelType = GameManager.LevelType.Platformer;

    // Set when the Zeus consumable is used for this run; without it the "JumperEnemy" enemies are removed.
    public bool zeus_used;

    // Shared by the minions so that deaths with EnemyDeathDirection.Rand alternate front and back.
    public bool EnemyDieFront;

    private LevelScore score = new LevelScore();
    private bool endLevel;
    private bool playerAlive = true;
    private float startTime;
    private List<GameObject> levelObjects = new List<GameObject>();
    private CharController charController;
    private PegasusController pegasusController;

    // The HUD medals' sprite names when a level first started; the HUD is on the menu root, which outlives the levels.
    private static string[] startMedals;

    public LevelScore Score
    {
        get { return score; }
    }

    public bool EndLevel
    {
        get { return endLevel; }
    }

    void Awake()
    {
        GameManager.Instance.RegisterLevelManager(this);
    }

    void OnDestroy()
    {
        GameManager.Instance.UnregisterLevelManager(this);
    }

    /// <summary>
    /// Each level object registers once; a reset registers it again, which is ignored.
    /// </summary>
    public void RegisterGameObject(GameObject go)
    {
        if (!levelObjects.Contains(go))
        {
            levelObjects.Add(go);
        }
    }

    /// <summary>
    /// Starts the run: a fresh score for the level's vinyls, the level objects back to their start state, the
    /// per-level mission counters cleared, the HUD medals as they were and their effects hidden, and the player alive
    /// and armoured.
    /// </summary>
    public void PrepareStartLevel()
    {
        score = new LevelScore();
        score.Intact = true;
        score.VinylsInLevel = CountVinyls();
        endLevel = false;
        playerAlive = true;
        startTime = Time.time;

        // Each object registers again from its ResetState, so the list is rebuilt as they reset.
        List<GameObject> objects = levelObjects;
        levelObjects = new List<GameObject>();
        foreach (GameObject go in objects)
        {
            if (go != null)
            {
                go.SetActive(true);
                go.SendMessage("ResetState", SendMessageOptions.DontRequireReceiver);
            }
        }

        GameManager.Instance.Armored = true;
        MissionsManager.Instance.ResetLevelMissionstatus();
        if (GameManager.Instance.MenuManager)
        {
            MainMenuManager menu = GameManager.Instance.MenuManager;
            if (startMedals == null)
            {
                startMedals = System.Array.ConvertAll(menu.InGameMedals, medal => medal.spriteName);
            }
            for (int i = 0; i < startMedals.Length; i++)
            {
                menu.InGameMedals[i].spriteName = startMedals[i];
                menu.InGameMedalsFx[i].SetActive(false);
            }
        }
        if (GetCharController() != null)
        {
            GetCharController().PrepareStartLevel();
        }
    }

    /// <summary>
    /// The vinyls in the scene, and those the vessels keep hidden under this manager until they break.
    /// </summary>
    private int CountVinyls()
    {
        List<Vinyl> vinyls = new List<Vinyl>();
        foreach (Vinyl v in FindObjectsOfType(typeof(Vinyl)))
        {
            vinyls.Add(v);
        }
        foreach (Vinyl v in GetComponentsInChildren<Vinyl>(true))
        {
            if (!vinyls.Contains(v))
            {
                vinyls.Add(v);
            }
        }
        return vinyls.Count;
    }

    public void CheckVinylCompletion()
    {
        if (score.VinylsInLevel > 0 && score.VinylsCollected >= score.VinylsInLevel)
        {
            score.AllVinyls = true;
        }
    }

    public void PlayerDied()
    {
        playerAlive = false;
    }

    public bool IsPlayerAlive()
    {
        return playerAlive;
    }

    /// <summary>
    /// Ends the run and stops the player. A finished level merges this run into the best score, as the boss
    /// fights do: flags are only added, the time only replaced by a lower one; then it is saved.
    /// </summary>
    public void PrepareEndLevel()
    {
        endLevel = true;
        score.SetScoretime(Time.time - startTime);

        if (GetCharController() != null)
        {
            GetCharController().PrepareEndLevel();
        }
        if (GetPegasusController() != null)
        {
            GetPegasusController().PrepareEndLevel();
        }

        if (!score.Completed)
        {
            return;
        }

        LevelScore best = GameManager.Instance.GetBestCurrentLevelScore();
        best.Completed = true;
        best.VinylsInLevel = score.VinylsInLevel;
        if (score.TotalTime < best.TotalTime)
        {
            best.SetScoretime(score.TotalTime);
        }
        if (score.VinylsCollected > best.VinylsCollected)
        {
            best.VinylsCollected = score.VinylsCollected;
        }
        if (score.AllVinyls)
        {
            best.AllVinyls = true;
        }
        if (score.Intact)
        {
            best.Intact = true;
        }
        if (score.PegasusFound)
        {
            best.PegasusFound = true;
        }

        GameManager.Instance.SaveCurrentLevelInfo(best);
        AchievementManager.XLevelCompleted();
    }

    public CharController GetCharController()
    {
        if (charController == null)
        {
            charController = FindObjectOfType(typeof(CharController)) as CharController;
        }
        return charController;
    }

    public PegasusController GetPegasusController()
    {
        if (pegasusController == null)
        {
            pegasusController = FindObjectOfType(typeof(PegasusController)) as PegasusController;
        }
        return pegasusController;
    }

    /// <summary>
    /// The distance the Pegasus flew in this run.
    /// </summary>
    public int GetPegasusMeters()
    {
        return GetPegasusController() == null ? 0 : (int)GetPegasusController().distance;
    }
}
