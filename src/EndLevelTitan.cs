/*
 * Shows end-of-round scores for Perseo against the Titan, reading the round number and scores from
 * ouendanManager. Show counts each appearance, turns on sparkles, plays the header tween and fills
 * the labels. When the display animation ends, OnFinish starts EndSecuence. When the hide
 * animation ends, OnFinish restores the button circle, pause button and score animator for the
 * first two shows, and hides the circle from the third show on. EndSecuence flies the winner's
 * score to the current round's medal slot, then colours the medal and hides the window.
 */
using UnityEngine;
using System.Collections;

public class EndLevelTitan : UIWindow 
{
	public UILabel RoundLabel;
	public UILabel PerseoScore;
	public UILabel TitanScore;
	public UILabel TitanMode;
	public GameObject ScoreWindows;
	public UITweener ScoreHeader;
	
	public OuendanManager ouendanManager;
	
	public TweenTransform FunkScoreGO;
	
	public TweenTransform TitanScoreGO;

	public GameObject Sparkles;

	public GameObject FunkExplotion;

	public GameObject TitanExplotion;

	public UISprite[] MedalBackGrounds;
	public UISprite[] MedalStates;

	public Transform[] MedalTargets;

	public GameObject ButtonCircle;

	public AudioClip HighLightClip;

	int currentScore;
	int titanScore;

	int currentSequence;


	// Use this for initialization
	void Start () 
	{

	}
	
	public void UpdateMedalsInfo()
	{
		string roman;
		// Rounds 2 and 3 get " II" and " III". Any other value falls back to " I".
		if( ouendanManager.CurrentRound == 2)
		{
			roman = " II" ;
		}
		else if ( ouendanManager.CurrentRound == 3)
		{
			roman = " III" ;
		}else{
			roman = " I";
		}


		RoundLabel.text = Localization.Get("ROUND")+roman;

		// Reigns outside 1 to 3 leave the TitanMode text unchanged.
		switch (GameManager.Instance.CurrentReign) {
			case 1:
				TitanMode.text = Localization.Get("WORLD_1_TITLE");
			break;
			case 2:
				TitanMode.text = Localization.Get("WORLD_2_TITLE");
			break;
			case 3:
				TitanMode.text = Localization.Get("WORLD_3_TITLE");
			break;
		}

		// Perseo's score is rounded up, so 41.2 becomes 42. ChheckMedalState compares this rounded
		// value with titanScore.
		currentScore = (int)Mathf.Ceil(ouendanManager.GetPerseoScore());
		titanScore = ouendanManager.GetTitanScore();
		
		TitanScore.text = titanScore.ToString();
		PerseoScore.text = currentScore.ToString();
	}

	void ChheckMedalState()
	{

		// The medal arrays are indexed by CurrentRound-1, so round 1 uses slot 0. A tie gets the
		// blue "ok" medal.
		NGUITools.SetActiveSelf(MedalBackGrounds[ouendanManager.CurrentRound-1].gameObject,true);
		NGUITools.SetActiveSelf(MedalStates[ouendanManager.CurrentRound-1].gameObject,true);

		if(currentScore < titanScore)
		{
			MedalBackGrounds[ouendanManager.CurrentRound-1].spriteName = "esfera roja";
			MedalStates[ouendanManager.CurrentRound-1].spriteName = "ko";
		}else{
			MedalBackGrounds[ouendanManager.CurrentRound-1].spriteName = "esfera azul";
			MedalStates[ouendanManager.CurrentRound-1].spriteName = "ok";
		}


	}

	public override void Show()
	{
		base.Show();

		// currentSequence is not reset in this class, so it counts every Show this object has
		// received.
		currentSequence ++;

		NGUITools.SetActiveSelf(Sparkles,true);
		ScoreHeader.Play(true);
		UpdateMedalsInfo();



	}


	public override void OnFinish ()
	{
		base.OnFinish ();

		// OnFinish runs at the end of both the show and the hide animations, and the state flags
		// tell which one just finished.
		if(IsActive || !IsHide)
		{
			StartCoroutine(EndSecuence());
		}else if( currentSequence < 3 ){

			NGUITools.SetActiveSelf(ButtonCircle,true);
			NGUITools.SetActiveSelf(ouendanManager.Pausebutton.gameObject,true);
			ScoreWindows.GetComponent<Animator>().enabled = true;

		}else{

			NGUITools.SetActiveSelf(ButtonCircle,false);

		}
	}
	

	
	// Update is called once per frame
	void Update () {
	
	}

	public IEnumerator EndSecuence()
	{

		NGUITools.SetActiveSelf(FunkScoreGO.gameObject,true);
		NGUITools.SetActiveSelf(TitanScoreGO.gameObject,true);

		yield return new WaitForSeconds(.6f);

		NGUITools.SetActiveSelf(ScoreWindows,true);
		NGUITools.SetActiveSelf(TitanScoreGO.gameObject,true);
		NGUITools.SetActiveSelf(FunkScoreGO.gameObject,true);


		// Waits out the rest of the animator's current state, less the .6s already spent; a 2.1s
		// state leaves 1.5s.
		yield return new WaitForSeconds(ScoreWindows.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).length-.6f);

		// A tie counts as a Perseo win here, and the unrounded scores are compared.
		bool perseoWins = ouendanManager.GetTitanScore() <= ouendanManager.GetPerseoScore();

		ScoreWindows.GetComponent<Animator>().enabled = false;

		if(!perseoWins)
		{
			NGUITools.SetActiveSelf(FunkScoreGO.gameObject,false);
			NGUITools.SetActiveSelf(FunkExplotion,true);
			TitanScoreGO.to = MedalTargets[ouendanManager.CurrentRound-1];
			TitanScoreGO.enabled=true;
			TitanScoreGO.ResetToBeginning();
			TitanScoreGO.Play(true);
		}else{
			NGUITools.SetActiveSelf(TitanScoreGO.gameObject,false);
			NGUITools.SetActiveSelf(TitanExplotion,true);

			FunkScoreGO.to = MedalTargets[ouendanManager.CurrentRound-1];
			FunkScoreGO.ResetToBeginning();
			FunkScoreGO.enabled = true;
			FunkScoreGO.Play(true);
		}

		NGUITools.SetActiveSelf(Sparkles,false);

		// The wait uses FunkScoreGO's duration and delay, even when TitanScoreGO is the one
		// moving.
		yield return new WaitForSeconds(FunkScoreGO.duration+FunkScoreGO.delay);

		NGUITools.PlaySound(HighLightClip);
		
		NGUITools.SetActiveSelf(FunkScoreGO.gameObject,false);
		NGUITools.SetActiveSelf(TitanScoreGO.gameObject,false);

		ChheckMedalState();

		yield return new WaitForSeconds(2);

		



		// Reverses the header tween. Hide then leads back to the hide branch of OnFinish.
		ScoreHeader.Play(false);
		Hide();
	}
}
