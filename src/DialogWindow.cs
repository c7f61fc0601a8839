/// <summary>
/// Dialog window.
/// A MenuWindow that manage the flow and info of a dialog
/// </summary>
using UnityEngine;

using System.Collections;

public class DialogWindow : UIWindow 
{
	public MainMenuManager menuManager;
	public UILabel ActorNameLabel;
	public UILabel TotalVinyls;
	public UILabel LineLabel;
	public GameObject DefaultButton;

	public UILabel VinylRwardLabel;

	public UILabel BubbleVinylRwardLabel;

	Vector3 defaultRewardPosition;

	private Dialog currentDialog;
	private bool canHide = true;

	// Use this for initialization
	void Start () 
	{
		// The reward group's starting position is stored so DelayedDisable can put it back after
		// the hide tweens have moved it.
		defaultRewardPosition = VinylRwardLabel.transform.parent.localPosition;
	}
	
	/// <summary>
	/// Called when the curve of <see cref="UIWindow.windowDisplay"/> is OnFinish
	/// selects the default button and plays the greeting sound of the actor talking on dialog
	/// </summary>
	public override void OnFinish ()
	{
		// Runs only when the window finished opening, not when the closing curve ends.
		if(IsActive || !IsHide)
		{
			UICamera.selectedObject = DefaultButton;

			// Only Aretha, Hercules and Zeus have a greeting sound; other actors open silently.
			switch (currentDialog.Actor) {
				case DialogManager.Actors.Aretha:
					GameManager.Instance.AudioManager.PlayFX(menuManager.GetFxEmitteR(),"ArethaHI");

					break;
				case DialogManager.Actors.Hercules:
					GameManager.Instance.AudioManager.PlayFX(menuManager.GetFxEmitteR(),"HerculesHI");

					break;
				case DialogManager.Actors.Zeus:
					GameManager.Instance.AudioManager.PlayFX(menuManager.GetFxEmitteR(),"ZeusHI");

					break;
				default:
					break;
			}
				
		}

		base.OnFinish ();
	}

	/// <summary>
	/// Raises the enable event.
	/// Enables Gameplay view manager active elements
	/// </summary>
	void OnEnable()
	{
		// Re-arms Hide for each showing, since Hide clears canHide to block repeated presses.
		canHide = true;

		// currentDialog is read here before UpdateDialogInfo may have set it, so it must already
		// hold a value when the window is enabled.
		if( currentDialog.Manager )
		{
			currentDialog.Manager.EnableView();
		}
	}

	/// <summary>
	/// Hide this instance.
	/// Starts <sem>DelayedHide()</sem> courotine wich hides the menu when the window finish
	/// its animation
	/// </summary>
	public override void Hide ()
	{
		// Guards against starting DelayedHide twice while the first close is still pending.
		if(canHide)
		{
			canHide = false;
			StartCoroutine(DelayedHide());
		}

	}

	/// <summary>
	/// Disable this instance.
	/// Starts <sem>DelayedHide()</sem> courotine wich disables the menu when the window finish
	/// its animation and closes de dialog menu of the main menu
	/// </summary>
	public override void Disable ()
	{
		menuManager.HideDialog();
		StartCoroutine(DelayedDisable());

	}

	#region coroutines
	public IEnumerator DelayedHide()
	{

		if(currentDialog.Manager)
		{
			// The reward shows only while this line's entry in DialogLinesProgression is false;
			// the lookup requires LineID to be a valid key.
			NGUITools.SetActiveSelf(VinylRwardLabel.transform.parent.gameObject,!GameManager.Instance.DialogLinesProgression[currentDialog.Line.LineID]);

			// The camera zoom out waits 0.3 seconds after the reward's visibility is set.
			yield return new WaitForSeconds(.3f);
			currentDialog.Manager.PlayCameraZoomOut();

		}else{
			NGUITools.SetActiveSelf(VinylRwardLabel.transform.parent.gameObject,false);

		}




		base.Hide ();
	}
	
	
	#endregion

	// Update is called once per frame
	void Update () 
	{

		if(IsActive && canHide)
		{
			// Back, Jump, Escape and Return all close the dialog.
			if(InputVELDANIA.GetButtonDown("Back") || InputVELDANIA.GetButtonDown("Jump") || InputVELDANIA.GetKeyDown(KeyCode.Escape) || InputVELDANIA.GetKeyDown(KeyCode.Return))
			{
				// Input is ignored while either the user lost or controller lost panel is open.
				if(!GameManager.Instance.MenuManager.UserLost.gameObject.activeSelf && !GameManager.Instance.MenuManager.ControlerLost.gameObject.activeSelf)
				{
					Hide();
					NGUITools.PlaySound(GameManager.Instance.MenuManager.ClipConfirm);
				}
			}
		}
	}

	
	#region coroutines	
	/// <summary>
	/// Delayeds the disable.
	/// This Courotine Disables the menu and their gameplay view only after the tweens are complete
	/// </summary>
	/// <returns>The disable.</returns>
	public IEnumerator DelayedDisable()
	{
		if( currentDialog.Manager )
		{
			// Waits 0.6 seconds for the tweens before the view is disabled and the reward is
			// reset.
			yield return new WaitForSeconds(0.6f);

			currentDialog.Manager.DisableView();

			// Restores position, alpha and scale so the reward starts from the same state the next
			// time it is shown.
			VinylRwardLabel.transform.parent.localPosition = defaultRewardPosition;
			VinylRwardLabel.transform.parent.GetComponent<UIWidget>().alpha = 1.0f;
			VinylRwardLabel.transform.parent.localScale = Vector3.one;
			
		}
		
		base.Disable ();
	}
	#endregion	
	/// <summary>
	/// Updates the dialog info.
	/// Gets info of the current dialog in order to update the lables/sprites of the menu and sets 
	/// the value of currentDialog
	/// </summary>
	/// <param name="newDialog">A <see cref="Dialog"/>.</param>
	public void UpdateDialogInfo(Dialog newDialog)
	{

		TotalVinyls.text = GameManager.Instance.VinylsCollected.ToString();
		// The reward label is always "+ 10", and the bubble label copies it.
		VinylRwardLabel.text ="+ "+DialogManager.VinylReward.ToString();
		BubbleVinylRwardLabel.text = VinylRwardLabel.text;

		currentDialog = newDialog;

		switch (currentDialog.Actor) 
		{
			case DialogManager.Actors.Aretha:
			ActorNameLabel.text = Localization.Get("ACTOR_HEADER_ARETHA");
			break;
			case DialogManager.Actors.Hercules:
			ActorNameLabel.text = Localization.Get("ACTOR_HEADER_HERCULES");
			break;

			case DialogManager.Actors.Zeus:
			ActorNameLabel.text = Localization.Get("ACTOR_HEADER_ZEUS");
			break;

			case DialogManager.Actors.Perseo:
			ActorNameLabel.text = Localization.Get("ACTOR_HEADER_PERSEO");
			break;

			case DialogManager.Actors.Gaga:
			ActorNameLabel.text = Localization.Get("ACTOR_HEADER_GAGA");
			break;

			case DialogManager.Actors.Pitbul:
			// The Pitbul and Rocker actors use the cyclops and minotaur header keys.
			ActorNameLabel.text = Localization.Get("ACTOR_HEADER_CYCLOPS");
			break;

			case DialogManager.Actors.Rocker:
			ActorNameLabel.text = Localization.Get("ACTOR_HEADER_MINOTAUR");
			break;

			default:
			break;
		}
		

		LineLabel.text = Localization.Get(currentDialog.Line.Key);

		// The floating reward stays hidden while the line is shown; DelayedHide decides whether it
		// appears.
		NGUITools.SetActiveSelf(VinylRwardLabel.transform.parent.gameObject,false);

		if(currentDialog.Manager ) 
		{
			// The bubble reward shows only for a line not yet marked in DialogLinesProgression,
			// and only when the dialog has a Manager.
			NGUITools.SetActiveSelf(BubbleVinylRwardLabel.transform.parent.gameObject,!GameManager.Instance.DialogLinesProgression[currentDialog.Line.LineID]);
		
		}else{
			NGUITools.SetActiveSelf(BubbleVinylRwardLabel.transform.parent.gameObject,false);
		}


	}
}
