using UnityEngine;
using System.Collections;

/// <summary>
/// Class UIPhraseManager.
/// Controls the display and hiding of the phrase tweens shown above Perseo.
/// </summary>

public class UIPhraseManager : MonoBehaviour 
{
    #region Public Variables
    public float perseoDelta = 30.0f;
    public UITweener[] PhraseTweens;
    #endregion

    #region Private Variables
    private Transform perseoTransform;
    private CameraController cameraController;  // Camera Controller

    private Vector3 perseoPos;                  // To store the position.
    private bool gamePaused = false;            // If game has been paused
    private bool showingPhrase = false;           // If a phrase is being displayed.

    #endregion

    #region Unity LifeCycle
    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start()
    {
        
    }

    /// <summary>
    /// Called when the component is enabled.
    /// </summary>
	void OnEnable()
    {
        // Looked up once, by level type. Other level types leave it null, and Update then does
        // nothing.
        if(perseoTransform == null)
        {
            if (GameManager.Instance.LevelManager.CurrentLevelType == GameManager.LevelType.Platformer)
            {
                perseoTransform = GameManager.Instance.LevelManager.GetCharController().transform;
            }
            else if (GameManager.Instance.LevelManager.CurrentLevelType == GameManager.LevelType.Pegasus)
            {
                perseoTransform = GameManager.Instance.LevelManager.GetPegasusController().transform;
            }
        }
    }

    /// <summary>
    /// Update this instance. Set's the phrase pos to be over Perseu and also detects changed in the game pause state.
    /// </summary>
    void Update()
    {
        if (perseoTransform == null)
        {
            return;
        }

        if (GameManager.Instance.LevelManager)
        {
            if(GameManager.Instance.LevelManager.GetCharController() != null)
            {
                if (!cameraController)
                {
                    // Searched for on each frame until found.
                    cameraController = FindObjectOfType(typeof(CameraController)) as CameraController;
                }

                // Calculate the location where the phrase should be displayed. (Above perseo)
                if (cameraController)
                {
                    // The player's screen position becomes a point for the UI camera, flattened to
                    // z 0 and raised by perseoDelta.
                    perseoPos = UICamera.mainCamera.ScreenToWorldPoint(cameraController.GetPlayerScreenPos());
                    perseoPos.z = 0;
                    perseoPos.y += perseoDelta;

                    transform.position = perseoPos;
                }
            }

            // Detect when the game has been paused to get rid of the phrase
            if (GameManager.Instance.IsGamePaused && !gamePaused)
            {
                gamePaused = true;
                HideAll();
            }

            if (!GameManager.Instance.IsGamePaused && gamePaused)
            {
                gamePaused = false;
            }
        }
    }
	#endregion

    #region Public Methods
    /// <summary>
    /// Displays the correct phrase by id.
    /// </summary>
    /// <param name="id">ID of the phrase in the list</param>
    public bool ShowPhrase(int id)
    {
        // Refused in Pegasus levels and while a phrase is showing; the caller gets false.
        if (GameManager.Instance.LevelManager.CurrentLevelType == GameManager.LevelType.Pegasus || showingPhrase)
        {
            return false;
        }
        
        showingPhrase = true;
		// id is 1-based: id 1 shows PhraseTweens[0].
		PhraseTweens[id - 1].gameObject.SetActive(true);
        PhraseTweens[id-1].PlayForward();


        // Start the Coroutine to hide the phrase after a short delay.
        StopAllCoroutines();
        StartCoroutine(DelayedHide());
        return true;
    }

    /// <summary>
    /// Hides all phrases.
    /// </summary>
    public void HideAll()
    {
        // Objects are deactivated at once, without waiting for the reverse tween.
        showingPhrase = false;
        for (int i = 0; i < PhraseTweens.Length; ++i)
        {
            PhraseTweens[i].PlayReverse();
			PhraseTweens [i].gameObject.SetActive (false);
        }
    }

    private IEnumerator DelayedHide()
    {
        // A phrase stays 0.7 s, then gets 0.4 s to play out its reverse before deactivation. A
        // ShowPhrase in between cancels this coroutine.
        yield return new WaitForSeconds(0.7f);

        showingPhrase = false;

        for (int i = 0; i < PhraseTweens.Length; ++i)
        {
            PhraseTweens[i].PlayReverse();
        }
        yield return new WaitForSeconds(0.4f);
        for (int i = 0; i < PhraseTweens.Length; ++i)
        {
			PhraseTweens[i].gameObject.SetActive(false);
        }
    }
    #endregion
}
