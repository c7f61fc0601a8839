/*
 * Drives the game's user interface as one instance kept across scene loads: it shows the splash,
 * reign selection, level map, store, dialog, missions, pause, retry and end-level windows, and
 * starts asynchronous world, level, splash and Pegasus loads that Update polls until they finish.
 * LoadingWorldTweened and LoadingLevelTweened start the loads, and FinishedLoadingWorld and
 * FinishedLoadingLevel pick the next window and find the new scene's controllers. During play
 * Update forwards jump, attack and boost input, mirrors the vinyl count and switches to the retry
 * or end-level screens. Notification messages and completed missions wait in two queues, each
 * drained by a coroutine, and only one pop-up is visible at a time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class MainMenuManager : MonoBehaviour
{
	public GameObject loaded_level;

	public GameObject splashBackground;
	public GameObject AUDIO;
	public UIWindow SplashScreenPanel;
	public Animation cameraIntroanimation;
	public TweenAlpha tweenfadeinicial;
	public UIWindow SelectReignPanel;
	public UIWindow LoadingWorldPanel;
	public UIWindow LoadingWorldPanelDefault;
	public SelectLevelWindow SelectLevelPanel;
	public UIWindow LoadingLevelPanel;
	
	public UIWindow InGamePanel;
	public UIWindow PausePanel;
	public UIWindow PausePanelOuendan;
	public UIWindow EndLevelPanel;
	public EndLevelWindow EndLevelOuendanPanel;
	public MissionsWindow MissionsPanel;
	public MissionCard MissionPopUp;
	public TutorialPegasus TutorialPegasusPanel;
	public OutroWindow OutroPanel;

	public UIWindow SavePopUp;
	
	public UIWindow ControlerLost;
	public UIWindow UserLost;

	public Color MenuAmbientLight;

	public NotificationPopUp NotificationWindow;
	public DialogWindow DialogPanel;
	
	public UIWindow RetryPanel;
	public EndLevelPegasus PegasusEndLevelPanel;
	public StoreManager StorePanel;
		
	public UIWindow FadePanelBlack;
	public UIWindow FadePanelWhite;
	public UILabel currentTotalVinyls;
	
	public GameObject PauseButton;

	public UISprite[] InGameMedals;
	public GameObject[] InGameMedalsFx;
	

	/// <summary>
	/// Each Load method assigns this in the same call that raises loading, and Update reads isDone
	/// only while loading is true.
	/// </summary>
	private AsyncOperation load_response;

	/// <summary>
	/// Reign number used for the world scene and the loading-screen prefab; LoadWorld and
	/// LoadSelectedWorld treat values other than 2 or 3 as world 1.
	/// </summary>
	private int world_to_load = 1;
	/// <summary>
	/// Level picked on the map; it reaches GameManager's current level and the reign's last-played
	/// slot only when PlaySelectedLevel runs.
	/// </summary>
	private int level_selected = 1;

    /// <summary>
    /// Phase flag for LoadingLevelTweened: true means the next call starts a load, false means it
    /// hands over control; every call flips it.
    /// </summary>
    private bool pre_loading = true;
	/// <summary>
	/// True from the start of an async load until Update sees it done and hides the loading window
	/// that is up.
	/// </summary>
	public bool loading = false;
	/// <summary>
	/// Pegasus mode: Update then drives boost instead of jump and attack, and the end of a level
	/// leads to the Pegasus end screen.
	/// </summary>
	private bool pegasus = false;

	/// <summary>
	/// The UIWindow two levels above MissionPopUp, found in Start; both pop-up queues and several
	/// screens read its active state or set its alpha.
	/// </summary>
	private UIWindow missionPopUpWindow;
	/// <summary>
	/// Pending mission cards; ShowMissionPopUp skips a mission that is already waiting.
	/// </summary>
	private Queue missionsToShow = new Queue();
	private Queue messagesToShow = new Queue();
	/// <summary>
	/// True while the matching drain coroutine runs, so a second one is not started.
	/// </summary>
	private bool showingMissions = false;
	private bool showingMessages = false;

	private MenuManager3D mMGR3D;


	public bool IsPegasus
	{
		get 
		{
			return pegasus;
		}
	}
	
	/// <summary>
	/// Found in the scene on first read and cached; a destroyed cached object compares equal to
	/// null in Unity, so the next read searches again.
	/// </summary>
	public MenuManager3D menuManager3D
	{
		get
		{
			if(mMGR3D == null)
			{
				mMGR3D = FindObjectOfType(typeof(MenuManager3D)) as MenuManager3D;
			}
			return mMGR3D;
		}
		set
		{
			mMGR3D = value;
		}
	}

	public selectLevelManager selectLM;

	public AudioClip ClipConfirm;
	public AudioClip ClipCancel;
	public AudioClip ClipUnlock;

	public Vector3 _________________________________________;
	[HideInInspector]
	public CharController cController = null;
	[HideInInspector]
	public PegasusController pController = null;
	[HideInInspector]
	public LevelManager levelManager = null;
	[HideInInspector]
	public TitanManager titanManager = null;
	[HideInInspector]
	public Dialog CurrentDialog = null;
	
	/// <summary>
	/// Last vinyl count written to the label; Update replays the scale animation only when the
	/// score differs from it.
	/// </summary>
	private int inGameVinylsTotal = 0;
	
	/// <summary>
	/// Marks the end of a level as handled so Update does not call the end-level methods again
	/// every frame; level loads, world loads and retries clear it.
	/// </summary>
	private bool loadingEndLevel = false;
	
	private FxEmitter emitter;
	
	/// <summary>
	/// Hides the debug label and OffTV object; if GameManager already holds a menu manager, this
	/// copy destroys its parent hierarchy so the earlier instance keeps serving.
	/// </summary>
	void Awake()
	{
		DebugModeLabel.SetActive(false);
		OffTV.SetActive(false);
		
		if(GameManager.Instance.MenuManager != null)		
		{
			Destroy(this.transform.parent.gameObject);
			return;
		}
	}


	public bool ShowPauseIfPossible;

	public GameObject DebugModeLabel;
	public GameObject OffTV;
	
	/// <summary>
	/// Keeps the parent alive across scene loads, registers with GameManager, finds the mission
	/// pop-up window and subscribes before starting the splash sequence.
	/// </summary>
	void Start ()
	{
		DontDestroyOnLoad(transform.parent.gameObject);
		NGUITools.SetActiveSelf(PauseButton, false);
		GameManager.Instance.MenuManager = this;
		
		missionPopUpWindow = MissionPopUp.transform.parent.parent.GetComponent< UIWindow >();
		
		// Completed missions are queued from here on; OnDestroy removes the handler.
		MissionsManager.OnMissionCompleted += ShowMissionPopUp;
		emitter = GetComponent<FxEmitter>();
		
		StartGame();
		
		
		Screen.showCursor = true;
	}


	/// <summary>
	/// Turns on audio, starts the intro camera and first fade, then fades the splash screen in.
	/// </summary>
	public void StartGame ()
	{
		AUDIO.SetActive(true);
		GameManager.Instance.UpdateAudioSettings(false);
		splashBackground.SetActive(true);
		cameraIntroanimation.Play();
		tweenfadeinicial.enabled = true;
		StartCoroutine(FadeToScreen(SplashScreenPanel));
	}

	/// <summary>
	/// When set, world and level loads load the splash instead, and FinishedLoadingWorld shows the
	/// splash screen and clears it.
	/// </summary>
	bool showSplash=false;

	public bool ShowSplash
	{
		get
		{
			return showSplash;
		}
	}

	
	/// <summary>
	/// Deactivates and immediately destroys this manager, then reloads scene 0 with time scale back
	/// at 1.
	/// </summary>
	public void ResetSplash ()
	{
		transform.parent.gameObject.SetActive (false);
		DestroyImmediate(gameObject);
		Application.LoadLevel (0);

		Time.timeScale = 1;

		
	}
	
	/// <summary>
	/// Leaves the game panels with full pop-up opacity and a visible cursor, then goes to world 1,
	/// loading it only if another scene is current.
	/// </summary>
	public void Restart ()
	{

		PausePanel.Hide ();
		InGamePanel.Hide ();
	
		Screen.showCursor = true;
		NotificationWindow.GetComponent<UIPanel>().alpha = 1f;
		missionPopUpWindow.GetComponent<UIPanel>().alpha = 1f;

		SelectReignPanel.Hide ();
		LoadWorld1 ();
	}


	public FxEmitter GetFxEmitteR()
	{
		return emitter;
	}


	/// <summary>
	/// True while either pop-up window is visible or anything is still queued.
	/// </summary>
	public bool IsShowingPopUps()
	{
		return NotificationWindow.gameObject.activeSelf || missionPopUpWindow.gameObject.activeSelf || messagesToShow.Count > 0 || missionsToShow.Count > 0;
	}
	
	/// <summary>
	/// If this is set while the notification window is hidden, the message drain dequeues the
	/// waiting message without showing it.
	/// </summary>
	private bool showingWeaponPopUp = false;

	/// <summary>
	/// Equal strings are queued again, unlike missions.
	/// </summary>
	public void ShowMessagePopUp(string message)
	{
		messagesToShow.Enqueue(message);

		// Only one drain coroutine runs at a time; a running loop will pick up the new message.
		if(!showingMessages)
		{
			StartCoroutine(ShowNotificationPopUps());
		}
	}

	string WeaponMessage = string.Empty;

	/// <summary>
	/// Shows the weapon notification at once, outside the message queue and its timing;
	/// HideWeaponPupUp clears the state and hides it.
	/// </summary>
	public void ShowMessagePopUp(string message, WeaponTypes Weapon)
	{
		WeaponMessage = message;
		showingWeaponPopUp = true;
		
		NotificationWindow.Message.text = WeaponMessage;
		NotificationWindow.Show(Weapon);
	}

	public void HideWeaponPupUp()
	{
		// Does nothing outside play mode.
		if(!Application.isPlaying)
			return;
		showingWeaponPopUp = false;
		
		WeaponMessage = string.Empty;
		
		if(NotificationWindow.IsActive)
		{
			NotificationWindow.Hide();
		}
	}

	public void ShowSaveIcon()
	{
		SavePopUp.Show();		
	}

	public void HideSaveIcon()
	{
		SavePopUp.Hide();
	}

	public void ShowControllerLost()
	{
		
			// The user-lost window takes priority, so nothing is shown while it is up.
			if(!UserLost.gameObject.activeSelf)
			{
				ControlerLost.Show();
				showPause();
			}
		
	}
	
	/// <summary>
	/// A visible controller-lost window is replaced without another pause request; otherwise pause
	/// is requested and the window shown unless it is already up.
	/// </summary>
	public void ShowUserLost()
	{
		if(ControlerLost.gameObject.activeSelf)
		{
			NGUITools.SetActive(ControlerLost.gameObject, false);
			UserLost.Show();
		}
		else
		if(!UserLost.gameObject.activeSelf)
		{
			showPause();
			UserLost.Show();
		}
	}
	
	public void ShowMissionPopUp(Mission m)
	{
		// Queue.Contains compares with Equals, so a mission completed twice before display yields
		// one card.
		if (!missionsToShow.Contains(m))
		{
			missionsToShow.Enqueue(m);
		}
		
		if(!showingMissions)
		{
			StartCoroutine(ShowPopUps());
		}
	}

	/// <summary>
	/// Waits in 2-second steps while either pop-up is visible, so cards and messages never overlap;
	/// each shown message takes 3 seconds plus a 4-second gap. The message stays at the head until
	/// its display ends, keeping IsShowingPopUps true. Example: three messages with nothing visible
	/// start at 0, 7 and 14 seconds and the loop ends at 21.
	/// </summary>
	public IEnumerator ShowNotificationPopUps()
	{
		showingMessages = true;
		while (messagesToShow.Count > 0)
		{
			
			if(!missionPopUpWindow.gameObject.activeSelf
			   && !NotificationWindow.gameObject.activeSelf)
			{
			
				
				GameManager.Instance.AudioManager.PlayFX(emitter, "Notification");
				
				string m = (string)messagesToShow.Peek();
				
				NotificationWindow.Message.text = m;
				
				if(!showingWeaponPopUp)
				{
					NotificationWindow.Show();
					yield return new WaitForSeconds(3);
					NotificationWindow.Hide();
					yield return new WaitForSeconds(4);
				}
				
				if (messagesToShow.Count > 0)
				{
					messagesToShow.Dequeue();
				}
				
			}
			else
			{
				yield return new WaitForSeconds(2);
			}
		}
		showingMessages = false;
	}

	/// <summary>
	/// Uses the same gating as the message drain; a card is visible 3 seconds, dequeued a second
	/// later, then 3 more seconds pass, so cards start 7 seconds apart.
	/// </summary>
	public IEnumerator ShowPopUps()
	{
		showingMissions = true;
		while (missionsToShow.Count > 0)
		{
			
			if(!NotificationWindow.gameObject.activeSelf
			   && !missionPopUpWindow.gameObject.activeSelf)
			{
				Mission m = (Mission)missionsToShow.Peek();
				
				MissionPopUp.SetCardInfo(m);
				MissionPopUp.SkipAnim();
				
				GameManager.Instance.AudioManager.PlayFX(emitter, "Notification");
				
				missionPopUpWindow.Show();
				yield return new WaitForSeconds(3);
				missionPopUpWindow.Hide();
				yield return new WaitForSeconds(1);
				missionsToShow.Dequeue();
				
				yield return new WaitForSeconds(3);
			}
			else
			{
				yield return new WaitForSeconds(2);
			}
		}
		showingMissions = false;
	}

	public IEnumerator ShowHideWindow (UIWindow window, float delay)
	{
		window.Show ();
		yield return new WaitForSeconds (delay);
		window.Hide ();
	}

	/// <summary>
	/// The black fade stays 0.6 seconds before the target window is shown and the fade hidden; the
	/// store also opens its vinyl view when ShowStoreVinyls set m_ShowVinyls.
	/// </summary>
	public IEnumerator FadeToScreen (UIWindow newWindow)
	{
		
		FadePanelBlack.Show ();
		
		yield return new WaitForSeconds (0.5f);
		
		yield return new WaitForSeconds (0.1f);
		
		
		newWindow.Show ();
		if(newWindow is StoreManager && m_ShowVinyls)
		{
			((StoreManager)newWindow).ShowVinyls();
		}
		
		FadePanelBlack.Hide ();
	}

	public IEnumerator FadeToBlack ()
	{
		
		FadePanelBlack.Show ();
		
		yield return new WaitForSeconds (0.5f);
		
		yield return new WaitForSeconds (0.1f);
		
		FadePanelBlack.Hide ();
	}

	/// <summary>
	/// The white panel stays for duration plus 0.3 seconds; 0.5 gives 0.8 seconds.
	/// </summary>
	public IEnumerator FadeFlashWhite (float duration)
	{
		FadePanelWhite.Show ();
		yield return new WaitForSeconds (0.3f);
		yield return new WaitForSeconds (duration);
		FadePanelWhite.Hide ();
	}
	
	public IEnumerator ShowDelayedWindow (UIWindow newWindow, float delay)
	{
		
		yield return new WaitForSeconds (delay);
		
		newWindow.Show ();
		
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		SteamManager.Instance.Update();
		
		// Keeps the paused flag in step with the time scale: normal speed means not paused.
		if (Time.timeScale == 1 && GameManager.Instance.IsGamePaused)
			GameManager.Instance.IsGamePaused = false;
		
		if (Input.GetMouseButton(0) || Input.GetMouseButton(1))
			GameManager.Instance.LastInput = 1;
		
		// While loading, the world window is checked when assigned and active, otherwise the level
		// window.
		if (loading)
		{
			if (LoadingWorldPanel != null && LoadingWorldPanel.IsActive) 
			{
				if (load_response.isDone)
				{
					loading = false;
					if(GameManager.Instance.IsGamePaused)
						GameManager.Instance.ResumeGame();
					LoadingWorldPanel.Hide();
				}
			}
			else if (LoadingLevelPanel.IsActive) 
			{
				// Below level 14 the level window waits for both the finished load and a
				// LevelManager; from 14 on only the load counts and a paused game is not resumed.
				if (load_response.isDone && GameManager.Instance.LevelManager && GameManager.Instance.CurrentLevel < 14)
				{
					if(GameManager.Instance.IsGamePaused)
						GameManager.Instance.ResumeGame();
					loading = false;
					LoadingLevelPanel.Hide();
				}
				else
				if(GameManager.Instance.CurrentLevel >= 14 && load_response.isDone)
				{
					loading = false;
					LoadingLevelPanel.Hide();
				}
			}
		}
		else
		if (InGamePanel.IsActive && levelManager)
		{
			if(inGameVinylsTotal!=levelManager.Score.VinylsCollected)
			{
				inGameVinylsTotal = levelManager.Score.VinylsCollected;
				// Two digits, so 7 shows as "07".
				currentTotalVinyls.text = levelManager.Score.VinylsCollected.ToString("00");
				currentTotalVinyls.animation.Play("vinylsScale");
			}
			
			// Boost stays on for as long as jump, attack, left mouse or any touch is held, checked
			// every frame.
			if (pegasus && pController && pController.HasControl() && !GameManager.Instance.IsGamePaused)
			{
				if (InputVELDANIA.GetButton ("Jump") || InputVELDANIA.GetButton("Attack") || Input.GetMouseButton(0) || Input.touchCount>0)
					pController.Boosting = true;
				else
					pController.Boosting = false;
			}


			// Jump wins over attack in the same frame, since only one branch runs.
			if (!pegasus && !GameManager.Instance.IsGamePaused && InputVELDANIA.GetButtonDown ("Jump"))
			{
				InGameJump ();
			} 
			else if (!pegasus && !GameManager.Instance.IsGamePaused && InputVELDANIA.GetButtonDown ("Attack")) 
			{
				InGameAttack ();
			} 

			// Death is checked before the end of the level, so a dead character gets the retry
			// panel even when the level also reports its end.
			if(!pegasus && cController != null && cController.IsDead())
			{
				ShowRetryPanel();
			}
			else
			if((pegasus && levelManager.EndLevel && !loadingEndLevel))
			{
				GoToPegasusEndLevel();
			}
			else
			if (!pegasus && levelManager.EndLevel && !loadingEndLevel) 
			{
				GoToEndLevel ();
			}
		}
		// A pause that could not open earlier is retried every frame until showPause succeeds.
		if(ShowPauseIfPossible)
		{
			showPause();
		}
	}


	public void Facebook ()
	{
	}
	
	
	public void DoWhiteFlash (float duration)
	{
		// Started by name, so the StopCoroutine by name ends an earlier flash still running.
		StopCoroutine ("FadeFlashWhite");
		StartCoroutine ("FadeFlashWhite", duration);
	}
	
	/// <summary>
	/// Leaves Pegasus mode, hides the HUD and weapon pop-up with full pop-up opacity, and opens the
	/// Pegasus end screen after 2 seconds.
	/// </summary>
	public void GoToPegasusEndLevel()
	{
		pegasus = false;
		
		loadingEndLevel = true;
		
		InGamePanel.Hide ();
		
		Screen.showCursor = true;
		NotificationWindow.GetComponent<UIPanel>().alpha = 1.0f;
		missionPopUpWindow.GetComponent<UIPanel>().alpha = 1.0f;
		
		HideWeaponPupUp();

		StartCoroutine (ShowDelayedWindow (PegasusEndLevelPanel, 2));
	}
	
	public void PegasusEndLevelGoToMenu()
	{
		// Returns while a loading-world window is still assigned, as EndLevelGoToMenu does.
		if(LoadingWorldPanel)
			return;

		LoadingWorldPanel = LoadingWorldPanelDefault;

		LoadSelectedWorld();
	}
	
	public void GoToEndLevel ()
	{
		// Set before the delayed window opens, so later frames of Update do not start another
		// delay.
		loadingEndLevel = true;
		
		NotificationWindow.GetComponent<UIPanel>().alpha = 1.0f;
		missionPopUpWindow.GetComponent<UIPanel>().alpha = 1.0f;
		
		InGamePanel.Hide ();
		Screen.showCursor = true;
		
		HideWeaponPupUp();
		
		StartCoroutine (ShowDelayedWindow (EndLevelPanel, 2));

	}
	
	public void GotoToEndLevelOuendan(EndLevelWindow.EndLevelType type)
	{
		EndLevelOuendanPanel.CurrentType = type;
		StartCoroutine (ShowDelayedWindow (EndLevelOuendanPanel, 2));
		
	}
	
	/// <summary>
	/// Reloads the same level through the loading window, then closes the map and both end screens.
	/// </summary>
	public void EndLevelGoToRetry ()
	{
		
		loadingEndLevel = false;
		PlaySelectedLevel ();
		SelectLevelPanel.Hide ();
		EndLevelPanel.Hide ();
		EndLevelOuendanPanel.Hide ();
		
	}
	
	public void EndLevelGoToMenu ()
	{
		// FinishedLoadingWorld clears LoadingWorldPanel, so while it is set the call is ignored;
		// otherwise the reign is loaded through the default loading window.
		if(LoadingWorldPanel)
			return;
		
		loadingEndLevel = false;
		EndLevelPanel.Hide();
		EndLevelOuendanPanel.Hide();
		PegasusEndLevelPanel.Hide();
		LoadingWorldPanel = LoadingWorldPanelDefault;
		
		LoadSelectedWorld();
	}
	
	/// <summary>
	/// Arms Pegasus mode and the first LoadingLevelTweened phase so the next call loads Pegasus.
	/// </summary>
	public void EndLevelGoToPegasus ()
	{
		pegasus = true;
		pre_loading = true;
		loadingEndLevel = false;
		EndLevelPanel.Hide();
		LoadingLevelPanel.Show();
	}
	
	/// <summary>
	/// Makes the next FinishedLoadingWorld reopen the store instead of the map, then it clears
	/// itself.
	/// </summary>
	private bool pegasusFromStore = false;
	
	public void StorePlayPegasus ()
	{
		pegasusFromStore = true;
		StorePanel.Hide();
		pegasus = true;
		pre_loading = true;
		loadingEndLevel = false;
		LoadingLevelPanel.Show();
	}
	
	/// <summary>
	/// Read by FadeToScreen when the store opens; ShowStore and ShowStoreVinyls set it every time,
	/// so an earlier choice does not carry over.
	/// </summary>
	private bool m_ShowVinyls = false;
	
	public void ShowStore()
	{
		m_ShowVinyls = false;
		
		SelectLevelPanel.Hide();
		
		StartCoroutine (FadeToScreen (StorePanel));
	}

	public void ShowStoreVinyls()
	{
		m_ShowVinyls = true;
		
		SelectLevelPanel.Hide();
		
		StartCoroutine (FadeToScreen (StorePanel));
	}
	
	public void HideStore()
	{
		StorePanel.Hide();

		StartCoroutine (FadeToScreen (SelectLevelPanel));
	}
	
	/// <summary>
	/// Remembers the dialog for PlayCurrentDialog and HideDialog.
	/// </summary>
	public void ShowSelectDialogBottomPanel (Dialog newDialog)
	{
		CurrentDialog = newDialog;
		
		SelectLevelPanel.ChangeDialog(newDialog.Actor);
	}
	
	public void PlayCurrentDialog()
	{
		SelectLevelPanel.Hide ();
		DialogPanel.UpdateDialogInfo(CurrentDialog);
		StartCoroutine (FadeToScreen (DialogPanel));
	}

	/// <summary>
	/// Shows the dialog at once, without the fade used on the map, after leaving the HUD.
	/// </summary>
	public void PlayTitanDialog(Dialog dg)
	{
		CurrentDialog = dg;

		Screen.showCursor = true;
		InGamePanel.Hide();
		NotificationWindow.GetComponent<UIPanel>().alpha = 1.0f;
		missionPopUpWindow.GetComponent<UIPanel>().alpha = 1.0f;
		HideWeaponPupUp();
		
		DialogPanel.UpdateDialogInfo(dg);
		DialogPanel.Show();
	}
	
	public void HideDialog()
	{
		
		// Without a titan manager, the dialog line is marked shown, the map fades back and is
		// rebuilt; otherwise the titan manager takes over.
		if(!titanManager)
		{
			CurrentDialog.Line.SetShown();
			StartCoroutine (FadeToScreen (SelectLevelPanel));
			selectLM.InitializeMap();
		}
		else
		{
			titanManager.DialogFinished(CurrentDialog);
		}
	}

	public void ShowMissions()
	{		
		if(menuManager3D == null)
		{
			menuManager3D = FindObjectOfType(typeof(MenuManager3D)) as MenuManager3D;
		}
		
		StartCoroutine(ShowMissionsAnim());
	}
	
	/// <summary>
	/// The white panel shows after 0.3 seconds and stays CameraZeus.duration minus 1.2 seconds;
	/// with a 3-second duration it shows from 0.3 to 2.1 and the missions panel opens at 2.6.
	/// </summary>
	public IEnumerator ShowMissionsAnim()
	{
		SelectLevelPanel.Hide();
		menuManager3D.EnableMissionsView();
		
		yield return new WaitForSeconds(0.3f);

		FadePanelWhite.Show();
		yield return new WaitForSeconds(menuManager3D.CameraZeus.duration-1.2f);
		FadePanelWhite.Hide();
		
		yield return new WaitForSeconds(0.5f);
		
		MissionsPanel.Show();
	}
	
	public void HideMissions()
	{
		if(menuManager3D != null)
		{
			StartCoroutine(HideMissionsAnim());
		}
	}
	
	/// <summary>
	/// Cameras turn off only after the white panel ends, and the map returns 0.3 seconds later;
	/// with a 3-second duration, white from 0.6 to 2.4, cameras off at 2.9, map at 3.2.
	/// </summary>
	public IEnumerator HideMissionsAnim()
	{
		menuManager3D.DisableMissionsView();
		
		yield return new WaitForSeconds(0.6f);
		
		FadePanelWhite.Show();
		yield return new WaitForSeconds(menuManager3D.CameraZeus.duration-1.2f);
		FadePanelWhite.Hide();
		
		yield return new WaitForSeconds(0.5f);
		
		menuManager3D.TurnCamerasOff();
		yield return new WaitForSeconds(0.3f);
		
		SelectLevelPanel.Show();
	}
	

	public void SelectWorld ()
	{
		SplashScreenPanel.Hide ();
		SelectLevelPanel.Hide ();
		
		SelectReignPanel.Show ();
	}


	/// <summary>
	/// Ignored while the level panel is loading, so the selection cannot change during a load.
	/// </summary>
	public void ShowSelectLevelBottomPanel (int level, pulsador_mundo pulsador)
	{
		if( SelectLevelPanel.LoadingLevel == true)
			return;
		
		level_selected = level;
		
		SelectLevelPanel.ChangeLevel (level, pulsador);
	}
	
	public void PlaySelectedLevel ()
	{
		pre_loading = true;
		loadingEndLevel = false;
		GameManager.Instance.CurrentLevel = level_selected;
		// Indexed by reign minus one, so CurrentReign must be at least 1; reign 2 and level 5
		// store 5 in slot 1.
		GameManager.Instance.LastPlayedLevel[GameManager.Instance.CurrentReign - 1] = level_selected;
		
		LoadingLevelPanel.Show ();
		
	}

		
	/// <summary>
	/// Only when no window is assigned, builds one from the Resources prefab
	/// LoadingScreens/LoadingWorld_ plus world_to_load, such as LoadingWorld_2, gives it this
	/// manager, and places it beside the splash screen at unit scale and origin; callers that
	/// assign LoadingWorldPanelDefault first reuse that window.
	/// </summary>
	void activateLoadingPanel()
	{
		if (!LoadingWorldPanel) 
		{
			LoadingWorldWindow worldWindow;
			GameObject prefab = Resources.Load ("LoadingScreens/LoadingWorld_"+world_to_load.ToString ()) as GameObject;
			GameObject windowObject = Instantiate (prefab) as GameObject;
			worldWindow = windowObject.GetComponent< LoadingWorldWindow >();
			worldWindow.mainMenuManager = this;
			
			worldWindow.transform.parent = SplashScreenPanel.transform.parent;
			worldWindow.transform.localScale = Vector3.one;
			worldWindow.transform.localPosition = Vector3.zero;
			
			LoadingWorldPanel = worldWindow;
		}
		SelectReignPanel.Hide ();
		LoadingWorldPanel.Show ();
		
	}
	
	public void LoadWorld1 ()
	{
		// If this world's scene is already current, the map is reinitialised in place; otherwise
		// the loading window starts a load of world 1.
		if(Application.loadedLevelName == "mundo-1")
		{
			SelectReignPanel.Hide ();
			SelectLevelPanel.Show ();
			selectLM.Initialize();
		}
		else
		{
			world_to_load = 1;
			activateLoadingPanel();
		}
	}

	public void LoadWorld2 ()
	{
		// Same as LoadWorld1 for scene mundo-2.
		if(Application.loadedLevelName == "mundo-2")
		{
			SelectReignPanel.Hide ();
			SelectLevelPanel.Show ();
			selectLM.Initialize();
		}
		else
		{
			world_to_load = 2;
			activateLoadingPanel();
		}
	}

	public void LoadWorld3 ()
	{
		// Same as LoadWorld1 for scene mundo-3.
		if(Application.loadedLevelName == "mundo-3")
		{
			SelectReignPanel.Hide ();
			SelectLevelPanel.Show ();
			selectLM.Initialize();
		}
		else
		{
			world_to_load = 3;
			activateLoadingPanel();
		}
	}


    /// <summary>
    /// Closes every in-game and end screen before the scene changes, then loads the splash or the
    /// world in world_to_load.
    /// </summary>
    public void LoadingWorldTweened()
    {
		loadingEndLevel = false;
		EndLevelPanel.Hide ();
		PausePanel.Hide ();
		HideWeaponPupUp();
		RetryPanel.Hide ();
		SelectLevelPanel.Hide ();
		PegasusEndLevelPanel.Hide ();

		if(showSplash)
		{
			LoadSplash();
		}
		else
		{
			LoadWorld(world_to_load);
		}
	}

	public void LoadingLevelTweened()
	{
		// Called twice per load: the first call starts the async load, the second, after the
		// screen tweens out, hands control to the character where the level has one.
		if(pre_loading)
		{
			SelectLevelPanel.Hide();
			if(pegasus)
			{
				LoadPegasus();
			}else if (showSplash)
			{
				LoadSplash();
			}
			else
			{
				LoadLevel(world_to_load, level_selected);
			}
			pre_loading=!pre_loading;
		}
		else
		{
			pre_loading=!pre_loading;
			// Only in character mode, since a Pegasus level has no character controller.
			if(!pegasus && cController != null)
				cController.GiveControl();
		}
	}

	void LoadPegasus ()
	{
		loading = true;
        load_response = GameManager.Instance.LoadPegasusLevel();
	}

	public void LoadSplash ()
	{
		loading = true;
		load_response = GameManager.Instance.LoadSplash();
	}

	/// <summary>
	/// Sets the reign and restores its last-played level before the async load; world must be at
	/// least 1 for that index, and any value other than 2 or 3 loads mundo-1.
	/// </summary>
	void LoadWorld (int world)
	{
		loading = true;
	
		GameManager.Instance.CurrentReign = world;
		GameManager.Instance.CurrentLevel = GameManager.Instance.LastPlayedLevel [world - 1];

		switch (world) {
		case 1:
			load_response = Application.LoadLevelAsync ("mundo-1");
			break;
		case 2:
			load_response = Application.LoadLevelAsync ("mundo-2");
			break;
		case 3:
			load_response = Application.LoadLevelAsync ("mundo-3");
			break;
		default:
			load_response = Application.LoadLevelAsync ("mundo-1");
			break;
		}
	}

	void LoadLevel (int world, int level)
	{
		loading = true;
		load_response = GameManager.Instance.LoadLevelAsync (world, level);

	}
	
	void LoadSelectedWorld ()
	{
		switch (world_to_load) {
		case 1:
			LoadWorld1 ();
			break;
		case 2:
			LoadWorld2 ();
			break;
		case 3:
			LoadWorld3 ();
			break;
		default:
			LoadWorld1 ();
			break;
		}
		
	}

    /// <summary>
    /// Set through UnlockWorld; FinishedLoadingWorld checks it before the outro.
    /// </summary>
    private bool unlockWorld = false;

    public bool UnlockWorld
    {
        get { return unlockWorld; }
        set { unlockWorld = value; }
    }

    private bool showOutro = false;

    public bool ShowOutro
    {
        get { return showOutro; }
        set { showOutro = value; }
    }
	
	/// <summary>
	/// After a world load the store reopens if Pegasus began there; otherwise reign selection when
	/// unlockWorld is set, then the outro, cleared once shown, then the splash, else the map with
	/// playlists faded up to volume 1 when music is on. Clearing LoadingWorldPanel last lets the
	/// end-level and exit paths start a new world load.
	/// </summary>
	public void FinishedLoadingWorld ()
	{
		if(!pegasusFromStore)
		{
	        if (unlockWorld)
	        {
	            SelectReignPanel.Show();
	        }
			else if(showOutro)
			{
				if(menuManager3D == null)
				{
					menuManager3D = FindObjectOfType(typeof(MenuManager3D)) as MenuManager3D;
				}
				SelectLevelPanel.Hide ();
				OutroPanel.Show();
				showOutro = false;
			}else
			if(showSplash)
			{
				SplashScreenPanel.Show();
				showSplash = false;
			}
			else
	        {
				if(menuManager3D == null)
				{
					menuManager3D = FindObjectOfType(typeof(MenuManager3D)) as MenuManager3D;
				}
				
				if(GameManager.Instance.MusicOn)
				{
					MasterAudio.FadeAllPlaylistsToVolume( 1f, 0.3f );
				}
	            SelectLevelPanel.Show();			
	        }
		}
		else
		{
			pegasusFromStore = false;
			
			ShowStore();
		}
		
        LoadingWorldPanel = null;
    }

    /// <summary>
    /// Resets the HUD counter and finds the Pegasus or character controller and the LevelManager in
    /// the new scene; play starts at once unless Pegasus is on and its tutorial has not been shown,
    /// and a scene without a LevelManager is searched for a TitanManager.
    /// </summary>
    public void FinishedLoadingLevel ()
	{
		
        loadingEndLevel = false;
		
        EndLevelPanel.Hide ();
        EndLevelOuendanPanel.Hide();
        PausePanel.Hide ();
		HideWeaponPupUp();
        SelectLevelPanel.Hide ();
        RetryPanel.Hide ();
		inGameVinylsTotal = 0;
		currentTotalVinyls.text = "00";
		
        if (pegasus)
        {
            pController = FindObjectOfType(typeof(PegasusController)) as PegasusController;
        }
        else
		{
			cController = FindObjectOfType(typeof(CharController)) as CharController;
		}
        
        levelManager = FindObjectOfType(typeof(LevelManager)) as LevelManager;

		if(levelManager)
		{
			if(GameManager.Instance.TutorialPegasusShown || !pegasus)
				InitializeGameplay();
			else
				TutorialPegasusPanel.Show();
		}
		else
		{
			titanManager = FindObjectOfType (typeof(TitanManager)) as TitanManager;
		}

	}
	
	/// <summary>
	/// Pop-ups drop to 0.8 opacity during play and go back to 1 wherever the HUD is left.
	/// </summary>
	public void InitializeGameplay ()
	{
		InGamePanel.Show ();
		Screen.showCursor = false;

       		NotificationWindow.GetComponent<UIPanel>().alpha = 0.8f;
		 missionPopUpWindow.GetComponent<UIPanel>().alpha = 0.8f;
		
		levelManager.PrepareStartLevel();	
	}
	
	public void PauseResume ()
	{
		InGamePanel.Show ();
		Screen.showCursor = false;
		
		NotificationWindow.GetComponent<UIPanel>().alpha = 0.8f;
		missionPopUpWindow.GetComponent<UIPanel>().alpha = 0.8f;
        PausePanel.Hide ();
	}

	public void PauseResumeOuendan ()
	{
		PausePanelOuendan.Hide();
		GameManager.Instance.ResumeGame();
	}
	
	/// <summary>
	/// Closes whichever pause and retry windows are open, sets GameManager's retry flag and reloads
	/// the selected level.
	/// </summary>
	public void PauseRetry ()
	{
		if (PausePanel.gameObject.activeSelf)
		{
			PausePanel.Hide ();
		}
		
		if (RetryPanel.gameObject.activeSelf)
		{
			RetryPanel.Hide ();
		}

		if (PausePanelOuendan.gameObject.activeSelf)
		{
			PausePanelOuendan.Hide ();
		}

		HideWeaponPupUp();
		
		GameManager.Instance.retry = true;
		PlaySelectedLevel ();
	}

	/// <summary>
	/// Leaves Pegasus mode and returns to the current reign through the default loading window.
	/// </summary>
	public void PauseExit ()
	{
		pegasus = false;
		PausePanelOuendan.Hide();
		PausePanel.Hide();
		RetryPanel.Hide();

		HideWeaponPupUp();
		
		LoadingWorldPanel = LoadingWorldPanelDefault;
		LoadSelectedWorld();
	}
	
	public void PauseOptions ()
	{
		
	}
	
	public void InGamePause ()
	{
		Screen.showCursor = true;
		InGamePanel.Hide();

		NotificationWindow.GetComponent<UIPanel>().alpha = 1.0f;
		missionPopUpWindow.GetComponent<UIPanel>().alpha = 1.0f;

		PausePanel.Show ();		
	}

	/// <summary>
	/// Uses its own window and pauses GameManager, while InGamePause only swaps panels.
	/// </summary>
	public void OuendanPause()
	{
	
		PausePanelOuendan.Show ();	
		GameManager.Instance.PauseGame();
	}
	
	/// <summary>
	/// Only raises a request flag; cController is found by FinishedLoadingLevel.
	/// </summary>
	public void InGameAttack ()
	{
		if(!pegasus)
			cController.DoAttack = true;
	}
	
	public void InGameJump ()
	{
		if(!pegasus)
			cController.DoJump = true;
	}
	
	/// <summary>
	/// Guarded on the retry window's active state; the window appears 1.5 seconds later.
	/// </summary>
	public void ShowRetryPanel()
	{
		if(RetryPanel.gameObject.activeSelf== false)
		{
			Screen.showCursor = true;
			InGamePanel.Hide();
			
			HideWeaponPupUp();

			NotificationWindow.GetComponent<UIPanel>().alpha = 1.0f;
			missionPopUpWindow.GetComponent<UIPanel>().alpha = 1.0f;
				
			StartCoroutine (ShowDelayedWindow (RetryPanel, 1.5f));		
		}
	}

	/// <summary>
	/// Tries the HUD pause first, then the other mode, which needs an object named OuendanButtons
	/// and GameManager's medals flag; when neither applies it sets ShowPauseIfPossible so Update
	/// retries, and success clears it. Returns whether a pause window opened.
	/// </summary>
	public bool showPause()
	{
		if(InGamePanel.gameObject.activeSelf && !InGamePanel.IsHide && !EndLevelPanel.gameObject.activeSelf && !PausePanel.gameObject.activeSelf)
		{
			InGamePause();
			ShowPauseIfPossible = false;
			return true;
		}
		else
			if(!PausePanelOuendan.gameObject.activeSelf && !EndLevelOuendanPanel.gameObject.activeSelf && !RetryPanel.gameObject.activeSelf
			   && GameObject.Find("OuendanButtons") != null && GameManager.Instance.MedalsPanelActive)
		{
			OuendanPause();
			ShowPauseIfPossible = false;
			return true;
		}
		else
		{
			ShowPauseIfPossible = true;
		}
		
		return false;
	}
	
	void OnDestroy()
	{
		StopAllCoroutines();
		// The event is static, so without this it would keep calling a destroyed manager; removing
		// a handler never added, as for an Awake duplicate, has no effect.
		MissionsManager.OnMissionCompleted -= ShowMissionPopUp;
	}
	
	private void OnApplicationFocus(bool focusStatus) 
	{
		// Losing focus during play requests a pause, regaining it cancels a pending retry;
		// GameManager is told about focus in every case.
		if(!GameManager.Instance.IsGamePaused)
		{
			 if (!focusStatus) 
			{
				showPause();
			}
			else
			{
				ShowPauseIfPossible = false;
			}
		}
		GameManager.Instance.flurryManager.OnApplicationFocus(focusStatus);
	}

	void OnApplicationQuit()
	{
		GameManager.Instance.flurryManager.OnApplicationQuit();
	}
}
