/*
 * Options screen for music, effects, language, resolution and full screen, plus a credits view and
 * a confirmation box. Music, effects and language changes go straight to GameManager, and a
 * language change is saved at once. Resolution and full screen are only staged in resolutionIndex
 * and fullScreen until ApplyChanges writes them to Screen. Update drives the panel by pad or
 * keyboard: it marks the focused row, turns a sideways stick push into a change and blocks further
 * changes for 0.3 s of real time after each one. Face buttons apply settings, open credits or
 * close the window, and an open box or credits panel changes what Back and B do.
 */
using UnityEngine;
using System.Collections;

public class OptionsWindow : UIWindow
{
    public GameObject OptionsPanel;
    public GameObject CreditsPanel;
	public UILabel FxLabel;
	public UILabel MusicLabel;
	public UILabel LanguajeLabel;
    public UILabel ResolutionLabel;
    public UILabel FullScreenLabel;
    public TweenPosition CreditsList;
    public AudioClip BackSound;
    public GameObject DefaultButton;
    public GameObject MusicButton;
    public GameObject FxButton;
    public GameObject CreditsButton;
    public GameObject Languajebutton;
    public GameObject FxSelected;
    public GameObject MusicSelected;
    public GameObject LangSelected;
    public GameObject FullScreenButton;
    public GameObject ResolutionButton;
    public GameObject FullScreenSelected;
    public GameObject ResolutionSelected;
    public GameObject ActiveButtonOnHide;
    public GameObject ConfirmationBox;
    public GameObject NoButton;
    /// <summary>
    /// AllowInput, inputBlockedTime and inputThreshold form a repeat delay: after each change,
    /// AllowInput stays false until inputBlockedTime has gathered inputThreshold seconds of
    /// unscaled time.
    /// </summary>
    bool AllowInput=false;
    float inputBlockedTime=0;
    public GameObject ResetHelpPanel;

    float inputThreshold = 0.3f;

    /// <summary>
    /// Staged full-screen choice, read from Screen on each enable and written back only by
    /// ApplyChanges.
    /// </summary>
    bool fullScreen=false;
    /// <summary>
    /// Index into Screen.resolutions for the staged resolution, or -1 while none has been picked or
    /// matched.
    /// </summary>
    int resolutionIndex=-1;

	void Start ()
	{
		UpdateOptionsInfo();
	}

    void OnEnable()
    {
        UICamera.selectedObject = DefaultButton;
        DefaultButton.SendMessage("OnHover", true, SendMessageOptions.DontRequireReceiver);
        NGUITools.SetActiveSelf(CreditsPanel, false);
        // Resets the staged flag to the real state, so an unapplied toggle from an earlier visit
        // is dropped.
        fullScreen = Screen.fullScreen;
        // Music is the default highlighted row, and Update moves the marker when focus changes.
        NGUITools.SetActiveSelf(MusicSelected, true);
        NGUITools.SetActiveSelf(FxSelected, false);
        NGUITools.SetActiveSelf(LangSelected, false);
        NGUITools.SetActiveSelf(FullScreenSelected, false);
        NGUITools.SetActiveSelf(ResolutionSelected, false);
        UpdateOptionsInfo();
        CreditsList.enabled = false;
        NGUITools.SetActive(Languajebutton, false);
        FillResolutionLists();
    }

    public override void OnFinish()
    {
        base.OnFinish();
        // Nothing more is done when the window has just finished hiding.
        if (!IsActive && IsHide) return;
        // Focus returns to the default button only when neither the options panel nor the
        // confirmation box is showing.
        if (!OptionsPanel.gameObject.activeSelf && !ConfirmationBox.activeSelf)
        {
            UICamera.selectedObject = DefaultButton;
            DefaultButton.SendMessage("OnHover", true, SendMessageOptions.DontRequireReceiver);
        }
    }

	void UpdateOptionsInfo()
	{
		if(GameManager.Instance.FxOn)
		{
			FxLabel.text = Localization.Get("ON");
		}
		else
		{
			FxLabel.text = Localization.Get("OFF"); 
		}
		if(GameManager.Instance.MusicOn)
		{
			MusicLabel.text = Localization.Get("ON");
		}
		else
		{
			MusicLabel.text = Localization.Get("OFF"); 
		}

		// Any value without a case leaves the label as it was.
		switch(GameManager.Instance.CurrentLanguaje)
		{

		case Languajes.English:
			LanguajeLabel.text = Localization.Get("LANGUAJE_ENGLISH");
			break;
		case Languajes.Spanish:
			LanguajeLabel.text = Localization.Get("LANGUAJE_SPANISH");
			break;
		case Languajes.German:
			LanguajeLabel.text = Localization.Get("LANGUAJE_GERMAN");
			break;
		case Languajes.French:
			LanguajeLabel.text = Localization.Get("LANGUAJE_FRENCH");
			break;
		case Languajes.Italian:
			LanguajeLabel.text = Localization.Get("LANGUAJE_ITALIAN");
			break;
		default:
			break;
		}

        // Reads the staged flag rather than Screen.fullScreen, so the label shows the pending
        // choice.
        if (fullScreen)
        {
            FullScreenLabel.text = Localization.Get("ON");
        }
        else
        {
            FullScreenLabel.text = Localization.Get("OFF"); 
        }

	}

    public void DeleteProgress()
    {
        // The 3D menu is refreshed only when it is present, and only after the save is erased, so
        // its inventories reflect the emptied save.
        GameManager.Instance.EraseSave();
        if (GameManager.Instance.MenuManager.menuManager3D != null)
        {
            GameManager.Instance.MenuManager.menuManager3D.UpdateInventories();
        }
		
        UpdateOptionsInfo();
        ConfirmationBox.SetActive(false);
        Hide();
		GameManager.Instance.MenuManager.ResetSplash();
    }

    public void HideBox()
    {
        ConfirmationBox.SetActive(false);
        UICamera.selectedObject = MusicButton;
    }

	public void ToggleFx()
	{
		GameManager.Instance.FxOn = !GameManager.Instance.FxOn;
        GameManager.Instance.UpdateAudioSettings(true);
		UpdateOptionsInfo();
	}
	
	public void ToggleMusic()
	{
		GameManager.Instance.MusicOn = !GameManager.Instance.MusicOn;
        GameManager.Instance.UpdateAudioSettings(true);
		UpdateOptionsInfo();
	}
	
	public void NextLanguaje()
	{       
		// Steps forward through Languajes and wraps to English once the next value would reach
		// COUNT.
		if((int)GameManager.Instance.CurrentLanguaje + 1 < (int)Languajes.COUNT)
		{
			GameManager.Instance.CurrentLanguaje++;
		}
		else
		{
			GameManager.Instance.CurrentLanguaje = Languajes.English;
		}
		// Localization is reloaded before the labels are rebuilt, so Localization.Get returns
		// strings in the new language. The parent then gets UpdateLoc to relabel its own widgets
		// and is allowed to lack a handler.
		GameManager.Instance.InitializeLocalization();
		UpdateOptionsInfo();
		transform.parent.SendMessage("UpdateLoc", SendMessageOptions.DontRequireReceiver);
		GameManager.Instance.SaveGame();

	}
	
	public void PrevLanguaje()
	{
		// Steps back and wraps to Italian below the first value.
		if((int)GameManager.Instance.CurrentLanguaje - 1 >= 0)
		{
			GameManager.Instance.CurrentLanguaje--;
		}
		else
		{
			GameManager.Instance.CurrentLanguaje = Languajes.Italian; 
		}
		GameManager.Instance.InitializeLocalization();
		transform.parent.SendMessage("UpdateLoc", SendMessageOptions.DontRequireReceiver);
		UpdateOptionsInfo();
		GameManager.Instance.SaveGame();
	}

    /// <summary>
    /// The Y button calls this. It applies the staged resolution and full-screen choice and does
    /// not open ConfirmationBox.
    /// </summary>
    public void ShowBox()
    {
        ApplyChanges();
    }

    public void ShowCredits()
    {
        CreditsList.enabled = true;
        NGUITools.SetActiveSelf(CreditsPanel.gameObject, true);
        NGUITools.SetActiveSelf(OptionsPanel.gameObject, false);
        // Restarts the scroll from its first frame each time credits open.
        CreditsList.ResetToBeginning();
        CreditsList.PlayForward();
    }

    public void HideCredits()
    {
        StartCoroutine(DisableCredits());
    }

    /// <summary>
    /// Swaps the panels back at once, then waits 0.3 scaled seconds before putting focus on the
    /// default button.
    /// </summary>
    IEnumerator DisableCredits()
    {
        NGUITools.SetActiveSelf(CreditsPanel.gameObject, false);
        NGUITools.SetActiveSelf(OptionsPanel.gameObject, true);
        NGUITools.PlaySound(BackSound);
        yield return new WaitForSeconds(0.3f);
		UICamera.selectedObject = DefaultButton;
        DefaultButton.SendMessage("OnHover", true, SendMessageOptions.DontRequireReceiver);
    }

    public void OnPress(bool IsPressed)
    {
        // Acts only while credits are showing. DisableCredits, started by HideCredits, also plays
        // BackSound.
        if(CreditsPanel.gameObject.activeSelf)
        {
           HideCredits();
           NGUITools.PlaySound(BackSound);
        }
    }

    public override void Hide()
    {
        // The parent is sent OnEnable before this window hides, so it can rerun its own setup. No
        // receiver is required.
        transform.parent.SendMessage("OnEnable", SendMessageOptions.DontRequireReceiver);

        base.Hide();
    }

	void Update ()
	{
        // This block runs whenever the options panel is active, ahead of the isActive check
        // further down.
        if (OptionsPanel.activeSelf)
        {
            // While input is blocked, time is gathered with RealTime.deltaTime and the frame ends
            // here. On the frame the total reaches 0.3 s, input reopens and that same frame is
            // handled. Holding the stick right on the resolution row therefore steps once, then
            // again about every 0.3 s.
            if (!AllowInput)
            {
                inputBlockedTime += RealTime.deltaTime;
                if (inputThreshold - inputBlockedTime <= 0)
                {
                    inputBlockedTime = 0;
                    AllowInput = true;
                }
                else
                    return;
            }
            // Each row below first moves the single highlight marker to itself, only when the
            // marker is not already there, and then reads the stick.
            if (UICamera.selectedObject == MusicButton)
            {
                if (!MusicSelected.activeSelf)
                {
                    NGUITools.SetActiveSelf(MusicSelected, true);
                    NGUITools.SetActiveSelf(FxSelected, false);
                    NGUITools.SetActiveSelf(LangSelected, false);
                    NGUITools.SetActiveSelf(ResolutionSelected, false);
                    NGUITools.SetActiveSelf(FullScreenSelected, false);
                }
                // A push left or right toggles, with the stick kept within ±0.2 vertically so moving
                // between rows does not.
                if ((InputVELDANIA.GetAxis("Horizontal") > 0.2f || InputVELDANIA.GetAxis("Horizontal") < -0.2f) && InputVELDANIA.GetAxis("Vertical") > -0.2f && InputVELDANIA.GetAxis("Vertical") < 0.2f)
                {
                    AllowInput = false;
                    NGUITools.PlaySound(GameManager.Instance.MenuManager.ClipConfirm);
                    ToggleMusic();
                }
            }
            if (UICamera.selectedObject == FxButton)
            {
                if (!FxSelected.activeSelf)
                {
                    NGUITools.SetActiveSelf(MusicSelected, false);
                    NGUITools.SetActiveSelf(FxSelected, true);
                    NGUITools.SetActiveSelf(LangSelected, false);
                    NGUITools.SetActiveSelf(ResolutionSelected, false);
                    NGUITools.SetActiveSelf(FullScreenSelected, false);
                }
                if ((InputVELDANIA.GetAxis("Horizontal") > 0.2f || InputVELDANIA.GetAxis("Horizontal") < -0.2f) && InputVELDANIA.GetAxis("Vertical") > -0.2f && InputVELDANIA.GetAxis("Vertical") < 0.2f)
                {
                    AllowInput = false;
                    NGUITools.PlaySound(GameManager.Instance.MenuManager.ClipConfirm);
                    ToggleFx();
                }
            }
           
			if(UICamera.selectedObject == Languajebutton)
			{
				 if(!LangSelected.activeSelf)
                {
                    NGUITools.SetActiveSelf(MusicSelected, false);
                    NGUITools.SetActiveSelf(FxSelected, false);
                    NGUITools.SetActiveSelf(LangSelected, true);
                    NGUITools.SetActiveSelf(ResolutionSelected, false);
                    NGUITools.SetActiveSelf(FullScreenSelected, false);
                }
                // The language and resolution rows read direction: right steps forward and left
                // steps back.
                if(InputVELDANIA.GetAxis("Horizontal") > 0.2f && InputVELDANIA.GetAxis("Vertical") > -0.2f && InputVELDANIA.GetAxis("Vertical") < 0.2f)
                {
                      AllowInput = false;
                    NGUITools.PlaySound(GameManager.Instance.MenuManager.ClipConfirm);
                    NextLanguaje();
                }
                if(InputVELDANIA.GetAxis("Horizontal") < -0.2f && InputVELDANIA.GetAxis("Vertical") > -0.2f && InputVELDANIA.GetAxis("Vertical") < 0.2f)
                {
                      AllowInput = false;
                    NGUITools.PlaySound(GameManager.Instance.MenuManager.ClipConfirm);
                    PrevLanguaje();
                }
			}
            if (UICamera.selectedObject == ResolutionButton)
            {
                if (!ResolutionSelected.activeSelf)
                {
                    NGUITools.SetActiveSelf(MusicSelected, false);
                    NGUITools.SetActiveSelf(FxSelected, false);
                    NGUITools.SetActiveSelf(LangSelected, false);
                    NGUITools.SetActiveSelf(ResolutionSelected, true);
                    NGUITools.SetActiveSelf(FullScreenSelected, false);
                }
                if (InputVELDANIA.GetAxis("Horizontal") > 0.2f && InputVELDANIA.GetAxis("Vertical") > -0.2f && InputVELDANIA.GetAxis("Vertical") < 0.2f)
                {
                    AllowInput = false;
                    NGUITools.PlaySound(GameManager.Instance.MenuManager.ClipConfirm);
                    NextResolution();
                }
                if (InputVELDANIA.GetAxis("Horizontal") < -0.2f && InputVELDANIA.GetAxis("Vertical") > -0.2f && InputVELDANIA.GetAxis("Vertical") < 0.2f)
                {
                    AllowInput = false;
                    NGUITools.PlaySound(GameManager.Instance.MenuManager.ClipConfirm);
                    PrevResolution();
                }
            }
            if (UICamera.selectedObject == FullScreenButton)
            {
                if(!FullScreenSelected.activeSelf)
                {
                    NGUITools.SetActiveSelf(MusicSelected, false);
                    NGUITools.SetActiveSelf(FxSelected, false);
                    NGUITools.SetActiveSelf(LangSelected, false);
                    NGUITools.SetActiveSelf(ResolutionSelected, false);
                    NGUITools.SetActiveSelf(FullScreenSelected, true);
                }
                if ((InputVELDANIA.GetAxis("Horizontal") > 0.2f || InputVELDANIA.GetAxis("Horizontal") < -0.2f) && InputVELDANIA.GetAxis("Vertical") > -0.2f && InputVELDANIA.GetAxis("Vertical") < 0.2f)
                {
                    AllowInput = false;
                    NGUITools.PlaySound(GameManager.Instance.MenuManager.ClipConfirm);
                    // Only flips the staged flag. The screen changes when ShowBox applies it.
                    ToggleFullScreen();
                }
            }
            
            
			Debug.Log("Gam",UICamera.selectedObject);
			
			// With nothing focused, or with this window itself focused, Return or A puts focus
			// back on the music row.
			if (InputVELDANIA.GetKeyDown(KeyCode.Return) || InputVELDANIA.GetButtonDown("A"))
			{
				if(UICamera.selectedObject == null || UICamera.selectedObject == this.gameObject)
				{
					UICamera.selectedObject = MusicButton;
					MusicButton.SendMessage("OnHover", true, SendMessageOptions.DontRequireReceiver);
				}
			}

        }
		
		// The button handling below needs the window itself to be active.
		if(!isActive) return; 
		
        if(InputVELDANIA.GetButtonDown("Y"))
        {
            if (!ConfirmationBox.activeSelf)
            {
                ShowBox();
            }
        } 
		if(InputVELDANIA.GetButtonDown("X"))
        {
            if (!ConfirmationBox.activeSelf && !CreditsPanel.gameObject.activeSelf)
            {
                ShowCredits();
            }
     	}
		// Back with the confirmation box open only closes the box. Otherwise OnPress closes
		// credits if they are shown, and the window hides.
		if (InputVELDANIA.GetButtonDown("Back"))
		{
			if (!ConfirmationBox.activeSelf)
            {
				OnPress(false);
				Hide();
            }
            else
            {
               
                ConfirmationBox.SetActive(false);
				DefaultButton.SendMessage("OnHover", true, SendMessageOptions.DontRequireReceiver);
            }
		}
		
        // Escape and B hide the window only when neither the box nor credits is open. With credits
        // open, the next check closes credits instead, so one press backs out one level.
        if(InputVELDANIA.GetKeyDown(KeyCode.Escape) || InputVELDANIA.GetButtonDown("B"))
        {
            if (!ConfirmationBox.activeSelf && !CreditsPanel.gameObject.activeSelf)
            {
                NGUITools.PlaySound(GameManager.Instance.MenuManager.ClipCancel);
                Hide();
            }
        }
        if (CreditsPanel.gameObject.activeSelf)
        {
            if(InputVELDANIA.GetButtonDown("B") || InputVELDANIA.GetKeyDown(KeyCode.Escape) )
            {
                HideCredits();
            }
        }
	}

    public void NextResolution()
    {
        // Starting from -1 this gives 0, and past the last entry it wraps to 0. Only the label
        // changes until ApplyChanges runs.
        resolutionIndex++;
        if (resolutionIndex >= Screen.resolutions.Length)
        {
            resolutionIndex = 0;
        }
        ResolutionLabel.text = Screen.resolutions[resolutionIndex].width + " X " + Screen.resolutions[resolutionIndex].height;
        UpdateOptionsInfo();
    }

    public void PrevResolution()
    {
        // Starting from -1 this gives -2, so the wrap picks the last entry.
        resolutionIndex--;
        if (resolutionIndex<0 )
        {
            resolutionIndex = Screen.resolutions.Length-1;
        }
        ResolutionLabel.text = Screen.resolutions[resolutionIndex].width + " X " + Screen.resolutions[resolutionIndex].height;
        UpdateOptionsInfo();
    }

    public void ToggleFullScreen()
    {
        fullScreen = !fullScreen;
       UpdateOptionsInfo();

    }

    private void FillResolutionLists()
    {
        // Restores the label of the previous index, which stays on show when the scan below finds
        // no match.
        if (resolutionIndex != -1)
        {
            ResolutionLabel.text = Screen.resolutions[resolutionIndex].width + " X " + Screen.resolutions[resolutionIndex].height;
        }
        // Picks the entry equal to the current screen size. When several entries match, the last
        // one wins.
        for (int n = 0;n<Screen.resolutions.Length;n++)
        {
            if(Screen.resolutions[n].width == Screen.width && Screen.resolutions[n].height == Screen.height)
            {
                resolutionIndex = n;
                ResolutionLabel.text = Screen.resolutions[resolutionIndex].width + " X " + Screen.resolutions[resolutionIndex].height;
            }
        }
    }

    private void ApplyChanges()
    {
        // Full screen is set first and then passed again to SetResolution, so both calls use the
        // same flag.
        Screen.fullScreen = fullScreen;
        // resolutionIndex stays -1 until a resolution is picked or matched; until then the window
        // keeps its size.
        if (resolutionIndex != -1)
            Screen.SetResolution(Screen.resolutions[resolutionIndex].width, Screen.resolutions[resolutionIndex].height, fullScreen);
    }
}
