/*
 * Drives the pause and retry panels, which share this window class and are told apart by
 * IsRetryPanel. Start records each tween's delay. Hide zeroes those delays and Show restores them,
 * so the window animates in with its delays and out without them. OnEnable and OnFinish pick the
 * default highlighted button. Update hides the missions window on narrow screens and turns pad and
 * keyboard presses into the Try* calls. Those calls act only while tweens[0] is disabled, and
 * after a finished hide the game resumes unless a loading panel is up.
 */
using UnityEngine;

public class PauseWindow : UIWindow 
{
	public MainMenuManager menuManager;
	public UILabel CurrentLevel;
	public UIButtonKeys RetryButton;
	public UIButtonKeys ResumeButton;
	public UIButtonKeys ExitButton;
	public OptionsWindow Options;
	public GameObject GamerTag;
	public bool IsRetryPanel = false;
	public bool OuendanMode = false;

	public GameObject missionsWindow;
	/// <summary>
	/// Width-to-height ratio at or below which the missions window is hidden. For example, 1024x768
	/// gives 1.33 and hides it, while 1920x1080 gives 1.78 and shows it.
	/// </summary>
	private float acceptedRatio = 1.6f;
	/// <summary>
	/// Starts at 0, so the first Update always applies the ratio check.
	/// </summary>
	private float lastRatio;

	private float[] tweensDelay;
	private UIButtonKeys[] buttonKeys;

	void Start()
	{
		// Start fills tweensDelay, so Show and Hide only touch delays after Start has run.
		tweensDelay = new float[tweens.Length];
		buttonKeys = GetComponentsInChildren<UIButtonKeys>();
		for(int i = 0;i<tweens.Length;i++)
			tweensDelay[i] = tweens[i].delay;

		UpdateWindow();
	}

	void UpdateLoc()
	{
		// Every child component with an UpdateMissionsInfo method gets the call; children without
		// one are skipped without error.
		BroadcastMessage("UpdateMissionsInfo", SendMessageOptions.DontRequireReceiver);
	}
	
	void OnEnable()
	{
		UpdateWindow();

		if(IsRetryPanel)
		{
			UICamera.selectedObject = RetryButton.gameObject;
			RetryButton.gameObject.SendMessage("OnHover", true, SendMessageOptions.DontRequireReceiver);
		}
		else 
		{
			// The pause panel closes itself at once while the retry panel is active, so the two
			// are never open together.
			if(GameManager.Instance.MenuManager.RetryPanel.IsActive)
			{
				gameObject.SetActive(false);
				return;
			}

			UICamera.selectedObject = ResumeButton.gameObject;
			ResumeButton.gameObject.SendMessage("OnHover", true, SendMessageOptions.DontRequireReceiver);
		}
	}

	void Update()
	{
		if (missionsWindow != null)
		{
			float ratio = (float)Screen.width / Screen.height;

			// The missions window and tweens[0] are only toggled when the ratio changes, not every
			// frame.
			if (lastRatio != ratio)
			{
				lastRatio = ratio;
				if (ratio <= acceptedRatio)
				{
					missionsWindow.SetActive(false);
					tweens[0].enabled = false;
				}
				else
				{
					missionsWindow.SetActive(true);
					tweens[0].enabled = true;
				}
			}
		}


		// The ratio check above runs even while the window is inactive, so the layout is ready
		// before it opens.
		if(!IsActive)
			return;

		if (missionsWindow != null && !missionsWindow.activeSelf)
			tweens[0].enabled = false;

		// Input is handled only on the retry panel, or on the pause panel while Options is
		// assigned and not visible. If Options is null, the pause panel ignores every press.
		if(IsRetryPanel || 
		   (Options && !Options.gameObject.activeInHierarchy))
		{
			if(!IsRetryPanel && (InputVELDANIA.GetButtonDown("Back") || InputVELDANIA.GetKeyDown(KeyCode.Escape) || InputVELDANIA.GetButtonDown("B") || InputVELDANIA.GetButtonDown("Start")))
				TryResume();
			else if(!IsRetryPanel && (InputVELDANIA.GetButtonDown("Y")))
			{
				TryOptions();
			}
			else if(InputVELDANIA.GetKeyDown(KeyCode.Return) || InputVELDANIA.GetButtonDown("A"))
			{
				// With nothing selected, the first confirm press only highlights the default
				// button, and a second press clicks it.
				if(UICamera.selectedObject != null)
				{
					UICamera.selectedObject.SendMessage("OnClick", true, SendMessageOptions.DontRequireReceiver);
				}
				else if(!IsRetryPanel)
				{
					UICamera.selectedObject = ResumeButton.gameObject;
					ResumeButton.SendMessage("OnHover", true, SendMessageOptions.DontRequireReceiver);
				}
				else
				{
					UICamera.selectedObject = RetryButton.gameObject;
					RetryButton.SendMessage("OnHover", true, SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}

	void UpdateWindow()
	{
		if(CurrentLevel != null)
		{
			// Levels 15 and 14 get named labels instead of a number. For example, reign 2, level 3
			// reads REIGN text + "2 | " + LEVEL text + " 3".
			if(GameManager.Instance.CurrentLevel == 15)
				CurrentLevel.text = Localization.Get("REIGN") + GameManager.Instance.CurrentReign.ToString() + " | " + Localization.Get("TITAN");
			else if(GameManager.Instance.CurrentLevel == 14)
				CurrentLevel.text = Localization.Get("REIGN") + GameManager.Instance.CurrentReign.ToString() + " | " + Localization.Get("GRUNT");
			else
				CurrentLevel.text = Localization.Get("REIGN") + GameManager.Instance.CurrentReign.ToString() + " | " + Localization.Get("LEVEL") + " " + GameManager.Instance.CurrentLevel.ToString();
		}

		if(!OuendanMode)
		{
			// On Pegasus levels the retry button is hidden and Resume and Exit are linked
			// directly, so pad navigation skips the hidden button.
			if(GameManager.Instance.LevelManager != null)
				NGUITools.SetActiveSelf(RetryButton.gameObject, GameManager.Instance.LevelManager.CurrentLevelType != GameManager.LevelType.Pegasus);

			if(GameManager.Instance.LevelManager != null && GameManager.Instance.LevelManager.CurrentLevelType == GameManager.LevelType.Pegasus)
			{
				ResumeButton.selectOnDown = ExitButton;
				ExitButton.selectOnUp = ResumeButton;
			}
			else if(!IsRetryPanel)
			{
				ResumeButton.selectOnDown = RetryButton;
				ExitButton.selectOnUp = RetryButton;
			}
		}
		else
		{
			NGUITools.SetActiveSelf(RetryButton.gameObject, true);
		}
	}

	public override void Show()
	{
		if(tweensDelay != null)
		{
			for(int i = 0;i<tweensDelay.Length;i++)
				tweens[i].delay = tweensDelay[i];
		}
		// Showing pauses the game, except on a retry panel when no LevelManager exists.
		if(!IsRetryPanel || (IsRetryPanel && GameManager.Instance.LevelManager != null))
			GameManager.Instance.PauseGame();

		base.Show();
	}
	
	public override void Hide()
	{
		if(Options != null)
			Options.Hide();

		if(tweensDelay != null)
		{
			for(int i = 0;i<tweensDelay.Length;i++)
				tweens[i].delay = 0;
		}

		// Time.timeScale is reset to 1 on every hide, whatever pause state it came from.
		Time.timeScale = 1;

		base.Hide();
	}

	public void TryResume()
	{
		if(!tweens[0].enabled)
		{
			if(!OuendanMode)
				menuManager.PauseResume();
			else
				menuManager.PauseResumeOuendan();
		}
	}

	public void TryExit()
	{
		if(!tweens[0].enabled)
			menuManager.PauseExit();
	}

	public void TryRetry()
	{
		if(!tweens[0].enabled)
			menuManager.PauseRetry();
	}

	public void TryOptions()
	{
		if(!tweens[0].enabled)
			ShowOptions();
	}

	public override void OnFinish ()
	{
		base.OnFinish ();

		// The button keys stay enabled unless this transition ended with the window hidden.
		SetInputState(IsActive || !IsHide);

		if(!IsActive && IsHide)
		{
			// The game resumes only when neither loading panel is showing.
			if(!menuManager.LoadingLevelPanel.gameObject.activeSelf && !menuManager.LoadingWorldPanelDefault.gameObject.activeSelf)
				GameManager.Instance.ResumeGame();
		}
		else
		{
			if(IsRetryPanel)
			{
				RetryButton.gameObject.SendMessage("OnHover", true, SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				ResumeButton.gameObject.SendMessage("OnHover", true, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	public void ShowOptions()
	{
		Options.Show();
	}

	public void HideOptions()
	{
		Options.Hide();
	}

	void SetInputState(bool newState)
	{
		// Uses the button list cached in Start.
		for(int i = 0;i<buttonKeys.Length;i++)
		 buttonKeys[i].enabled = newState;
	}
}
