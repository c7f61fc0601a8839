/*
 * Keeps a saving indicator up for at least MinTime seconds of real time: Hide only flags the
 * request, and Update does the actual hide once the time has passed.
 */
using UnityEngine;

public class SavingPopUpWindow : UIWindow 
{
	private float showTime;
	private bool waitingToHide;
	public float MinTime = 1.5f;

	void Start()
	{}

	void Update()
	{
		if(IsActive && waitingToHide && (Time.realtimeSinceStartup - showTime >= MinTime))
			base.Hide();
	}

	public override void Show ()
	{
		base.Show();
		showTime = Time.realtimeSinceStartup;
		waitingToHide = false;
	}

	public override void Hide()
	{
		waitingToHide = true;
	}
}
