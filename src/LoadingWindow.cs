/*
 * Runs the loading screen used both between worlds and before levels, depending on LoadsLevel. On
 * enable it silences music and effects and pauses sounds. UpdateReign then fills the labels with a
 * world name, a level title or the pegasus message. For level loads, tweens[0] is a circle whose
 * TweenScale (backScale) is retargeted for each case, and UpdateCirclePosition keeps it over the
 * player's screen position every LateUpdate. Hide and OnFinish report progress to MainMenuManager,
 * and sounds resume once the window is no longer active.
 */
using UnityEngine;

public class LoadingWindow : UIWindow 
{
	public MainMenuManager mainMenuManager;
	public bool LoadsLevel;
	public UILabel ReignLabel;
	public UILabel LevelName;
    public GameObject ExtraBackGround;

	public TweenAlpha PegasusSprite;

	public UISprite[] BlackSquares;

	CameraController cameraController;
    pegasus_camera_limit pegasusCameraController;
	Vector3 perseoPos;

	TweenScale backScale;

	UITweener PegasusSpriteMovement;
	Vector3 pegasusSpriteMovementPos;

	void Start()
	{
		UpdateReign();

	}

	void OnEnable()
	{
        Time.timeScale = 1.0f;

		if (MasterAudio.Instance != null)
		{
			// Fades every playlist to volume 0 over 0.7 seconds, while effects and music are
			// zeroed at once below.
			MasterAudio.FadeAllPlaylistsToVolume(0f, 0.7f);
		}

		GameManager.Instance.AudioManager.SetFxVolume(0.0f);
		GameManager.Instance.AudioManager.SetMusicVolume(0.0f, 0.0f);
        GameManager.Instance.AudioManager.PauseSounds();

		if (GameManager.Instance.LevelManager)
		{
            GameManager.Instance.AudioManager.PauseSounds();
			if (GameManager.Instance.LevelManager.CurrentLevelType == GameManager.LevelType.Endless)
			{
				GameManager.Instance.LevelManager.GetCharController().RemoveControl();
				GameManager.Instance.LevelManager.GetCharController().ChangeState(CharController.GameplayStates.GruntCombat); // Interrumpimos las fx del grunt
				
			}
		}

		// backScale is the TweenScale on the same object as tweens[0]. It is fetched once and then
		// retargeted by UpdateReign and OnFinish.
		if (!backScale)
		{
            backScale = tweens[0].GetComponent<TweenScale>();
		}

		UpdateReign();
	}
	public override void Show()
	{
		base.Show();

		isActive = true;
	}

	private void UpdateReign()
	{
		if (!LoadsLevel) 
		{
			// World loading shows empty labels during the outro or splash. Only reigns 1 to 3 have
			// a world name; any other reign leaves LevelName unchanged.
			if (GameManager.Instance.MenuManager.ShowOutro || GameManager.Instance.MenuManager.ShowSplash)
			{
				ReignLabel.text = string.Empty;
				LevelName.text = string.Empty; 
			}
			else
			{
				ReignLabel.text = Localization.Get("REIGN") + " " + GameManager.Instance.CurrentReign.ToString();
				switch(GameManager.Instance.CurrentReign)
				{
				case 1:
					LevelName.text = Localization.Get("WORLD_1_NAME"); 
					break;
				case 2:
					LevelName.text = Localization.Get("WORLD_2_NAME"); 
					break;
				case 3:
					LevelName.text = Localization.Get("WORLD_3_NAME"); 
					break;
				}
			}
		} 
		else 
		{
			if(mainMenuManager.IsPegasus)
			{
				// The pegasus sprite's parent tweener and its start position are cached once, so
				// that OnFinish can put the sprite back after it has moved.
				if(PegasusSprite && PegasusSpriteMovement == null)
				{
					PegasusSpriteMovement = PegasusSprite.transform.parent.GetComponent<UITweener>();
					pegasusSpriteMovementPos = PegasusSpriteMovement.transform.position;
				}
				LevelName.text = " ";
				ReignLabel.text = Localization.Get("LOADING_PEGASUS");
				NGUITools.SetActiveSelf(PegasusSprite.gameObject, true);
				PegasusSprite.PlayForward();
				PegasusSpriteMovement.PlayForward();
			}
			else
			{
				NGUITools.SetActiveSelf(PegasusSprite.gameObject, false);

                // Levels above 13 get the extra background, a circle scaling from 20 to 10,
                // tweens[1] lasting 0.7 s, and the title in the reign line; e.g. reign 2 level 14
                // uses the key LEVELNAME_2_14.
                if (GameManager.Instance.CurrentLevel > 13)
                {
                    if (ExtraBackGround)
                    {
                        NGUITools.SetActiveSelf(ExtraBackGround, true);
                    }

					backScale.from = Vector3.one * 20f;
                    backScale.to = Vector3.one * 10f;
                    tweens[1].duration = 0.7f; 

                    LevelName.text = " ";

                    ReignLabel.text = Localization.Get("REIGN") + " " + GameManager.Instance.CurrentReign.ToString() + " | " + Localization.Get("LEVELNAME_" + GameManager.Instance.CurrentReign.ToString() + "_" + GameManager.Instance.CurrentLevel.ToString());
                    

                }
                else
                {

                    ReignLabel.text = Localization.Get("REIGN") + " " + GameManager.Instance.CurrentReign.ToString() + " | " + Localization.Get("LEVEL") + " " + GameManager.Instance.CurrentLevel.ToString();
                    LevelName.text = Localization.Get("LEVELNAME_" + GameManager.Instance.CurrentReign.ToString() + "_" + GameManager.Instance.CurrentLevel.ToString());

                }
			}
		}
	}

	public override void Hide()
	{
		GameManager.Instance.UpdateAudioSettings(true);
		if (LoadsLevel)
		{
            // The circle is moved onto the player before the manager is told that loading has
            // finished.
            UpdateCirclePosition();
			mainMenuManager.FinishedLoadingLevel();

			PegasusSprite.PlayReverse();

		}
		else
		{
			mainMenuManager.FinishedLoadingWorld();
		}
		base.Hide();
	}

	public override void OnFinish()
	{
		// While the window is open, the end of the tween is reported as tweened. After a
		// level-loading window has closed, the circle is set back to scale 10 to 2 with tweens[1]
		// at 0.2 s, and the pegasus sprite returns to its cached start.
		if (IsActive)
		{
			if (LoadsLevel)
			{
				mainMenuManager.LoadingLevelTweened();
			}
			else
			{
				mainMenuManager.LoadingWorldTweened();
			}
		}
		else if (LoadsLevel && !IsActive )
		{
			backScale.from = Vector3.one * 10f;
			backScale.to = Vector3.one * 2f;
			tweens[1].duration = 0.2f;

			if(PegasusSpriteMovement)
			{
				PegasusSpriteMovement.ResetToBeginning();
				PegasusSpriteMovement.transform.position = pegasusSpriteMovementPos;
			}
		}

		// Sounds paused in OnEnable resume only once the window has closed.
		if (!IsActive)
		{
			GameManager.Instance.AudioManager.ResumeSounds();
		}
		base.OnFinish();

	}

	public override void Disable()
	{

		// Cleared so that the next UpdateCirclePosition searches the scene for them again.
		cameraController = null;
        pegasusCameraController = null;
		// Level loads start the circle at scale 100, and world loads start it at 0.1.
		if (LoadsLevel)
		{
			tweens[0].transform.localScale = Vector3.one * 100.0f;
		}
		else
		{
			tweens[0].transform.localScale = Vector3.one * 0.1f;
		}

        if (ExtraBackGround)
        {
            NGUITools.SetActiveSelf(ExtraBackGround, false);
        }

		base.Disable();
	}

	private void UpdateCirclePosition()
	{
		// There is nothing to track without a LevelManager below level 14. Pegasus levels use
		// pegasus_camera_limit and other levels use CameraController; each is found once and
		// cached.
		if (!GameManager.Instance.LevelManager && GameManager.Instance.CurrentLevel < 14)
		{
			return;
		}
		if (GameManager.Instance.LevelManager)
		{
			if (GameManager.Instance.LevelManager.CurrentLevelType == GameManager.LevelType.Pegasus)
			{
                if (!pegasusCameraController)
                {
                    pegasusCameraController = FindObjectOfType(typeof(pegasus_camera_limit)) as pegasus_camera_limit;
                }

                if (pegasusCameraController)
                {
                    // The player's screen point becomes a world point through the UI camera, with
                    // z set to 0.
                    perseoPos = UICamera.mainCamera.ScreenToWorldPoint(pegasusCameraController.GetPlayerScreenPos());
                    perseoPos.z = 0.0f;

                    tweens[0].transform.position = perseoPos;
                }
			}
            else if (GameManager.Instance.LevelManager.GetCharController() != null)
			{
	            
	            if (!cameraController)
	            {
	                cameraController = FindObjectOfType(typeof(CameraController)) as CameraController;
	            }
	            
	
	            if (cameraController)
	            {
	                perseoPos = UICamera.mainCamera.ScreenToWorldPoint(cameraController.GetPlayerScreenPos());
	                perseoPos.z = 0.0f;
	                
	                tweens[0].transform.position = perseoPos ;
	            }
			}
		}
	}

    void LateUpdate()
    {
        // Keeps the circle on the player every frame while a level-loading window is active.
        if (LoadsLevel && gameObject.activeSelf && GameManager.Instance.LevelManager)
        {
            UpdateCirclePosition();
        }
    }

	/// <summary>
	/// Empty override, so calls to ActivateUIWindow have no effect on this window.
	/// </summary>
	public override void ActivateUIWindow(bool value){}
}
