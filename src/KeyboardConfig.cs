/*
 * Lets the player rebind the jump and attack keys. Clicking a button marks it selected through
 * SelectButton and sets detectKey. OnGUI then captures the next key press other than the arrows,
 * Escape and None. Update applies that key to the selected action, saves the game and clears the
 * selection; a key already bound to the other action is not applied.
 */
using UnityEngine;

public class KeyboardConfig : MonoBehaviour 
{
	public GameObject jumpButton;
	public GameObject attackButton;

	public UILabel jumpLabel;
	public UILabel attackLabel;

	public GameObject jumpSelector;
	public GameObject attackSelector;

	UIWidget widget;

	KeyCode jumpKey;
	KeyCode attackKey;

	KeyCode eventKey;

	bool detectKey;
	bool keyDetected;

	GameObject selectedButton;

	void OnEnable()
	{
		// Each enable discards any half-finished selection and shows the stored bindings.
		selectedButton = null;
		jumpLabel.text = GameManager.Instance.jumpKey.ToString();
		attackLabel.text = GameManager.Instance.attackKey.ToString();

		jumpSelector.SetActive(false);
		attackSelector.SetActive(false);
	}

	void OnGUI()
	{
		if (detectKey)
		{
			Event e = Event.current;
			// Get All the keys
			if (e.isKey && e.type == EventType.KeyDown)
			{
				if (e.keyCode != KeyCode.RightArrow && e.keyCode != KeyCode.UpArrow
				   && e.keyCode != KeyCode.LeftArrow && e.keyCode != KeyCode.DownArrow
				   && e.keyCode != KeyCode.Escape && e.keyCode != KeyCode.None)
				{
					eventKey = e.keyCode;

					// Stop listening after one key; Update consumes keyDetected on a later frame.
					detectKey = false;
					keyDetected = true;
				}
			}
		}
	}

	void Update()
	{
		if (selectedButton == jumpButton && keyDetected == true && detectKey == false)
		{
			// If the key equals the attack binding, nothing is applied and keyDetected stays set.
			if (eventKey != GameManager.Instance.attackKey)
			{
				NGUITools.PlaySound(GameManager.Instance.MenuManager.ClipConfirm);
				jumpLabel.text = eventKey.ToString();
				jumpKey = eventKey;

				GameManager.Instance.jumpKey = jumpKey;
				selectedButton = null;
				keyDetected = false;
				GameManager.Instance.SaveGame();

				jumpSelector.SetActive(false);
				attackSelector.SetActive(false);
			}
		}
		else if (selectedButton == attackButton && keyDetected == true && detectKey == false)
		{
			if (eventKey != GameManager.Instance.jumpKey)
			{
				NGUITools.PlaySound(GameManager.Instance.MenuManager.ClipConfirm);
				attackLabel.text = eventKey.ToString();
				attackKey = eventKey;

				GameManager.Instance.attackKey = attackKey;
				selectedButton = null;
				keyDetected = false;
				GameManager.Instance.SaveGame();

				jumpSelector.SetActive(false);
				attackSelector.SetActive(false);
			}
		}
	}

	// CLICKS

	public void ConfigureJumpButton()
	{
		jumpSelector.SetActive(true);
		attackSelector.SetActive(false);
		SelectButton(jumpButton, attackButton);
	}
	public void ConfigureAttackButton()
	{
		jumpSelector.SetActive(false);
		attackSelector.SetActive(true);
		SelectButton(attackButton, jumpButton);
	}

	/// <summary>
	/// Three cases. With nothing selected, it starts listening for this button. With the other
	/// button selected, it switches to this one. Clicking the same button again cancels with the
	/// cancel sound and hides both selectors.
	/// </summary>
	void SelectButton(GameObject selected, GameObject other)
	{
		if (selectedButton == null)
		{
			NGUITools.PlaySound(GameManager.Instance.MenuManager.ClipConfirm);
			selectedButton = selected;
			detectKey = true;
		}
		else if (selectedButton == other)
		{
			NGUITools.PlaySound(GameManager.Instance.MenuManager.ClipConfirm);
			selectedButton = selected;
			detectKey = true;
		}
		else if (selectedButton == selected)
		{
			NGUITools.PlaySound(GameManager.Instance.MenuManager.ClipCancel);
			selectedButton = null;
			jumpSelector.SetActive(false);
			attackSelector.SetActive(false);
		}
	}
}
