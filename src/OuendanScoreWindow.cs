/*
 * Drives a score gauge for the manager it references: each frame it turns the current side's 0–100
 * score into a 0–1 fraction, eases a needle toward the matching angle and lights one of three glow
 * effects by band. The manager reaches ResetArrow, OnEnable and PlayExplosion by SendMessage; the
 * explosion hides the needle and counts the score up on a label.
 */
using UnityEngine;
using System.Collections;

public class OuendanScoreWindow : MonoBehaviour 
{
	public bool isTitan;
	public UILabel CurrentPlayer;
	
	public Transform Arrow;
	public UILabel ScoreLabel;
	
	public OuendanManager ouendanManager;
	public GameObject[] GlowFx;
	
	public AudioClip ExplosionClip;
	
	public float RotationSpeed;
	private float currentScore;
	
	private int currentGlow;
	private Quaternion targetRot;
	
	private void Start () 
	{
		SetCurrentGlow(50);
	}
	
	/// <summary>
	/// Clears the label; on the titan-mode window it also names the active side, choosing the Titan
	/// title by reign 1 to 3 and leaving the text unchanged for other reigns.
	/// </summary>
	void OnEnable()
	{
		ScoreLabel.text = "0";
		
		if (isTitan)
		{
			if(OuendanManager.currentFighter == OuendanManager.OuendanFighters.Perseo)
			{
				CurrentPlayer.text = Localization.Get("FUNK");
			}
			else
			{
				if(GameManager.Instance.CurrentReign == 1)
				{
					CurrentPlayer.text = Localization.Get("TITAN_MODE_POP");
				}
				else if(GameManager.Instance.CurrentReign == 2)
				{
					CurrentPlayer.text = Localization.Get("TITAN_MODE_REAGGETON");
				}
				else if(GameManager.Instance.CurrentReign == 3)
				{
					CurrentPlayer.text = Localization.Get("TITAN_MODE_ROCK");
				}
			}
		}
	}
	
	private void Update () 
	{
		// The fraction is score/100 clamped to 0–1. Up to 0.5 the needle moves from 290° to 180°,
		// above that from 180° to 74°; e.g. a score of 75 lands halfway between 180° and 74°.
		currentScore = Mathf.InverseLerp(100, 0, ouendanManager.GetScore());
		
		currentScore = 1 - currentScore;
		
		if(Arrow.gameObject.activeSelf)
		{
			if(currentScore <= 0.5f)
			{
				targetRot = Quaternion.Lerp(Quaternion.Euler(0,0,290), Quaternion.Euler(0,0,180), 1 - Mathf.InverseLerp(0.5f, 0, currentScore));
			}
			else
			{
				targetRot = Quaternion.Lerp(Quaternion.Euler(0,0,180), Quaternion.Euler(0,0,74), 1 - Mathf.InverseLerp(1, 0.5f, currentScore));
			}
			
			Arrow.localRotation = Quaternion.Lerp(Arrow.localRotation, targetRot, Time.deltaTime * RotationSpeed);
		}
		SetCurrentGlow(currentScore);
	}
	
	
	/// <summary>
	/// Unlike Update, this snaps the needle straight to the target angle.
	/// </summary>
	public void ResetArrow()
	{
		//Activar Flecha
		if (isTitan)
		{
			NGUITools.SetActiveSelf(ScoreLabel.gameObject, false);
			NGUITools.SetActiveSelf(Arrow.gameObject, true);
			OnEnable();
		}
		
		currentScore = Mathf.InverseLerp(100, 0, ouendanManager.GetScore());
		
		currentScore = 1 - currentScore;

		if(currentScore <= 0.5f)
		{
			targetRot = Quaternion.Lerp(	Quaternion.Euler(0,0,290), Quaternion.Euler(0,0,180), 1 - Mathf.InverseLerp(0.5f, 0, currentScore));
		}
		else
		{
			targetRot = Quaternion.Lerp(Quaternion.Euler(0,0,180), Quaternion.Euler(0,0,74), 1 - Mathf.InverseLerp(1, 0.5f, currentScore));
		}
		
		Arrow.localRotation = targetRot;
		
		SetCurrentGlow(currentScore);
	}
	
	
	/// <summary>
	/// Three bands: below 0.25, from 0.25 up to 0.75, and above. Effects switch only when the band
	/// changes, and GlowFx needs at least three entries.
	/// </summary>
	public void SetCurrentGlow(float score)
	{
		if (score < 0.25f && currentGlow != 0)
		{
			currentGlow = 0;
		}
		else if (score >= 0.25f && score < 0.75f && currentGlow != 1)
		{
			currentGlow = 1;
		}
		else if (score >= 0.75f && currentGlow != 2)
		{
			currentGlow = 2;
		}
		else
			return;
		
			for(int i = 0; i < GlowFx.Length; i++)
			{
				NGUITools.SetActiveSelf(GlowFx[i], false);
				NGUITools.SetActiveSelf(GlowFx[currentGlow], true);
			}

	}
	
	
	
	public void PlayExplosion()
	{
		if(!isTitan)
			return;
			
		StartCoroutine(ExplodeEffect());
	}
	
	public void PlayEndExplosion()
	{
		
		StartCoroutine(ExplodeEffect());
	}
	
	/// <summary>
	/// After 1.5 s it shows the label, hides the needle and counts from 0 to the score at 1/score
	/// seconds a step, about one second in all; e.g. 40 shows 41 values 0.025 s apart. It then
	/// reverses the tween on the label's parent.
	/// </summary>
	private IEnumerator ExplodeEffect()
	{
		yield return new WaitForSeconds(1.5f);
		
		
		float time = 1 / Mathf.Max(ouendanManager.GetScore(), 1f);
		
		
		NGUITools.SetActiveSelf(ScoreLabel.gameObject, true);
		NGUITools.SetActiveSelf(Arrow.gameObject, false);
		
		if(ExplosionClip)
		{
			NGUITools.PlaySound(ExplosionClip);
		}

		
		for(int i = 0; i <= ouendanManager.GetScore(); i++)
		{
			ScoreLabel.text = i.ToString("00");
			yield return new WaitForSeconds(time);
		}
		
		yield return new WaitForSeconds(2);
		
		
		ScoreLabel.transform.parent.GetComponent<UITweener>().Play(false);
	}
}
