/*
 * Drives the results window shown after a level, titan or grunt fight. It fills in the reign/level
 * header and resets the three medals (all vinyls, intact, pegasus) to their off state. Once the
 * open tween finishes, a coroutine counts up the collected vinyls and switches on each earned
 * medal with a sound. Any key pressed while canSkip is true sets Time.timeScale to 30, so the
 * scaled waits in that coroutine rush through. The coroutine later restores the scale to 1 and
 * clears canSkip, which lets Update turn confirm and back inputs into clicks on DefaultButton or
 * RetryButton; closing the window undoes the time scale and stops the vinyl loop sound.
 */
using UnityEngine;
using System.Collections;

public class EndLevelWindow : UIWindow 
{
    /// <summary>
    /// Selects the score source and the animation. Level reads the LevelManager score and counts
    /// vinyls up; Titan and Grunt read the Score of the TitanManager or GruntController found in
    /// the scene.
    /// </summary>
    public enum EndLevelType
    {
        Level,
        Titan,
        Grunt
    }


	public EndLevelType CurrentType;
	public UILabel OuendanHeader;

	public MainMenuManager mainMenuManager;
	public UITweener EndLevelPegasusON;
	public GameObject EndLevelPegasusOff;

	public UITweener EndLevelIntactusON;
	public GameObject EndLevelIntactusOff;

	public UITweener EndLevelVinilusON;
	public GameObject EndLevelVinilusOff;

	public GameObject EndLevelPlayPegasusButton;
	public GameObject EndLevelGoToMenuButton;

	public UILabel CurrentLevel;
	public UILabel EndLevelVinilusCollectedText;
	public GameObject DefaultButton;
	public GameObject RetryButton;

	public UITweener[] PilarTweens;

	LevelManager levelManager;
	TitanManager titanManager;
	GruntController gruntManager;
	UITweener buttonsTweener;
	UITweener totalVinylsTweener;

	/// <summary>
	/// Inspector delays of the inherited tweens, captured in Start so that Show can restore them
	/// after Hide has overwritten them with 0.3 s.
	/// </summary>
	float[] tweensDelay;
	float buttonsTweenerDelay;

	/// <summary>
	/// True from Show until the reveal coroutine clears it. While true, any key speeds the
	/// animation up; while false, and once the time scale is back at 1, menu inputs are accepted.
	/// </summary>
	bool canSkip = false;

	AudioSource vinylFx;

	void Start()
	{
		// Cache the configured delays here. Show only restores them when this array exists, so a
		// Show that runs before Start leaves the tweens as configured.
		tweensDelay = new float[tweens.Length];
		for (int i = 0; i < tweens.Length; i++)
		{
			tweensDelay[i] = tweens[i].delay;
		}

		// The pegasus and menu buttons share a parent whose tweener slides them in; its delay is
		// saved so Show can restore it the same way.
		buttonsTweener = EndLevelPlayPegasusButton.transform.parent.GetComponent<UITweener>();
		buttonsTweenerDelay = buttonsTweener.delay;

		totalVinylsTweener = EndLevelVinilusCollectedText.GetComponent<UITweener>();

		UpdateLevelInfo();
	}

	void OnEnable()
	{
		// Refreshes labels and medals each time the window is re-enabled, because Unity runs Start
		// only on the first activation.
		UpdateLevelInfo();
		UICamera.selectedObject = DefaultButton.gameObject;
	}

	public void UpdateLevelInfo()
	{
		// Level 15 is labelled as the titan stage and 14 as the grunt stage. Any other number is
		// printed, e.g. reign 2 level 3 gives the REIGN text + "2 | " + the LEVEL text + " 3".
		if (GameManager.Instance.CurrentLevel == 15)
		{
			CurrentLevel.text = Localization.Get("REIGN") + GameManager.Instance.CurrentReign.ToString() + " | " + Localization.Get("TITAN");
		}
		else if (GameManager.Instance.CurrentLevel == 14)
		{
			CurrentLevel.text = Localization.Get("REIGN") + GameManager.Instance.CurrentReign.ToString() + " | " + Localization.Get("GRUNT");
		}
		else
		{
			CurrentLevel.text = Localization.Get("REIGN") + GameManager.Instance.CurrentReign.ToString() + " | " + Localization.Get("LEVEL") + " " + GameManager.Instance.CurrentLevel.ToString();
		}

		// Zeroes and hides the vinyl counter so the count-up starts from 0 every time.
		if (EndLevelVinilusCollectedText)
		{
			EndLevelVinilusCollectedText.text = "0";
			NGUITools.SetActiveSelf(EndLevelVinilusCollectedText.transform.parent.gameObject, false);
		}

		// Every medal starts with its off graphic visible and its on tweener hidden; the reveal
		// flips only the earned ones.
		NGUITools.SetActiveSelf(EndLevelIntactusOff, true);
		NGUITools.SetActiveSelf(EndLevelVinilusOff, true);

		NGUITools.SetActiveSelf(EndLevelPegasusOff, true);

		NGUITools.SetActiveSelf(EndLevelIntactusON.gameObject, false);
		NGUITools.SetActiveSelf(EndLevelVinilusON.gameObject, false);
		NGUITools.SetActiveSelf(EndLevelPegasusON.gameObject, false);

		EndLevelPlayPegasusButton.SetActive(false);

		// Titan and Grunt always show the menu button. Their manager is looked up in the scene
		// here because EndTitanAnimation reads its Score.
		if (CurrentType == EndLevelType.Titan)
		{
			OuendanHeader.text = Localization.Get("TITAN_DEFEATED");
			NGUITools.SetActiveSelf(EndLevelGoToMenuButton, true);

			titanManager = FindObjectOfType(typeof(TitanManager)) as TitanManager;
		}
		else if (CurrentType == EndLevelType.Grunt)
		{
			OuendanHeader.text = Localization.Get("GRUNT_DEFEATED");
			NGUITools.SetActiveSelf(EndLevelGoToMenuButton, true);

			gruntManager = FindObjectOfType(typeof(GruntController)) as GruntController;
		}
		else
		{
			// For normal levels the pegasus result picks the focused button. With a pegasus found,
			// the menu button is hidden and the play-pegasus button becomes DefaultButton;
			// otherwise the menu button is the default.
			levelManager = GameManager.Instance.LevelManager;

			NGUITools.SetActiveSelf(EndLevelGoToMenuButton, !levelManager.Score.PegasusFound);
			if (levelManager.Score.PegasusFound)
			{
				DefaultButton = EndLevelPlayPegasusButton;
			}
			else
			{
				DefaultButton = EndLevelGoToMenuButton;
			}
		}
	}

	public override void Show()
	{
		// Puts the original delays back so opening plays the full staggered sequence; null means
		// Start has not cached them yet.
		if (tweensDelay != null)
		{
			for (int i = 0; i < tweensDelay.Length; i++)
			{
				tweens[i].delay = tweensDelay[i];
			}

			buttonsTweener.delay = buttonsTweenerDelay;
		}

		// Arms the skip: until the coroutine clears it, a key press speeds the reveal up instead
		// of clicking a button.
		canSkip = true;

		base.Show();
	}

	public override void Hide()
	{
		if (!IsActive) return;

		// A uniform 0.3 s delay makes the closing sequence shorter than the staggered opening;
		// Show restores the originals.
		if (tweensDelay != null)
		{
			for (int i = 0; i < tweensDelay.Length; i++)
			{
				tweens[i].delay = 0.3f;
			}
		}
		
		base.Hide();
	}

    public override void OnFinish()
    {
        base.OnFinish();

        // Open case: focus and hover the default button, then start the matching reveal coroutine.
        // Closed case: undo the skip state, since a skip may have left the time scale at 30 and
        // the vinyl loop sound playing.
        if (IsActive || !IsHide)
        {
            UICamera.selectedObject = DefaultButton.gameObject;
            DefaultButton.SendMessage("OnHover", true, SendMessageOptions.DontRequireReceiver);
            if (CurrentType == EndLevelType.Level)
                StartCoroutine(EndAnimation());
            else
                StartCoroutine(EndTitanAnimation());
        }
        else
        {
            canSkip = false;
            Time.timeScale = 1.0f;
            GameManager.Instance.AudioManager.StopFX(mainMenuManager.GetFxEmitteR(), "VinylLoop", true);
        }
	}

	public void TryPlayPegasus()
	{
		mainMenuManager.EndLevelGoToPegasus();
	}

    void Update()
    {

        if (!IsActive)
            return;

        // Input is ignored while the user-lost or controller-lost panels are showing.
        if (!GameManager.Instance.MenuManager.UserLost.gameObject.activeSelf && !GameManager.Instance.MenuManager.ControlerLost.gameObject.activeSelf)
        {
            if (canSkip && InputVELDANIA.AnyKeyDown && IsActive)
            {
                // Scaled time now runs 30 times faster, so each WaitForSeconds in the reveal
                // coroutines passes much sooner; e.g. a 0.3 s wait ends after 0.01 s of real time.
                Time.timeScale = 30.0f;

                canSkip = false;
            }
            else if (!canSkip && IsActive && Time.timeScale == 1.0f)
            {
                // Back, Jump or Return click the default button; Attack or Escape broadcast a
                // click to RetryButton and its children.
                if (InputVELDANIA.GetButtonDown("Back") ||
                    InputVELDANIA.GetButtonDown("Jump") ||
                    InputVELDANIA.GetKeyDown(KeyCode.Return))
                {
                    DefaultButton.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
                }
                else if (InputVELDANIA.GetButtonDown("Attack") || InputVELDANIA.GetKeyDown(KeyCode.Escape))
                {
                    RetryButton.BroadcastMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
                }
            }
        }
    }
	/// <summary>
	/// Sets the final state of EndAnimation in one step: it shows the full vinyl count and turns on
	/// each earned medal, with no waits or medal sounds.
	/// </summary>
	void SkipAnimation()
	{

		canSkip = false;

		NGUITools.SetActiveSelf(EndLevelVinilusCollectedText.transform.parent.gameObject, true);
		EndLevelVinilusCollectedText.text = levelManager.Score.VinylsCollected.ToString("00");

		totalVinylsTweener.ResetToBeginning();
		totalVinylsTweener.PlayForward();


		if (levelManager.Score.AllVinyls)
		{
			NGUITools.SetActiveSelf(EndLevelVinilusON.gameObject, true);
			EndLevelVinilusON.ResetToBeginning();
			EndLevelVinilusON.PlayForward();

			NGUITools.SetActiveSelf(EndLevelVinilusOff, false);

		}

		if (levelManager.Score.Intact)
		{
			NGUITools.SetActiveSelf(EndLevelIntactusON.gameObject, true);
			EndLevelIntactusON.ResetToBeginning();
			EndLevelIntactusON.PlayForward();

			NGUITools.SetActiveSelf(EndLevelIntactusOff, false);

		}
		
		if (levelManager.Score.PegasusFound)
		{
			NGUITools.SetActiveSelf(EndLevelPegasusON.gameObject, true);
			EndLevelPegasusON.ResetToBeginning();
			EndLevelPegasusON.PlayForward();
			buttonsTweener.ResetToBeginning();
			buttonsTweener.Play(true);

			UICamera.selectedObject = EndLevelPlayPegasusButton.gameObject;

			NGUITools.SetActiveSelf(EndLevelPegasusOff, false);
			NGUITools.SetActiveSelf(EndLevelPlayPegasusButton, true);

			UICamera.selectedObject = EndLevelPlayPegasusButton;
            EndLevelPlayPegasusButton.SendMessage("OnHover", true, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// Reveal sequence for normal levels, started from OnFinish. Its waits use scaled time, so a
	/// skip shortens them.
	/// </summary>
	IEnumerator EndAnimation()
	{

		yield return new WaitForSeconds(1.0f);

		if (levelManager.Score.PegasusFound)
		{
			UICamera.selectedObject = EndLevelPlayPegasusButton;
            EndLevelPlayPegasusButton.SendMessage("OnHover", true, SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			UICamera.selectedObject = DefaultButton.gameObject;
            DefaultButton.SendMessage("OnHover", true, SendMessageOptions.DontRequireReceiver);
		}

		NGUITools.SetActiveSelf(EndLevelVinilusCollectedText.transform.parent.gameObject, true);


		yield return new WaitForSeconds(0.01f);

		// The loop sound's AudioSource is kept so its pitch can rise with the count.
		vinylFx = GameManager.Instance.AudioManager.PlayFX(mainMenuManager.GetFxEmitteR(),"VinylLoop");

		int i = 0;
		// Counts up one vinyl per frame. When a key press clears canSkip, the loop exits early and
		// the exact total is written just below.
		while (canSkip && i < levelManager.Score.VinylsCollected)
		{
			i++;
			// Pitch rises by 0.02 per vinyl, e.g. the 25th vinyl plays at 1.5.
			vinylFx.pitch = 1.0f + i / 50.0f;
			// The two-digit format pads small counts, e.g. 7 becomes "07".
			EndLevelVinilusCollectedText.text = i.ToString("00");
			if( canSkip )
			{
				yield return new WaitForEndOfFrame();
			}
			else
			{
				yield return new WaitForSeconds(0.1f);
			}
		}

		// Stop the loop sound and write the exact total, which also covers a count that was
		// interrupted.
		GameManager.Instance.AudioManager.StopFX(mainMenuManager.GetFxEmitteR(), "VinylLoop", true);
		EndLevelVinilusCollectedText.text = levelManager.Score.VinylsCollected.ToString("00");

		totalVinylsTweener.ResetToBeginning();
		totalVinylsTweener.PlayForward();

		yield return new WaitForSeconds(0.3f);

		if (levelManager.Score.AllVinyls)
		{
			GameManager.Instance.AudioManager.PlayFX(mainMenuManager.GetFxEmitteR(),"Medalla");
			NGUITools.SetActiveSelf(EndLevelVinilusON.gameObject, true);
			EndLevelVinilusON.ResetToBeginning();
			EndLevelVinilusON.PlayForward();

			NGUITools.SetActiveSelf(EndLevelVinilusOff, false);

			yield return new WaitForSeconds(0.3f);
		}

		yield return new WaitForSeconds(0.3f);

		// From here the time scale is normal and canSkip is false. Update starts accepting menu
		// input while the remaining medals play at normal speed.
		canSkip = false;
		Time.timeScale = 1.0f;



		if(levelManager.Score.Intact)
		{
			GameManager.Instance.AudioManager.PlayFX(mainMenuManager.GetFxEmitteR(),"Medalla");
			NGUITools.SetActiveSelf(EndLevelIntactusON.gameObject, true);
			EndLevelIntactusON.ResetToBeginning();
			EndLevelIntactusON.PlayForward();

			NGUITools.SetActiveSelf(EndLevelIntactusOff, false);

			yield return new WaitForSeconds(0.3f);
		}

		// A found pegasus also slides in the button row, shows the play-pegasus button and moves
		// focus to it.
		if (levelManager.Score.PegasusFound)
		{
			GameManager.Instance.AudioManager.PlayFX(mainMenuManager.GetFxEmitteR(),"Medalla");
			NGUITools.SetActiveSelf(EndLevelPegasusON.gameObject, true);
			EndLevelPegasusON.ResetToBeginning();
			EndLevelPegasusON.PlayForward();
			buttonsTweener.ResetToBeginning();
			buttonsTweener.Play(true);

			NGUITools.SetActiveSelf(EndLevelPegasusOff, false);

			NGUITools.SetActiveSelf(EndLevelPlayPegasusButton, true);

			UICamera.selectedObject = EndLevelPlayPegasusButton;
			EndLevelPlayPegasusButton.SendMessage("OnHover", true, SendMessageOptions.DontRequireReceiver);

			yield return new WaitForSeconds(1.0f);
		}
	}


	/// <summary>
	/// Reveal sequence for titan and grunt results. It keeps the medal order of EndAnimation but
	/// has no vinyl count-up, and it reads the score of the manager found in UpdateLevelInfo.
	/// </summary>
	IEnumerator EndTitanAnimation()
	{
		yield return new WaitForSeconds(1.0f);

		UICamera.selectedObject = DefaultButton.gameObject;
        DefaultButton.SendMessage("OnHover", true, SendMessageOptions.DontRequireReceiver);

		yield return new WaitForSeconds(0.01f);

		LevelScore currentScore;
		// Any type other than Titan reaching this point is Grunt, since OnFinish sends Level to
		// EndAnimation.
		if (CurrentType == EndLevelType.Titan)
		{
			currentScore = titanManager.Score;
		}
		else
		{
			currentScore = gruntManager.Score;
		}

		totalVinylsTweener.ResetToBeginning();
		totalVinylsTweener.PlayForward();

		yield return new WaitForSeconds(0.3f);

		if (currentScore.AllVinyls)
		{
			GameManager.Instance.AudioManager.PlayFX(mainMenuManager.GetFxEmitteR(), "Medalla");
			NGUITools.SetActiveSelf(EndLevelVinilusON.gameObject, true);
			EndLevelVinilusON.ResetToBeginning();
			EndLevelVinilusON.PlayForward();

			NGUITools.SetActiveSelf(EndLevelVinilusOff, false);

			yield return new WaitForSeconds(0.3f);
		}

		yield return new WaitForSeconds(0.3f);

		// The same point as in EndAnimation, where skipping ends and menu input becomes possible.
		canSkip = false;
		Time.timeScale = 1.0f;

		if (currentScore.Intact)
		{
			GameManager.Instance.AudioManager.PlayFX(mainMenuManager.GetFxEmitteR(), "Medalla");
			NGUITools.SetActiveSelf(EndLevelIntactusON.gameObject, true);
			EndLevelIntactusON.ResetToBeginning();
			EndLevelIntactusON.PlayForward();

			NGUITools.SetActiveSelf(EndLevelIntactusOff, false);

			yield return new WaitForSeconds(0.3f);
		}

		if (currentScore.PegasusFound)
		{
			GameManager.Instance.AudioManager.PlayFX(mainMenuManager.GetFxEmitteR(), "Medalla");
			NGUITools.SetActiveSelf(EndLevelPegasusON.gameObject, true);
			EndLevelPegasusON.ResetToBeginning();
			EndLevelPegasusON.PlayForward();
			buttonsTweener.ResetToBeginning();
			buttonsTweener.Play(true);

			NGUITools.SetActiveSelf(EndLevelPegasusOff, false);

			yield return new WaitForSeconds(1.0f);
		}


	}
}
