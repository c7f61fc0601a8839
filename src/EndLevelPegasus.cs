using UnityEngine;
using System.Collections;

/// <summary>
/// End level pegasus.
/// Update the values of the total of meters and vinylls traveled by a pegasus in sky section windows,
/// it also creates an effect of counting for said values 
/// </summary>
public class EndLevelPegasus : UIWindow 
{
	private const string RECORDTEXT = "[0]: [1] [2]";

	public UILabel EndLevelVinilusCollectedText;
	public UILabel TotalMetersLabel;
	public UILabel Record;
	public GameObject DefaultButton;

	/// <see cref="LevelManager"/>
	private LevelManager levelManager;

	/// <see cref="f:EndLevelPegasus.tweensDelay"/>
	private float[] tweensDelay;
	private bool canSkip;

	private MainMenuManager mainMenuManager;


	private AudioSource vinylFx;

	void Start () 
	{
		mainMenuManager = GameManager.Instance.MenuManager;

		//Store widgets defauld delay for future enables/disables of the window
		tweensDelay = new float[ tweens.Length ];
		for (int i = 0; i < tweens.Length; i++) 
		{
			tweensDelay[i] = tweens[i].delay;
		}

		UpdateLevelInfo();
	}

	void OnEnable()
	{
		UpdateLevelInfo();
	}

	/// <summary>
	/// Updates the level info values showed on the window
	/// </summary>
	public void UpdateLevelInfo()
	{
		levelManager = GameManager.Instance.LevelManager;
		EndLevelVinilusCollectedText.text = "00";
		TotalMetersLabel.text = "000";
		// Fills the template, for example "[0]: [1] [2]" with a record of 250 gives the localized
		// "RECORD: 250 METERS".
		Record.text = RECORDTEXT.Replace("[0]",Localization.Get("RECORD")).Replace("[1]",GameManager.Instance.PegasusRecord.ToString()).Replace("[2]",Localization.Get("METERS"));
	}

	/// <summary>
	/// Overrides the UIWindow methods
	/// Updates its widgets with stored tweensDelay values
	/// </summary>
	public override void Show()
	{
		canSkip = true;

		if(tweensDelay != null)
		{
			for (int i = 0; i < tweensDelay.Length; i++) 
				tweens[i].delay = tweensDelay[i];
		}

		base.Show ();
	}

	/// <summary>
	/// Overrides the UIWindow methods
	/// Updates its widgets with custom  values, useful for hidding the window form the gamePlay view
	/// </summary>
	public override void Hide()
	{
		// Skips overwriting the delays when the window is already inactive.
		if(!IsActive) return;

		if(tweensDelay != null)
		{
			for (int i = 0; i < tweensDelay.Length; i++) 
				tweens[i].delay = 0.6f;
		}

		base.Hide ();
	}


	/// <summary>
	/// Overrides the UIWindow methods
	/// Called when the input animation curve of the windol is on finish
	/// Animates the total vinyl and total meters traveled lables
	/// </summary>
	public override void OnFinish ()
	{
		base.OnFinish ();

		if(IsActive || !IsHide)
		{
			StartCoroutine(EndAnimation());
			StartCoroutine(MetersAnimation());
		}
		else
		{
			canSkip = false;
			// On the closing finish the 30x skip speed and the vinyl loop sound are reset, in case
			// a skip was still in effect.
			Time.timeScale = 1;
			GameManager.Instance.AudioManager.StopFX(this.mainMenuManager.GetFxEmitteR(),"VinylLoop",true);
		}
	}

	/// <summary>
	/// Update this instance.
	/// Skips the animation of total vinyl and total meters updates if the user press a button while is 
	/// showing the window
	/// </summary>
	void Update ()
	{
		//check if we can skip the animations

		if(canSkip && InputVELDANIA.AnyKeyDown && IsActive)
		{
			// A skip runs the counters at 30x game speed; canSkip going false also ends both
			// counting loops early.
			Time.timeScale = 30;

			canSkip = false;
		}
		else if(!canSkip && IsActive && Time.timeScale == 1 && !GameManager.Instance.MenuManager.UserLost.gameObject.activeSelf && !GameManager.Instance.MenuManager.ControlerLost.gameObject.activeSelf)
		{
			if(InputVELDANIA.GetButtonDown("Back") || InputVELDANIA.GetButtonDown("A") )
			{
				DefaultButton.SendMessage("OnClick",null,SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	#region coroutines
	/// <summary>
	/// Meterses the animation.
	/// Courotine that animates the total amount of meters traveled lable
	/// </summary>
	/// <returns>The animation.</returns>
	IEnumerator MetersAnimation()
	{
		// The meter counter starts 1.1 seconds in, after the vinyl counter's 1 second start.
		yield return new WaitForSeconds(1.1f);

		int totalMeters = levelManager.GetPegasusMeters();
		
		int i = 0;
		// Counts up by one each frame, so 300 meters takes about 301 frames unless skipped.
		while(canSkip && i <= totalMeters)
		{
			TotalMetersLabel.text = i.ToString("000");
			i++;
			yield return new WaitForEndOfFrame();

		}

		TotalMetersLabel.text = totalMeters.ToString();
		canSkip = false;
		// Whichever counter ends first resets timeScale and clears canSkip, which also stops the
		// other loop.
		Time.timeScale = 1;
		TotalMetersLabel.text = totalMeters.ToString();


	
	}

	/// <summary>
	/// Ends the animation.
	/// Courotine that animates the total amount of vinyl collected lable
	/// </summary>
	/// <returns>The animation.</returns>
	IEnumerator  EndAnimation()
	{

		yield return new WaitForSeconds(1);

		NGUITools.SetActiveSelf(EndLevelVinilusCollectedText.transform.parent.gameObject,true);


		yield return new WaitForSeconds(0.01f);
		
		vinylFx = GameManager.Instance.AudioManager.PlayFX(mainMenuManager.GetFxEmitteR(),"VinylLoop");
		// animate the vinyl counting

		int j = 0;
		while(canSkip
		      && j < levelManager.Score.VinylsCollected)
		{
			j++;
			// Raises the pitch by 0.02 per vinyl, for example 25 vinyls gives pitch 1.5.
			vinylFx.pitch = 1.0f+(j/50.0f);
			EndLevelVinilusCollectedText.text = j.ToString("00");
			if(canSkip)
			{
				yield return new WaitForEndOfFrame();
			}
			else
			{
				yield return new WaitForSeconds(0.1f);
			}
		}
		
		// Writes the final total because a skip may have left the loop on a lower number.
		EndLevelVinilusCollectedText.text = levelManager.Score.VinylsCollected.ToString("00");

		GameManager.Instance.AudioManager.StopFX(mainMenuManager.GetFxEmitteR(),"VinylLoop",true);
		// Hightlight the default button
		UICamera.selectedObject = DefaultButton;
		DefaultButton.SendMessage("OnHover", true, SendMessageOptions.DontRequireReceiver);
		
		canSkip = false;				
		Time.timeScale = 1;
		
		yield return new WaitForSeconds(0.3f);

		
	}
	#endregion
}
