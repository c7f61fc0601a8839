/*
 * Runs the level-select screen over a 3D map. Each frame, Update points two guide tweens at NPC
 * notification icons that are off camera, refreshes whether the current level can be played, and
 * maps buttons to play, dialog, missions, store and back. ChangeLevel and ChangeDialog swap the
 * shared info panel between level and dialog content. While the window is active they animate the
 * swap with a coroutine, and updatingInfo blocks confirm until it ends. UpdatePlayerInfo fills the
 * labels, medals and alert icons, and then saves the game.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SelectLevelWindow : UIWindow 
{
	public UILabel CurrentVinyls;
	public UILabel CurrentLevelLabel;
	public UILabel WorldName;
	public UILabel ActorIntroLabel;
	public UISprite[] Medals;
	
	public GameObject AlertIcon;
	public GameObject AlertIconStore;

	public UITweener levelInfoPanel;
	public GameObject PlayLevelPanel;
	public GameObject PlayDialogPanel;

	public GameObject PlayLevelButton;
	public GameObject PlayDialogButton;
	public GameObject DownloadingButton;
	public GameObject NoLivesButton;
	public GameObject BuyLevelButton;
	public UILabel LevelPrice;

	public GameObject FreeToPlayPanel;

	public UITweener NPCGuideLeft;
	public UITweener NPCGuideRight;

	public Transform TopLeftGuide;
	public Transform BottomLeftGuide;
	public Transform TopRightGuide;
	public Transform BottomRightGuide;
	
	[HideInInspector]
	public DialogManager.Actors CurrentActor;

	public GameObject FirstMissionBackground;

	/// <summary>
	/// Level last passed to ChangeLevel. It chooses the medal sprites and decides whether a change
	/// animates, while the labels read GameManager's level.
	/// </summary>
	private int currentLevel = 1;

	private DialogManager[] dialogs;
	private List<UISprite> npcsRenderers;

	private DialogManager leftDialog;
	private DialogManager rightDialog;

	/// <summary>
	/// Set when a level launch starts and cleared only in OnEnable, so repeated presses cannot
	/// start a second load.
	/// </summary>
	private bool loadingLevel;
	private bool levelAvailable = true;
	private float worldNapaRight = 0.5f;
	private float worldNapaLeft = 0.5f;

	Plane[] cameraPlanes;

	public bool LoadingLevel{get{return loadingLevel;}}

	/// <summary>
	/// Set while the panel is swapping or the window is still showing. Confirm input and
	/// PlaySelectedLevel wait until it clears.
	/// </summary>
	bool updatingInfo;
	// The level info panel's configured duration, kept from the first swap; -1 until then.
	float panelDuration = -1;

	void Start()
	{

	}

	void Update()
	{
		if(GameManager.Instance.MenuManager.menuManager3D != null)
		{
			// The map camera's frustum planes are recomputed every frame, so off-screen tests
			// follow camera movement.
			cameraPlanes = GeometryUtility.CalculateFrustumPlanes(GameManager.Instance.MenuManager.menuManager3D.CameraMap.camera);

			bool foundLeft = false;
			bool foundRight = false;

			//Detectar el NPC mas cercano y decidir posicion del este
			for(int i = 0; i<dialogs.Length; i++)
			{
				// An icon counts as off screen when it is active and its collider bounds lie
				// wholly outside the frustum.
				if(dialogs[i].NotificationIcon.gameObject.activeSelf &&
				   !GeometryUtility.TestPlanesAABB(cameraPlanes, dialogs[i].NotificationIcon.collider.bounds))
				{
					// Icons to the right of the camera drive NPCGuideLeft, and those to the left
					// drive NPCGuideRight.
					if(dialogs[i].NotificationIcon.transform.position.x > GameManager.Instance.MenuManager.menuManager3D.CameraMap.transform.position.x)
					{
						NPCGuideLeft.PlayForward();
						leftDialog = dialogs[i];
						foundLeft = true;
					}
					else
					{
						NPCGuideRight.PlayForward();
						rightDialog = dialogs[i];
						foundRight = true;
					}
				}
				else
				{
					// A visible icon reverses a guide only if no earlier icon in this pass set it,
					// so the result depends on array order.
					if(!foundLeft)
						NPCGuideLeft.PlayReverse();
					if(!foundRight)
						NPCGuideRight.PlayReverse();
				}
			}
			
			// The remembered dialog's guide is reversed once its icon is on the other side of the
			// camera.
			if(leftDialog != null)
			{
				if(leftDialog.NotificationIcon.transform.position.x < GameManager.Instance.MenuManager.menuManager3D.CameraMap.transform.position.x)
				{
					NPCGuideLeft.PlayReverse();
				}
			}

			if(rightDialog != null)
			{
				if(rightDialog.NotificationIcon.transform.position.x > GameManager.Instance.MenuManager.menuManager3D.CameraMap.transform.position.x)
				{
					NPCGuideRight.PlayReverse();
				}
			}
		}
		
		// Any overlay blocks all input below, including a loading world panel that only needs to
		// exist.
		if(!IsActive || GameManager.Instance.MenuManager.LoadingWorldPanel
		   || GameManager.Instance.MenuManager.LoadingLevelPanel.gameObject.activeSelf
		   || GameManager.Instance.MenuManager.OutroPanel.gameObject.activeSelf
		   || GameManager.Instance.MenuManager.ControlerLost.gameObject.activeSelf
		   || GameManager.Instance.MenuManager.UserLost.gameObject.activeSelf)
			return;

		// A level whose content is still installing shows the downloading button instead of play.
		UpdateLevelAvailability();

		if((InputVELDANIA.GetButtonDown("A") || InputVELDANIA.GetKeyDown(KeyCode.Return))
		   && !loadingLevel && !updatingInfo && !FirstMissionBackground.activeSelf)
		{
			// On the level panel, confirm plays when PlayLevelButton is shown; otherwise the level
			// is still downloading and only the cancel sound plays. On the dialog panel, confirm
			// opens the current dialog unless it is already open.
			if(PlayLevelPanel.activeSelf)
			{
				if(PlayLevelButton.activeSelf)
					PlaySelectedLevel();
				else
					NGUITools.PlaySound(GameManager.Instance.MenuManager.ClipCancel);
			}
			else if(!GameManager.Instance.MenuManager.DialogPanel.gameObject.activeSelf)
				GameManager.Instance.MenuManager.PlayCurrentDialog();


			// The confirm sound plays unless the cancel sound above already played.
			if(!PlayLevelPanel.activeSelf || PlayLevelButton.activeSelf)
				NGUITools.PlaySound(GameManager.Instance.MenuManager.ClipConfirm, 1, 1);
		}
		else if(InputVELDANIA.GetButtonDown("Attack") && !loadingLevel)
		{
			NGUITools.PlaySound(GameManager.Instance.MenuManager.ClipConfirm, 1, 1);
			GameManager.Instance.MenuManager.ShowMissions();
		}
		else if(InputVELDANIA.GetButtonDown("Y") && !loadingLevel && !FirstMissionBackground.activeSelf)
		{
			GameManager.Instance.MenuManager.ShowStore();
			NGUITools.PlaySound(GameManager.Instance.MenuManager.ClipConfirm, 1, 1);
		}
		else if(InputVELDANIA.GetButtonDown("Back") || InputVELDANIA.GetButtonDown("B") || InputVELDANIA.GetKeyDown(KeyCode.Escape))
		{
			if(!loadingLevel && !FirstMissionBackground.activeSelf)
			{
				GameManager.Instance.MenuManager.SelectWorld();
				NGUITools.PlaySound(GameManager.Instance.MenuManager.ClipCancel, 1, 1);
			}
		}
	}

	public override void OnFinish ()
	{
		// Only a finished show clears updatingInfo, so input stays blocked until the opening
		// animation ends.
		if(IsActive || !IsHide)
			updatingInfo = false;

		base.OnFinish ();
	}

	void OnEnable()
	{
		if(GameManager.Instance.CurrentReign == 1)
		{
			worldNapaRight = -0.5f;
			worldNapaLeft = -0.5f;
		}
		else if(GameManager.Instance.CurrentReign == 2)
		{
			worldNapaRight = 0.5f;
			worldNapaLeft = -0.5f;
		}
		else if(GameManager.Instance.CurrentReign == 3)
		{
			worldNapaRight = 0.5f;
			worldNapaLeft = 0.5f;
		}

		UpdatePlayerInfo();
		
		loadingLevel = false;
		// Set before the window finishes showing, so confirm waits for OnFinish.
		updatingInfo = true;

		// NPC dialogs are gathered again on each enable, so they must exist in the scene by then.
		// Every NotificationIcon is read without a null check.
		dialogs = FindObjectsOfType<DialogManager>();
		npcsRenderers = new List<UISprite>();
		
		for(int i = 0; i<dialogs.Length; i++)
		{
			UISprite sprite = dialogs[i].NotificationIcon.GetComponentInChildren<UISprite>();
			
			if(sprite != null)
				npcsRenderers.Add(sprite);
		}
	}

	public void ChangeLevel(int newLevel, pulsador_mundo pulsador)
	{
		int lastLevel = currentLevel;

		currentLevel = newLevel;
		UICamera.selectedObject = PlayLevelButton;

		// Because && binds tighter than ||, this animates when the window is active and either the
		// level changed or the dialog panel is showing. Otherwise the panel updates at once.
		if(base.gameObject.activeSelf && lastLevel != currentLevel || 
		   base.gameObject.activeSelf && PlayDialogPanel.gameObject.activeSelf)
		{
			// Stops any swap already running before a new one starts, so two swaps never
			// interleave on the panel.
			StopAllCoroutines();
			StartCoroutine(UpdateLevelInfo());
		}
		else
		{
			UpdateLevelInfoNoAnim();
		}
	}

	public void ChangeDialog(DialogManager.Actors actorType)
	{
		CurrentActor = actorType;

		UICamera.selectedObject = PlayDialogButton;
		if(base.gameObject.activeSelf)
		{
			StopAllCoroutines();
			StartCoroutine(UpdateDialogInfo());
		}
		else
		{
			UpdateDialog();
		}
	}

	public void PlaySelectedLevel()
	{
		// Refuses while a load, a panel swap or any loading panel is in progress. A
		// LoadingWorldPanel reference alone is enough to block.
		if (loadingLevel || updatingInfo || GameManager.Instance.MenuManager.LoadingLevelPanel.gameObject.activeSelf ||
			GameManager.Instance.MenuManager.LoadingWorldPanel != null || GameManager.Instance.MenuManager.LoadingWorldPanelDefault.gameObject.activeSelf)
			return;
		
		loadingLevel = true;
		GameManager.Instance.MenuManager.PlaySelectedLevel();
	}

	public void UpdateLevelAvailability()
	{
		bool beforeAvailable = levelAvailable;
		// Checks GameManager's reign and level, not the currentLevel field.
		levelAvailable = GameManager.Instance.IsLevelAvailable(GameManager.Instance.CurrentReign, GameManager.Instance.CurrentLevel);

		if(levelAvailable)
		{
			PlayLevelButton.SetActive(true);
			DownloadingButton.SetActive(false);

			// The unlock sound plays only on a change from unavailable to available. Because
			// levelAvailable starts true, it never plays on the first check.
			if(!beforeAvailable && levelAvailable)
				NGUITools.PlaySound(GameManager.Instance.MenuManager.ClipUnlock);
		}
		else
		{
			PlayLevelButton.SetActive(false);
			DownloadingButton.SetActive(true);
		}
	}
	
	public void UpdatePlayerInfo()
	{
		CurrentVinyls.text = GameManager.Instance.VinylsCollected.ToString();
		
		if(GameManager.Instance.CurrentLevel == 15)
			CurrentLevelLabel.text = Localization.Get("TITAN");
		else if(GameManager.Instance.CurrentLevel == 14)
			CurrentLevelLabel.text = Localization.Get("GRUNT");
		else
			CurrentLevelLabel.text = Localization.Get("LEVEL") + " " + GameManager.Instance.CurrentLevel.ToString();

		WorldName.enabled = true;
		
		FreeToPlayPanel.SetActive(false);
		
		switch(GameManager.Instance.CurrentReign)
		{
		case 1:
			WorldName.text = Localization.Get("WORLD_1_NAME");
			break;
		case 2:
			WorldName.text = Localization.Get("WORLD_2_NAME");
			break;
		case 3:
			WorldName.text = Localization.Get("WORLD_3_NAME");
			break;
		}

		LevelScore playerScore = GameManager.Instance.GetLevelScore(GameManager.Instance.CurrentReign, GameManager.Instance.CurrentLevel);
		
		// Medals needs at least three entries. Their visibility follows the Intact, AllVinyls and
		// PegasusFound score flags.
		NGUITools.SetActive(Medals[0].gameObject, playerScore.Intact);
		NGUITools.SetActive(Medals[1].gameObject, playerScore.AllVinyls);
		NGUITools.SetActive(Medals[2].gameObject, playerScore.PegasusFound);
		
		// Levels 14 and 15 use a different set of medal sprites from regular levels.
		if(currentLevel == 14 || currentLevel == 15)
		{
			Medals[0].spriteName = "medalla_1";
			Medals[1].spriteName = "medalla_2";
			Medals[2].spriteName = "medalla_3";
		}
		else
		{
			Medals[0].spriteName = "endlevel-corazondorado";
			Medals[1].spriteName = "endlevel-vinilodorado";
			Medals[2].spriteName = "endlevel-pegasodorado";
		}
		
		NGUITools.SetActiveSelf(AlertIcon, MissionsManager.Instance.CheckMissionPackCompletion() && !MissionsManager.Instance.AllPacksFinished());
		NGUITools.SetActiveSelf(AlertIconStore, GameManager.Instance.CheckItemToShow());

		// FirstMissionShown is true only long enough to set the background's visibility. It is
		// false again when SaveGame runs, and an active background blocks confirm, Y and back in
		// Update.
		GameManager.Instance.FirstMissionShown = MissionsManager.Instance.CheckFirstMissionPackCompletion();
		NGUITools.SetActiveSelf(FirstMissionBackground, GameManager.Instance.FirstMissionShown);
		GameManager.Instance.FirstMissionShown = false;

		// Saves on every call, so each animated or instant level refresh writes a save.
		GameManager.Instance.SaveGame();
	}

	public IEnumerator UpdateDialogInfo()
	{
		updatingInfo = true;
		// The configured duration is captured only once, the first time either swap runs.
		if(panelDuration < 0)
			panelDuration = levelInfoPanel.duration;

		// Each half of the swap is forced to 0.3 s, so a full swap takes about 0.6 s.
		levelInfoPanel.duration = 0.3f;
		// Play(false) runs the panel tween backwards to hide the old content before it is
		// replaced.
		levelInfoPanel.Play(false);

		yield return new WaitForSeconds(levelInfoPanel.duration);

		UpdateDialog();

		levelInfoPanel.Play(true);
		yield return new WaitForSeconds(levelInfoPanel.duration);
		// If StopAllCoroutines interrupts before this point, the duration stays at 0.3 until the
		// next swap ends, and updatingInfo stays set.
		levelInfoPanel.duration = panelDuration;
		updatingInfo = false;
	}

	void UpdateDialog()
	{
		NGUITools.SetActiveSelf(PlayDialogPanel, true);
		NGUITools.SetActiveSelf(PlayLevelPanel, false);

		// Any actor other than these three leaves the intro text unchanged.
		switch(CurrentActor)
		{
			case DialogManager.Actors.Aretha:
				ActorIntroLabel.text = Localization.Get("ACTOR_INTRO_ARETHA");
				break;
			case DialogManager.Actors.Hercules:
				ActorIntroLabel.text = Localization.Get("ACTOR_INTRO_HERCULES");
				break;
			case DialogManager.Actors.Zeus:
				ActorIntroLabel.text = Localization.Get("ACTOR_INTRO_ZEUS");
				break;
		}
	}

	void UpdateLevelInfoNoAnim()
	{
		NGUITools.SetActiveSelf(PlayDialogPanel, false);
		NGUITools.SetActiveSelf(PlayLevelPanel, true);

		UpdatePlayerInfo();
	}

	/// <summary>
	/// Same out, update, in sequence as UpdateDialogInfo, but it fills the level panel through
	/// UpdatePlayerInfo.
	/// </summary>
	public IEnumerator UpdateLevelInfo()
	{
		updatingInfo = true;
		if(panelDuration < 0)
			panelDuration = levelInfoPanel.duration;

		levelInfoPanel.duration = 0.3f;
		levelInfoPanel.Play(false);

		yield return new WaitForSeconds(levelInfoPanel.duration);
		
		NGUITools.SetActiveSelf(PlayDialogPanel, false);
		NGUITools.SetActiveSelf(PlayLevelPanel, true);
		
		UpdatePlayerInfo();
		levelInfoPanel.Play(true);

		yield return new WaitForSeconds(levelInfoPanel.duration);
		// The configured duration is restored only if the coroutine reaches this point.
		levelInfoPanel.duration = panelDuration;
		updatingInfo = false;
	}	
}
