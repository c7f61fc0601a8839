/*
 * Runs a boss fight built on several animators and an OuendanManager rhythm game. Start hides the
 * gameplay objects, creates a fresh LevelScore shared through GameManager.LastScore, and opens in
 * Intro when a menu manager exists, otherwise straight in Combat. StartOuendan and HideOuendan
 * bracket each rhythm sequence and record a medal into Score. Update watches Perseo's score and
 * runs the loss sequence once it drops to zero. EndGame then merges Score into the saved best
 * score or shows the retry panel.
 */
using UnityEngine;
using UnityEngine.Internal;
using System.Collections;

public class GruntController : MonoBehaviour {

	public enum GruntStates { Intro = 0, Combat, Loose, Win, }

	public GameObject[] GameplaySecuence;
	public OuendanManager ouendanManager;
	public Animator PerseoCombat;
	public Animator PerseoIntro;
	public Animator GruntCombat;
	public Transform GruntIntro;
	public GameObject[] ParticleList;
	public AudioSource[] AudioFxList;

	/// <summary>
	/// While true, Update never triggers a loss, whatever Perseo's score.
	/// </summary>
	public bool ForceWin = true;

	[HideInInspector]
	public LevelScore Score;
	private LevelScore BestScore;

	private Animator gruntSequence;
	private GruntStates currentState = GruntStates.Intro;
	private bool gameLost = false;
	private bool ouendanStarted = false;
	/// <summary>
	/// Holds the id given to StartOuendan before clamping, so HideOuendan records a medal only for
	/// ids 1 to 3.
	/// </summary>
	private int currentSequence;

	private static int StartState = Animator.StringToHash("Base Layer.Idle");

	void Start()
	{
		for (int i = 0; i < GameplaySecuence.Length; i++) {
			GameplaySecuence[i].SetActive(false);
		}

		gruntSequence = GetComponent<Animator>();
		gruntSequence.speed = 1;
		PerseoCombat.gameObject.SetActive(false);

		BestScore = GameManager.Instance.GetBestCurrentLevelScore();

		Score = new LevelScore();
		GameManager.Instance.LastScore = Score;

		ouendanManager.RestartScore();
		if (GameManager.Instance.MenuManager) {
			SetState(GruntStates.Intro);
		}
		else {
			SetState(GruntStates.Combat);
		}
	}

	/// <summary>
	/// Timeline: flash and hide buttons, switch to Loose after 0.2 s, explode 3.5 s later, then
	/// reset the animator speeds.
	/// </summary>
	IEnumerator LooseSequence()
	{
		ouendanManager.PlayEndClip(false);
		ouendanManager.HideButtons();
		DoDelayedFlash(0.2f);

		yield return new WaitForSeconds(0.2f);

		SetState(GruntStates.Loose);

		yield return new WaitForSeconds(3.5f);

		//End Game
		ouendanManager.LooseWithExplosion();

		ResetSpeed();

		yield return new WaitForSeconds(1);
	}

	void Update()
	{
		switch(currentState)
		{
		case GruntStates.Combat:

			if (ouendanManager.GetPerseoScore() <= 0f && !gameLost && !ForceWin) {
				// gameLost keeps this branch from firing again each frame, and StopAllCoroutines
				// cancels anything else this component had running before the loss sequence
				// starts.
				gameLost = true;
				ouendanManager.ForceLoose();
				ouendanManager.Pausebutton.gameObject.SetActive( false );
				EndSlowMotion();
				StopAllCoroutines();
				StartCoroutine(LooseSequence());
			}
			break;
		}

	}

	void OnDestroy()
	{
		if (ouendanManager) {
			// Ties the rhythm manager's lifetime to this controller.
			Destroy(ouendanManager.gameObject);
		}
	}
	
	public void SetState(GruntStates newState)
	{
		currentState = newState;
		switch(currentState)
		{
		case GruntStates.Intro:	
			break;
			
		case GruntStates.Combat:

			GruntCombat.transform.parent.parent.gameObject.SetActive(true);
			PerseoCombat.gameObject.SetActive(true);
			PerseoIntro.gameObject.SetActive(false);
			// The intro grunt is destroyed rather than hidden, so it cannot be shown again.
			Destroy(GruntIntro.gameObject);

			GruntCombat.SetTrigger("Fight");
			PerseoCombat.SetTrigger("Fight");

			GruntCombat.Play("Combat",0,0);
			PerseoCombat.Play("Combat",0,0);

			gruntSequence.Play("Combat",0,0);
			break;
		case GruntStates.Loose:

			for (int i = 0; i < ParticleList.Length; i++) {
				ParticleList[i].gameObject.SetActive(false);
			}

			EndSlowMotion();

			GruntCombat.SetBool("Win",false);
			PerseoCombat.SetBool("Win",false);
			gruntSequence.SetBool("Win",false);

			gruntSequence.Play("Loose",0,0);
			PerseoCombat.Play("Loose",0,0);
			GruntCombat.Play("Loose",0,0);

			break;
			
		case GruntStates.Win:

			break;
		}
	}

	public void EndGame()
	{
		gruntSequence.enabled = false;
		ouendanManager.Medals[0].transform.parent.gameObject.SetActive( false );
		ouendanManager.Pausebutton.gameObject.SetActive( false );
		
		if (!gameLost) {
			SetState (GruntStates.Win);

			BestScore.Completed = true;
			BestScore.VinylsInLevel = Score.VinylsInLevel;
			// Only a faster time replaces the best; example: 40 against a best of 55 stores 40.
			// The medal flags below are only ever set, never cleared.
			if( Score.TotalTime < BestScore.TotalTime )
				BestScore.SetScoretime( Score.TotalTime );
			
			if( Score.AllVinyls )
				BestScore.AllVinyls = true;
			
			if( Score.Intact)
				BestScore.Intact = true;

			if( Score.PegasusFound )
				BestScore.PegasusFound = true;
		
			AchievementManager.SetAchievementState( AchievementTypes.WIN_GRUNT, true );

			// Needs all three medals from HideOuendan in this run.
			if( Score.AllVinyls && Score.Intact && Score.PegasusFound )
			{
				MissionsManager.Instance.Setter_Beat_a_Grunt_without_a_single_fail();

				AchievementManager.AddInAchievement( AchievementTypes.WIN_GRUNT_3_TIMES_3_MEDALS, 1 );

			}

			
			GameManager.Instance.SaveCurrentLevelInfo( BestScore );

			GameManager.Instance.MenuManager.GotoToEndLevelOuendan(EndLevelWindow.EndLevelType.Grunt);
			AchievementManager.XLevelCompleted();
			AchievementManager.XGruntDefeated();

		}
		else 
		{
			GameManager.Instance.MenuManager.ShowRetryPanel();
		}
	}

	public void StartSlowMotion(float speed)
	{
		GruntCombat.speed = speed;
		PerseoCombat.speed = speed;
		PerseoIntro.speed = speed;
		gruntSequence.speed = speed;
	}

	public void PlayFx(int id)
	{
		AudioFxList[id].Play();
	}

	public void EndSlowMotion()
	{
		ResetSpeed();
	}

	private void ResetSpeed()
	{
		GruntCombat.speed = 1;
		PerseoCombat.speed = 1;
		PerseoIntro.speed = 1;
		gruntSequence.speed = 1;
	}

	public void HideOuendan()
	{
		// Read before RestartPerfect, since that call clears the flag.
		bool perfect = OuendanManager.SequencePerfet;
		ouendanManager.RestartPerfect();

		switch (currentSequence) {
		case 1:
			Score.Intact = perfect;
			if (perfect){
				ouendanManager.Medals[0].spriteName = "medalla_1";
				ouendanManager.MedalEffects[0].SetActive(true);
			}
			break;
		case 2:
			Score.AllVinyls = perfect;
			if (perfect){
				ouendanManager.Medals[1].spriteName = "medalla_2";
				ouendanManager.MedalEffects[1].SetActive(true);

			}
			break;
		case 3:
			Score.PegasusFound = perfect;
			if (perfect){
				ouendanManager.Medals[2].spriteName = "medalla_3";
				ouendanManager.MedalEffects[2].SetActive(true);
			}
			break;
		}

		ouendanManager.Hide();
	}

	public void StartOuendan(int id)
	{
		if (gameLost)
			return;

		currentSequence = id;
		id = Mathf.Clamp (id, 1, 3);

		// The rhythm game is started only on the first sequence; later calls just restart it and
		// switch Perseo's setup.
		if (!ouendanStarted) {
			ouendanStarted = true;
			ouendanManager.ActivatePerseo1();
			ouendanManager.StartGame (gameObject, true);
		}

		ouendanManager.Restart ();
		switch (id) {
		case 2:
			ouendanManager.ActivatePerseo2();
			break;
		case 3:
			ouendanManager.ActivatePerseo3();
			break;
		}
	}

	public void OnCombatEnd()
	{
		Debug.Log ("Combat End");
	}

	public void EnableParticlesFromList(int id)
	{
		ParticleList[id].SetActive(true);
	}

	public void DisableParticlesFromList(int id)
	{
		ParticleList[id].SetActive(false);
	}

	public void PlayMusic()
	{
		ouendanManager.Play ();
	}

	public void DoDelayedFlash(float duration)
	{
		// Flashes only when a menu manager is present.
		if (GameManager.Instance.MenuManager) {
			GameManager.Instance.MenuManager.DoWhiteFlash( duration );
		}
	}

	public void DoFlash()
	{
		DoDelayedFlash(1.3f);
	}
}
