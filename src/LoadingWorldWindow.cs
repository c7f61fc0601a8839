/*
 * Plays a one-shot world transition. Start caches the tween delays, the two character curves and
 * their duration; Show restores them and snaps the background in. Hide waits 0.5 s, tells
 * MainMenuManager that loading finished, and plays a faster close. OnFinish defers the base finish
 * by 2 s while open, reporting LoadingWorldTweened, or by 1.5 s when closing. Disabling the window
 * destroys its object.
 */
using UnityEngine;
using System.Collections;

public class LoadingWorldWindow : UIWindow 
{
	public MainMenuManager mainMenuManager;
	public UILabel WorldName;
	public UITweener[] CharacterTweens;
	public UITweener BackgroundTween;
	public AudioSource Fxclip;
	public UITweener DummieTween;

	private float[] tweensDelay;
	public AnimationCurve[] curves;
	private float characterTweenDuration;
	bool initialized;

	float delayFx;
	bool fxPlayed;
	// Use this for initialization
	void Start ()
	{
		if (!initialized)
		{
			tweensDelay = new float[tweens.Length];
			for (int i = 0; i < tweens.Length; i++)
			{
				tweensDelay[i] = tweens[i].delay;
			}
			
			// Only the first two character tweens are saved and restored, so at least two are
			// required.
			curves = new AnimationCurve[CharacterTweens.Length];
			curves[0] = CharacterTweens[0].animationCurve;
			curves[1] = CharacterTweens[1].animationCurve;
			
			characterTweenDuration = CharacterTweens[0].duration;
			
			UpdateReign();
			initialized = true;
		}
		
	}
	
	void OnEnable()
	{
		if (MasterAudio.Instance != null)
		{
			MasterAudio.FadeAllPlaylistsToVolume(0f, 0.7f);
		}
		fxPlayed = false;
		// The effect clip starts 2 seconds after enable, counted down in Update, and plays only if
		// effects are on.
		delayFx = 2.0f;
		UpdateReign();
	}

	private void UpdateReign()
	{
	}

	void Update()
	{
		if (!fxPlayed)
		{
			delayFx -= Time.deltaTime;

			if (delayFx <= 0.0f)
			{
				if (GameManager.Instance.FxOn)
				{
					Fxclip.Play();
				}
				fxPlayed = true;
			}
		}
	}
	
	
	public override void Show()
	{
		// Show may run before Unity calls Start, so initialization is forced here; the initialized
		// flag keeps it from running twice.
		if (!initialized)
		{
			Start();
		}
		
		
		if (tweensDelay != null)
		{
			for (int i = 0; i < tweensDelay.Length; i++)
			{
				tweens[i].delay = tweensDelay[i];
			}	
		}
		
		
		if(curves != null)
		{
			CharacterTweens[0].animationCurve = curves[0];
			CharacterTweens[1].animationCurve = curves[1];
			
			CharacterTweens[0].duration = characterTweenDuration;
			CharacterTweens[1].duration = characterTweenDuration;
		}
		
		
		
		// A zero duration makes the forward play jump straight to the background's end state.
		BackgroundTween.duration = 0.0f;
		BackgroundTween.Play(true);
		
		base.Show();
	}

	public override void Hide()
	{
		StartCoroutine(DelayedHide());
	}

	IEnumerator DelayedHide()
	{
		yield return new WaitForSeconds(0.5f);


		mainMenuManager.FinishedLoadingWorld();

		if (tweensDelay != null)
		{
			for (int i = 0; i < tweensDelay.Length; i++)
			{
				tweens[i].delay = 0.0f;
			}
		}


		// Closing swaps in DummieTween's curve with a 0.6 s duration; Show restores the saved
		// curves and duration.
		CharacterTweens[0].animationCurve = DummieTween.animationCurve;
		CharacterTweens[1].animationCurve = DummieTween.animationCurve;

		CharacterTweens[0].duration = 0.6f;
		CharacterTweens[1].duration = 0.6f;


		BackgroundTween.duration = 0.5f;
		BackgroundTween.Play(false);
		
		base.Hide();
	}

	IEnumerator DelayedDisable()
	{
		if (IsActive || !IsHide)
		{
			yield return new WaitForSeconds(2.0f);
			mainMenuManager.LoadingWorldTweened();
		}
		else
		{
			yield return new WaitForSeconds(1.5f);
		}
		base.OnFinish();
	}

	public override void OnFinish()
	{
		StartCoroutine(DelayedDisable());
	}

	void OnDisable()
	{
		GameObject.Destroy(gameObject);
	}
}
