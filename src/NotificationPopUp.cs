/*
 * Pop-up that uses a WeaponTypes value as an index into WeaponsToShow, showing that weapon object
 * in place of the alert sprite. Disable reverses this by hiding every weapon object and restoring
 * the sprite.
 */
using UnityEngine;

public class NotificationPopUp : UIWindow {

	public UILabel Message;
	public UISprite AlertSprite;
	public GameObject[] WeaponsToShow;


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

	}

	public void Show(WeaponTypes weapon)
	{
		WeaponsToShow[(int)weapon].SetActive(true);
		NGUITools.SetActiveSelf(AlertSprite.gameObject,false);
		base.Show();
	}

	public override void OnFinish()
	{
		base.OnFinish();
		if (IsActive || !IsHide) return;
	}
	
	public override void Disable()
	{
		for(int n = 0; n < WeaponsToShow.Length; n++)
		{
			WeaponsToShow[n].SetActive(false);
		}
		NGUITools.SetActiveSelf(AlertSprite.gameObject, true);
		base.Disable ();
	}
}
