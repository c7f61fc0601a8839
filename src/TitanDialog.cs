/*
 * When StartDialog is called, it sets the animator's Talk flag and builds a Dialog with the actor,
 * the animator and the DialogLines entry at DialogLineID. It then hands the Dialog to the
 * MenuManager to play.
 */
using UnityEngine;

public class TitanDialog : MonoBehaviour 
{
	public int DialogLineID;
	public DialogManager.Actors Actor;
	public Animator NPCanimController;
	private int currentLineID;
	private DialogLine currentLine;

	private Dialog dialog;
	
	
	void Start () 
	{
		
	}
	
	public void StartDialog()
	{
		dialog = new Dialog();
		dialog.Actor = Actor;
		dialog.NPCanimController = NPCanimController;
		NPCanimController.SetBool("Talk",true);
		dialog.Line = DialogManager.DialogLines[DialogLineID];
		GameManager.Instance.MenuManager.PlayTitanDialog(dialog);
		
	}
	
	void Update () 
	{
		
	}
}
