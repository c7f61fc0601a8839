/*
 * Shows the current jump or attack key on an in-game hint, and hides the hint while
 * GameManager.LastInput is 0. It shows the hint again when that value changes to anything else;
 * lastCheck holds the last value seen so that visibility changes only on a switch.
 */
using UnityEngine;

public class IngameKeyTutorial : MonoBehaviour 
{
	public UILabel label;
	public UISprite sprite;

	public bool jumpButton;

	private int lastCheck;
	// Use this for initialization
	void Start () 
	{
		if (label.enabled)
		{
			if (jumpButton)
			{
				label.text = GameManager.Instance.jumpKey.ToString();
			}
			else
			{
				label.text = GameManager.Instance.attackKey.ToString();
			}
		}

		lastCheck = GameManager.Instance.LastInput;

		if (GameManager.Instance.LastInput == 0)
		{
			label.enabled = false;
			sprite.enabled = false;
		}
	}

	void Update()
	{
		if (label.enabled)
		{
			if (jumpButton)
			{
				label.text = GameManager.Instance.jumpKey.ToString();
			}
			else
			{
				label.text = GameManager.Instance.attackKey.ToString();
			}
		}

		if (GameManager.Instance.LastInput != lastCheck)
		{
			if (GameManager.Instance.LastInput == 0)
			{
				label.enabled = false;
				sprite.enabled = false;
			}
			else
			{

				label.enabled = true;
				sprite.enabled = true;
			}
			lastCheck = GameManager.Instance.LastInput;

		}
	}
}
