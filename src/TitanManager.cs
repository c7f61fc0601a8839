/*
 * Drives a boss encounter: the player character walks in while trigger volumes attach, detach or
 * swap cameras, a Titan and Perseo dialog follows, then three rhythm sequences run on
 * ouendanManager, and the fight ends in a win or a loss. Each time the view changes, the
 * coroutines set a camera target transform plus depth-of-field and vignette target values, and
 * Update eases the gameplay camera toward them every frame. OuendanSequenceFinished receives the
 * end of each sequence and starts either ChangeSequence or EndGameAnim. currentSequence (1 to 3)
 * and roundsWon carry the fight's progress between these coroutines. EndGame turns the run into
 * saved scores and achievements.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TitanManager : MonoBehaviour {

	public CharController cController;
	public Animator PerseoController;
	public Animator TitanController;

	/// <summary>
	/// Physics component on the player character's object, taken in Start; once that object is
	/// destroyed it tests false, which stops the skip check in Update.
	/// </summary>
	private PlatformerPhysics pController;
	public GameObject CameraIntro;
    public GameObject CameraFight;
	public GameObject TitanIntroCameras;
	public GameObject TitanFightCamera;
	public GameObject PerseoFightCamera;
    public Transform GameplayCamera;

	public TitanDialog PerseoDialog;
	public GameObject PerseoDialogCamera;

	/// <summary>
	/// Lerp factor per second: at 60 frames a second each frame closes about 0.8 / 60 ≈ 1.3% of the
	/// remaining gap to the target.
	/// </summary>
	public float GameplayCameraSmooth = 0.8f;

	public OuendanManager ouendanManager;

	public GameObject LooseBackGround;
	public GameObject TitanExplosion;

	public Transform EndGameCameraLoose;
	public Transform EndGameCameraWin;

	public AudioClip TitanVanish;
	public AudioClip WinGame;
	public AudioClip LooseGame;

	public AudioSource EndLevelMusicSource;

	public GameObject GodRays;

	[HideInInspector]
	public LevelScore BestScore;
	[HideInInspector]
	public LevelScore Score;
	[HideInInspector]
	public int currentSequence = 1;


	/// <summary>
	/// Camera switched and moved by the intro triggers; starts as CameraIntro.
	/// </summary>
	private GameObject currentCamera;
	/// <summary>
	/// Rounds that Perseo ended ahead of the Titan; more than one, so two or three of three, wins
	/// the fight.
	/// </summary>
	private int roundsWon = 0;

	//TARGETS
	private Transform gameplayCamerTarget;
	private float gameplayCameraApertureTarget;
	private float gamepalyCameraFocalDistTarget;
	private float gameplayCameraFocalSizeTarget;

	private DepthOfFieldScatter gameplayDof;
	private DepthOfFieldScatter DoFTarget;
	private Vignetting gameplayVignete;
	private float vigneteBlurTarget;
	private float vigneteIntensityTarget;
	/// <summary>
	/// Vignette values read in Start before they are zeroed; they are used as targets again only
	/// during Perseo's turns.
	/// </summary>
	private float vigneteBlurDefault;
	private float vigneteIntensityDefault;
	// Use this for initialization
	void Start () {
		
		// Keeps the inspector's vignette settings, then switches the vignette off for the intro.
		gameplayVignete = (Vignetting) GameplayCamera.GetComponent("Vignetting");
		vigneteIntensityDefault = gameplayVignete.intensity;
		vigneteBlurDefault = gameplayVignete.blur;
		gameplayVignete.intensity = 0f;
		gameplayVignete.blur = 0f;
		
		gameplayDof = (DepthOfFieldScatter) GameplayCamera.GetComponent("DepthOfFieldScatter");
		
		// Stays hidden until StartGame or StopPerseo shows the fighters.
		PerseoController.gameObject.SetActive(false);

		cController.GiveControl();

		pController = cController.GetComponent<PlatformerPhysics>();

		pController.accelerationWalking = 70;
		pController.SpeedWalking = 8;
		// Clears the last UI hit, because the skip check in Update needs lastHit.transform to be
		// null.
		UICamera.lastHit = new RaycastHit();

		currentCamera = CameraIntro;

		BestScore = GameManager.Instance.GetBestCurrentLevelScore();
		Score = new LevelScore();

		GameManager.Instance.LastScore = Score;



		NGUITools.SetActiveSelf(ouendanManager.Pausebutton.gameObject, true);
	}

	// Update is called once per frame
	void Update () {
		// Each frame moves every value part of the way to its target, so motion slows as it nears
		// the target.
		if (gameplayCamerTarget) {
			GameplayCamera.position = Vector3.Lerp(GameplayCamera.position, gameplayCamerTarget.position, Time.deltaTime * GameplayCameraSmooth);
			GameplayCamera.forward = Vector3.Lerp(GameplayCamera.forward, gameplayCamerTarget.forward, Time.deltaTime * GameplayCameraSmooth);
			
			gameplayDof.focalLength = Mathf.Lerp(gameplayDof.focalLength, gamepalyCameraFocalDistTarget, Time.deltaTime * GameplayCameraSmooth);
			gameplayDof.aperture = Mathf.Lerp(gameplayDof.aperture, gameplayCameraApertureTarget, Time.deltaTime * GameplayCameraSmooth);
			gameplayDof.focalSize = Mathf.Lerp(gameplayDof.focalSize, gameplayCameraFocalSizeTarget, Time.deltaTime * GameplayCameraSmooth);
							
			gameplayVignete.blur = Mathf.Lerp(gameplayVignete.blur, vigneteBlurTarget, Time.deltaTime * GameplayCameraSmooth);
			gameplayVignete.intensity = Mathf.Lerp(gameplayVignete.intensity, vigneteIntensityTarget, Time.deltaTime * GameplayCameraSmooth);
		}

		// Intro skip: any key except Start, with the intro camera up, before the Titan intro
		// cameras come on, nothing under the pointer in the UI, and the pause panel hidden. After
		// the destroy, pController tests false from the next frame, so this fires once.
		if (pController && !TitanIntroCameras.activeSelf && InputVELDANIA.AnyKeyDown && !InputVELDANIA.GetButtonDown("Start") && CameraIntro.activeSelf && UICamera.lastHit.transform == null && !GameManager.Instance.MenuManager.PausePanelOuendan.gameObject.activeSelf) {
			Destroy(pController.gameObject);
			StartCoroutine(StartGame());		
		}
	}

	/// <summary>
	/// Gives the current sequence's medal when Perseo's score is exactly 100: sequence 1 sets
	/// Intact, 2 sets AllVinyls, 3 sets PegasusFound; sequence 3 marks the level Completed either
	/// way.
	/// </summary>
	void CheckScore () {
		if (currentSequence == 1) {
			if (ouendanManager.GetPerseoScore() == 100) {
				Score.Intact = true;
				ouendanManager.Medals[0].spriteName = "medalla_1";
				ouendanManager.MedalEffects[0].SetActive(true);
			}
		} else if (currentSequence == 2) {
			if (ouendanManager.GetPerseoScore() == 100) {
				ouendanManager.Medals[1].spriteName = "medalla_2";
				ouendanManager.MedalEffects[1].SetActive(true);
				Score.AllVinyls = true;
			}
		} else if (currentSequence == 3) {
			Score.Completed = true;
			if (ouendanManager.GetPerseoScore() == 100) {
				ouendanManager.Medals[2].spriteName = "medalla_3";
				ouendanManager.MedalEffects[2].SetActive(true);
				Score.PegasusFound = true;
			}
		}
	}

	/// <summary>
	/// Called from EndGameAnim's win path. Scores the last sequence, then merges this run into
	/// BestScore: flags are only ever set to true, the time is replaced only when lower, and
	/// VinylsInLevel is overwritten, all before saving.
	/// </summary>
	public void EndGame () {
		CheckScore();

		// The world unlocks only on the first completion of a reign other than 3, so
		// BestScore.Completed must be read here before it is set below; reign 3 shows the outro
		// instead.
		if (GameManager.Instance.CurrentReign != 3) {
			if (!BestScore.Completed) {
				GameManager.Instance.MenuManager.UnlockWorld = true;
			}
		} else {
			GameManager.Instance.MenuManager.ShowOutro = true;
		}
	
		BestScore.Completed = true;
		BestScore.VinylsInLevel = Score.VinylsInLevel;
		if (Score.TotalTime < BestScore.TotalTime) {
			BestScore.SetScoretime(Score.TotalTime);
		}
		if (Score.AllVinyls) {
			BestScore.AllVinyls = true;
		}
		if (Score.Intact) {
			BestScore.Intact = true;
		}
		if (Score.PegasusFound) {
			BestScore.PegasusFound = true;
		}

		////REIGN ACHIEVEMENTS
		if (GameManager.Instance.CurrentReign == 1) {
				AchievementManager.SetAchievementState(AchievementTypes.FINISH_REIGN1, true);
		}
		if (GameManager.Instance.CurrentReign == 2) {
				AchievementManager.SetAchievementState(AchievementTypes.FINISH_REIGN2, true);
		}
		if (GameManager.Instance.CurrentReign == 3) {
				AchievementManager.SetAchievementState(AchievementTypes.FINISH_REIGN3, true);
		}

		////TITAN ACHIEVEMENTS
		AchievementManager.SetAchievementState(AchievementTypes.WIN_TITAN, true);
		
		
		// All three medals in one run.
		if (Score.AllVinyls && Score.Intact && Score.PegasusFound) {
			MissionsManager.Instance.Setter_Funk_a_Titan_without_a_single_fail();
			
			AchievementManager.AddInAchievement(AchievementTypes.WIN_TITAN_3_TIMES_3_MEDALS, 1);
		}
		
		GameManager.Instance.SaveCurrentLevelInfo(BestScore);

		AchievementManager.XLevelCompleted();
		AchievementManager.XTitanDefeated();
	}

	/// <summary>
	/// Removes the rhythm manager's object together with this one.
	/// </summary>
	void OnDestroy () {
		if (ouendanManager) {
			Destroy(ouendanManager.gameObject);
		}
	}

	/// <summary>
	/// When the Titan's line ends, Perseo's dialog follows; when Perseo's ends, the fight starts.
	/// </summary>
	public void DialogFinished (Dialog dialog) {
		if (dialog.Actor != DialogManager.Actors.Perseo) {
			TitanController.SetBool("Talk", false);
			StartCoroutine(StartPerseoDialog());
		} else {
			PerseoController.SetBool("Talk", false);
			StartCoroutine(StartGame());
		}
	}

	/// <summary>
	/// Switches from the intro to the fight view, waits 3 s, starts the Titan's first sequence,
	/// then 2.5 s later turns the camera to TitanFightCamera.
	/// </summary>
	IEnumerator StartGame () {
		NGUITools.SetActiveSelf(ouendanManager.Pausebutton.gameObject, true);
		CameraIntro.SetActive(false);
		PerseoController.gameObject.SetActive(true);
		TitanController.gameObject.SetActive(true);
		PerseoDialogCamera.SetActive(false);
		CameraFight.SetActive(true);
		GameplayCamera.gameObject.SetActive(true);

		gameplayCamerTarget = CameraFight.transform;
		vigneteBlurTarget = 0;
		vigneteIntensityTarget = 0;
		DepthOfFieldScatter tDof = CameraFight.GetComponent("DepthOfFieldScatter") as DepthOfFieldScatter;
		gamepalyCameraFocalDistTarget = tDof.focalLength;
		gameplayCameraApertureTarget = tDof.aperture;
		gameplayCameraFocalSizeTarget = tDof.focalSize;

		yield return new WaitForSeconds(3f);
		ouendanManager.ActivateTitan1();

		ouendanManager.StartGame(gameObject, false);
		
		yield return new WaitForSeconds(2.5f);
		
		TitanController.SetBool("easySelected", true);
		// Only the camera component is disabled; CameraFight stays active, so ChangeSequence and
		// EndGameAnim can still use its transform and depth of field as a target.
		CameraFight.camera.enabled = false;

		gameplayCamerTarget = TitanFightCamera.transform;
		vigneteBlurTarget = 0;
		vigneteIntensityTarget = 0;
		tDof = TitanFightCamera.GetComponent("DepthOfFieldScatter") as DepthOfFieldScatter;
		gamepalyCameraFocalDistTarget = tDof.focalLength;
		gameplayCameraApertureTarget = tDof.aperture;
		gameplayCameraFocalSizeTarget = tDof.focalSize;
	}

	/// <summary>
	/// Stopping all coroutines first leaves only one coroutine driving cameras and timing. Perseo
	/// finishing sequence 3 ends the fight; every other finish goes to ChangeSequence.
	/// </summary>
	public void OuendanSequenceFinished(OuendanManager.OuendanFighters currentFighter) {
		if (currentFighter == OuendanManager.OuendanFighters.Perseo && currentSequence == 3) {
			StopAllCoroutines();
			StartCoroutine(EndGameAnim());
		} else {
			StopAllCoroutines();
			StartCoroutine(ChangeSequence(currentFighter));
		}
	}

	/// <summary>
	/// After the Titan's turn, Perseo plays the same sequence 3.5 s later and the camera turns to
	/// him with the default vignette. After Perseo's turn, the round is scored, results are shown,
	/// and the Titan's next sequence starts with currentSequence raised.
	/// </summary>
	IEnumerator ChangeSequence (OuendanManager.OuendanFighters currentFighter) {

		yield return new WaitForSeconds(3f);

		if (currentFighter == OuendanManager.OuendanFighters.Titan) {
			
			yield return new WaitForSeconds(0.5f);
			
			if (currentSequence == 1) {
				ouendanManager.ActivatePerseo1();
				PerseoController.SetBool("easySelected", true);
				TitanController.SetBool("easySelected", false);
			} else if (currentSequence == 2) {
				ouendanManager.ActivatePerseo2();
				PerseoController.SetBool("mediumSelected", true);
				TitanController.SetBool("mediumSelected", false);
			} else  if (currentSequence == 3) {
				ouendanManager.ActivatePerseo3();
				PerseoController.SetBool("hardSelected", true);
				TitanController.SetBool("hardSelected", false);
			}
			
			yield return new WaitForSeconds(2f);
			
			gameplayCamerTarget = PerseoFightCamera.transform;
			vigneteBlurTarget = vigneteBlurDefault;
			vigneteIntensityTarget = vigneteIntensityDefault;
			DepthOfFieldScatter tDof = PerseoFightCamera.GetComponent("DepthOfFieldScatter") as DepthOfFieldScatter;
			gamepalyCameraFocalDistTarget = tDof.focalLength;
			gameplayCameraApertureTarget = tDof.aperture;
			gameplayCameraFocalSizeTarget = tDof.focalSize;
		} else {

			// On a tie, one point goes through AddToPlayerScore before the round is compared.
			if (ouendanManager.GetPerseoScore() == ouendanManager.GetTitanScore()) {
				ouendanManager.AddToPlayerScore(1);
			}

			if (ouendanManager.GetPerseoScore() > ouendanManager.GetTitanScore()) {
				roundsWon ++;
			}
			
			yield return new WaitForSeconds(1f);

			PerseoController.SetBool("mediumSelected", false);
			PerseoController.SetBool("easySelected", false);
			
			CheckScore();

			gameplayCamerTarget = CameraFight.transform;
			vigneteBlurTarget = 0;
			vigneteIntensityTarget = 0;
			DepthOfFieldScatter tDof = CameraFight.GetComponent("DepthOfFieldScatter") as DepthOfFieldScatter;
			gamepalyCameraFocalDistTarget = tDof.focalLength;
			gameplayCameraApertureTarget = tDof.aperture;
			gameplayCameraFocalSizeTarget = tDof.focalSize;
			ouendanManager.Hide();
			
			ouendanManager.endLevelTitan.Show();
			ouendanManager.PlayEndRoundSFX(GameplayCamera.GetComponent<AudioSource>());

			yield return new WaitForSeconds(6f);

			PlayEndAnims();

			yield return new WaitForSeconds(1f);
			// Example: after Perseo's turn in sequence 1, the Titan starts sequence 2 with
			// mediumSelected and currentSequence becomes 2. Sequence 3 never reaches here, because
			// OuendanSequenceFinished sends it to EndGameAnim.
			if (currentSequence == 1) {
				ouendanManager.ActivateTitan2();
				
				if (GameManager.Instance.CurrentReign != 3) {
					yield return new WaitForSeconds(1f);
				}
				
				TitanController.SetBool("mediumSelected", true);
			} else  if (currentSequence == 2) {
				ouendanManager.ActivateTitan3();
				
				if (GameManager.Instance.CurrentReign != 3) {
					yield return new WaitForSeconds(1f);
				}
				
				TitanController.SetBool("hardSelected", true);
			}
			currentSequence ++;

			yield return new WaitForSeconds(2f);

			gameplayCamerTarget = TitanFightCamera.transform;
			vigneteBlurTarget = 0;
			vigneteIntensityTarget = 0;
			tDof = TitanFightCamera.GetComponent("DepthOfFieldScatter") as DepthOfFieldScatter;
			gamepalyCameraFocalDistTarget = tDof.focalLength;
			gameplayCameraApertureTarget = tDof.aperture;
			gameplayCameraFocalSizeTarget = tDof.focalSize;
		}
	}

	/// <summary>
	/// Waits 1 s after the Titan's line, then swaps to the Perseo dialog camera and starts his
	/// dialog.
	/// </summary>
	IEnumerator StartPerseoDialog () {

		yield return new WaitForSeconds(1f);
		TitanIntroCameras.SetActive(false);
		PerseoDialogCamera.SetActive(true);
		PerseoDialog.StartDialog();
	}

	/// <summary>
	/// Round-end animations; the &gt;= means a tie plays as Perseo winning.
	/// </summary>
	void PlayEndAnims () {
		if (ouendanManager.GetPerseoScore() >= ouendanManager.GetTitanScore()) {
			TitanController.SetTrigger("Loose");
			PerseoController.SetTrigger("Win");
		} else {
			TitanController.SetTrigger("Win");
			PerseoController.SetTrigger("Loose");
		}
	}

	/// <summary>
	/// Fight-end animations chosen by rounds won; on a loss Perseo is first turned to a yaw of 150
	/// degrees.
	/// </summary>
	public void PlayEndGameAnims () {
		if (roundsWon > 1) {
			ouendanManager.PlayEndClip(true);

			TitanController.SetTrigger("LooseGame");
			PerseoController.SetTrigger("WinGame");
		} else {
			PerseoController.transform.eulerAngles = new Vector3(0, 150, 0);
			ouendanManager.PlayEndClip(false);

			TitanController.SetTrigger("WinGame");
			PerseoController.SetTrigger("LooseGame");
		}
	}

	/// <summary>
	/// Runs after Perseo's third turn: a 4 s pause, the fight camera again, the final round scored,
	/// then either the win path (EndGame, Titan explosion, end-level window) or the loss path (loss
	/// backdrop, retry panel). Both paths pick an end clip that plays at the close.
	/// </summary>
	IEnumerator EndGameAnim () {
		yield return new WaitForSeconds(2f);
		
		yield return new WaitForSeconds(2f);
		ouendanManager.Hide();
		gameplayCamerTarget = CameraFight.transform;
		vigneteBlurTarget = 0;
		vigneteIntensityTarget = 0;
		DepthOfFieldScatter tDof = CameraFight.GetComponent("DepthOfFieldScatter") as DepthOfFieldScatter;
		gamepalyCameraFocalDistTarget = tDof.focalLength;
		gameplayCameraApertureTarget = tDof.aperture;
		gameplayCameraFocalSizeTarget = tDof.focalSize;
		NGUITools.SetActiveSelf(ouendanManager.Pausebutton.gameObject, true);

		if (ouendanManager.GetPerseoScore() == ouendanManager.GetTitanScore()) {
			ouendanManager.AddToPlayerScore(1);
		}

		if (ouendanManager.GetPerseoScore() > ouendanManager.GetTitanScore()) {
			roundsWon ++;
		}

		// WaitForSeconds counts scaled time, so the delays below last their stated length only at
		// a scale of 1.
		Time.timeScale = 1;

		if (roundsWon > 1) {
			//// TITAN LOOSE/PERSEO WIN
			EndGame();
			ouendanManager.endLevelTitan.Show();
			ouendanManager.PlayEndRoundSFX(GameplayCamera.GetComponent<AudioSource>());
			yield return new WaitForSeconds(8f);

			PlayEndGameAnims();

			gameplayCamerTarget = EndGameCameraWin.transform;
			tDof = EndGameCameraWin.GetComponent("DepthOfFieldScatter") as DepthOfFieldScatter;
			gamepalyCameraFocalDistTarget = tDof.focalLength;
			gameplayCameraApertureTarget = tDof.aperture;
			gameplayCameraFocalSizeTarget = tDof.focalSize;

			yield return new WaitForSeconds(2f);
			TitanExplosion.SetActive(true);
			NGUITools.PlaySound(TitanVanish);
			TitanController.gameObject.SetActive(false);
			ouendanManager.endLevelTitan.Hide();
			// Hides the object that holds the medals.
			ouendanManager.Medals[0].transform.parent.gameObject.SetActive(false);
			NGUITools.SetActiveSelf(ouendanManager.Pausebutton.gameObject, false);

			yield return new WaitForSeconds(1f);
			GodRays.SetActive(false);
			

			ouendanManager.ShowResultNotification(true);
			vigneteBlurTarget = 0;
			vigneteIntensityTarget = 0;
			yield return new WaitForSeconds(1f);
			ouendanManager.HideResultNotification();
			
			GameManager.Instance.MenuManager.GotoToEndLevelOuendan(EndLevelWindow.EndLevelType.Titan);
			yield return new WaitForSeconds(2f);
			EndLevelMusicSource.clip = WinGame;
 		} else {
			//// TITAN WIN/PERSEO LOOSE
			ouendanManager.endLevelTitan.Show();
			ouendanManager.PlayEndRoundSFX(GameplayCamera.GetComponent<AudioSource>());
			yield return new WaitForSeconds(8f);
			gameplayCamerTarget = EndGameCameraLoose;
			vigneteBlurTarget = 0;
			vigneteIntensityTarget = 0;
			tDof = EndGameCameraLoose.GetComponent("DepthOfFieldScatter") as DepthOfFieldScatter;
			gamepalyCameraFocalDistTarget = tDof.focalLength;
			gameplayCameraApertureTarget = tDof.aperture;
			gameplayCameraFocalSizeTarget = tDof.focalSize;
			
			LooseBackGround.SetActive(true);

			PlayEndGameAnims();
			ouendanManager.endLevelTitan.Hide();
			ouendanManager.Medals[0].transform.parent.gameObject.SetActive(false);
			NGUITools.SetActiveSelf(ouendanManager.Pausebutton.gameObject, false);

			ouendanManager.ShowResultNotification(false);
			yield return new WaitForSeconds(2f);

			ouendanManager.HideResultNotification();

			yield return new WaitForSeconds(2f);

			GameManager.Instance.MenuManager.ShowRetryPanel();
			EndLevelMusicSource.clip = LooseGame;
		}

		// Plays whichever end clip the branch chose.
		EndLevelMusicSource.Play();

		
	}

	/// <summary>
	/// Parents the current camera to the player character so it follows him; DetachCamera leaves it
	/// where it is.
	/// </summary>
	public void AttachCamera () {
		currentCamera.transform.parent = cController.transform;
	}

	public void DetachCamera () {
		currentCamera.transform.parent = null;
	}

	/// <summary>
	/// Keeps one triggered camera active at a time by turning the old one off before replacing
	/// currentCamera.
	/// </summary>
	public void OverrideCamera (GameObject newCam) {
		currentCamera.SetActive(false);
		currentCamera = newCam;
		currentCamera.SetActive(true);
	}

	/// <summary>
	/// Ends the walk-in: destroys the player character, and with it pController, so the skip check
	/// can no longer fire. Then it shows both fighters and hands over to the Titan intro cameras.
	/// </summary>
	public void StopPerseo () { 
		NGUITools.SetActiveSelf(ouendanManager.Pausebutton.gameObject, false);
		Destroy(cController.gameObject);
		PerseoController.gameObject.SetActive(true);
		TitanController.gameObject.SetActive(true);
		currentCamera.SetActive(false);
		TitanIntroCameras.SetActive(true);
	}
}
