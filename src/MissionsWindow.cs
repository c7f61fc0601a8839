/*
 * Shows the hero level and vinyl total above a mission list. When UpdateWindow finds a finished
 * mission pack, it grants the reward at once and plays a timed level-up sequence. UpdateWindow,
 * run on each enable, raises the level and adds the vinyls in GameManager up front, while
 * NewLevelAnimation reveals them step by step, completes the missions, saves and then allows
 * closing. The canHide flag blocks closing during that sequence, and canSkip lets any key speed it
 * up through Time.timeScale, which Hide and the end of the sequence set back to 1.
 */
using UnityEngine;
using System.Collections;

public class MissionsWindow : UIWindow {

	public MainMenuManager mainMenuManager;
	public UIMissionManager MissionManager;
	public UILabel CurrentLevel;
	public UILabel CurrentVinyls;
	public UITweener MissionsTween;
	public GameObject DefaultButton;
	public UITweener BackGround;
	public UITweener MedalTween;
	public UITweener MedalFooterTween;
	public TweenTransform MedalVinyls;
	public Transform ConfetiLocation;
	public Transform ConfetiParticles;
	public UILabel MedalHeroLevel;
	public AudioClip LevelUp;
	public GameObject FxExplosion;
	AudioSource celebrationSource;
	UIWidget medalVinylsLabel;
	/// <summary>
	/// Holds the tween's authored delay from Start. Show copies it back and Hide zeroes it, so
	/// every show after a hide starts the tween at once.
	/// </summary>
	float missionsTweenDelay;
	bool canSkip;
	bool canHide;
	
	void Start () {
		medalVinylsLabel = (MedalVinyls.GetComponent<UIWidget>());
		missionsTweenDelay = MissionsTween.delay;
	}

	public override void Show()
	{
		base.Show();
		MissionsTween.delay = missionsTweenDelay;
	}

	public override void Hide()
	{
		missionsTweenDelay = 0;
		Time.timeScale = 1;
		if (mainMenuManager) mainMenuManager.HideMissions();
		base.Hide ();
	}

	void OnEnable()
	{
		UICamera.selectedObject = DefaultButton;
		FxExplosion.SetActive(false);
		UpdateWindow();
	}

	// Update is called once per frame
	void Update () {
		if(isActive)
		{
			// canSkip turns true one second into the animation and is cleared here, so the skip
			// fires once. At timeScale 30, every later WaitForSeconds in the coroutine passes 30
			// times faster.
			if(canSkip && InputVELDANIA.AnyKeyDown)
			{
				canSkip = false;
				Time.timeScale = 30;
			}
			else if(InputVELDANIA.GetButtonDown("Back") || InputVELDANIA.GetButtonDown("B") || InputVELDANIA.GetKeyDown(KeyCode.Escape))
			{
				HideWindow();
			}
		}
	}

	public void HideWindow()
	{
		// Closing is refused while canHide is false, which lasts from a reward being granted in
		// UpdateWindow until the animation ends.
		if(canHide == true && IsActive)
		{
			Hide();
			NGUITools.PlaySound(GameManager.Instance.MenuManager.ClipCancel);
			if(celebrationSource != null)
				celebrationSource.Stop();
		}
	}

	IEnumerator NewLevelAnimation()
	{
		yield return new WaitForSeconds(1.0f);
		canSkip = true;

		BackGround.Play(true);

		yield return new WaitForSeconds(0.5f);

		celebrationSource = NGUITools.PlaySound(LevelUp);
		MedalTween.Play(true);

		yield return new WaitForSeconds(MedalTween.duration + 0.3f);

		if(GameManager.Instance.HeroLevel < GameManager.MAXHEROLEVEL)
		{
			MedalHeroLevel.text = GameManager.Instance.HeroLevel.ToString();
		}
		else
		{
			MedalHeroLevel.text = "MAX";
		}

		MedalFooterTween.Play(true);

		GameObject confeti = Instantiate(ConfetiParticles.gameObject) as GameObject;
		FxExplosion.SetActive(true);

		confeti.transform.parent = ConfetiLocation;
		confeti.transform.localScale = Vector3.one;
		confeti.transform.localPosition = Vector3.zero;
		confeti.transform.localRotation = Quaternion.identity;

		yield return new WaitForSeconds(MedalFooterTween.duration + 0.5f);

		medalVinylsLabel.MarkAsChanged();
		mainMenuManager.menuManager3D.ZeusMissions.SetTrigger("MissionsCompleted");
		mainMenuManager.menuManager3D.ZeusMissionsParticles.SetActive(true);
		
		// After a skip, canSkip is false, so this wait and the ones in the counter loop below are
		// not taken, and the remaining counting runs within this frame.
		if(canSkip)
			yield return new WaitForEndOfFrame();
		MedalTween.Play(false);
		MedalFooterTween.Play(false);
		// Spreads the counter over about 1.5 seconds of waits, one per step of 21; with a reward of
		// 300, each wait lasts 0.105 s.
		float vinylTime = 21 * 1.5f / MissionsManager.Instance.GetCurrentMissionPackReward();

		for(int i = 0; i < MissionsManager.Instance.GetCurrentMissionPackReward(); i++)
		{
			i += 20;
			// Counts up from the pre-reward total, since the reward was already added in
			// UpdateWindow.
			CurrentVinyls.text = (GameManager.Instance.VinylsCollected - MissionsManager.Instance.GetCurrentMissionPackReward() + i).ToString();

			if(canSkip == true)
				yield return new WaitForSeconds(vinylTime);
		}

		// Sets the exact total, whatever value the stepped loop last showed.
		CurrentVinyls.text = GameManager.Instance.VinylsCollected.ToString();
		
		BackGround.Play(false);
		MissionsManager.Instance.CompleteAllActualMissions();
		MissionManager.Hide();

		yield return new WaitForSeconds(0.5f);

		if(GameManager.Instance.HeroLevel < GameManager.MAXHEROLEVEL)
		{
			CurrentLevel.text = GameManager.Instance.HeroLevel.ToString();
		}
		else
		{
			CurrentLevel.text = "MAX";
		}

		MissionManager.Show();

		Time.timeScale = 1;
		canSkip = false;
		canHide = true;

		GameManager.Instance.SaveGame();

		yield return new WaitForSeconds(3.5f);

		mainMenuManager.menuManager3D.ZeusMissionsParticles.SetActive(false); 
	}

	public void UpdateWindow()
	{
		if(GameManager.Instance.HeroLevel < GameManager.MAXHEROLEVEL)
		{
			CurrentLevel.text = GameManager.Instance.HeroLevel.ToString();
		}
		else
		{
			CurrentLevel.text = "MAX";
		}
		
		// Written before the reward is added below, so the label starts at the old total and the
		// animation counts it up.
		CurrentVinyls.text = GameManager.Instance.VinylsCollected.ToString();

		// Also written before HeroLevel++ below, so the medal first shows the old level and
		// NewLevelAnimation swaps in the new one after the medal tween.
		if(GameManager.Instance.HeroLevel < GameManager.MAXHEROLEVEL)
		{
			MedalHeroLevel.text = GameManager.Instance.HeroLevel.ToString();
		}
		else
		{
			MedalHeroLevel.text = "MAX";
		}

		if(MissionsManager.Instance.CheckMissionPackCompletion() == true && MissionsManager.Instance.AllPacksFinished() == false)
		{
			canHide = false;
			MedalVinyls.GetComponent<UILabel>().text = "+" + MissionsManager.Instance.GetCurrentMissionPackReward();
			GameManager.Instance.HeroLevel++;
			MissionsManager.Instance.PrepareVariables();
			AchievementManager.XHeroLevelAquired();
			
			GameManager.Instance.VinylsCollected += MissionsManager.Instance.GetCurrentMissionPackReward();
			AchievementManager.UpdateAchievementsState();
			
			// Stops any earlier run of the sequence so that only one run drives the labels and
			// timeScale.
			StopAllCoroutines();
			StartCoroutine(NewLevelAnimation());
		}
		else
		{
			canHide = true;
		}
	}
}
