/*
 * Runs a beat-timed button rhythm sequence for two sides, a player-controlled Perseo turn and a
 * scripted Titan turn, over three rounds. Trigger runs on a fixed step interval derived from BPM
 * and advances a beat counter. When the counter reaches a button group's scheduled beat, that
 * group is activated and added to activeButtons, and once the whole schedule has been shown the
 * subscriber is notified. The Activate methods swap in one round's button array, schedule and
 * start tick, and Restart rewinds the schedule. Scores live in static fields changed through
 * ScoreValue, while Update handles input-device textures, wrong-key penalties and pausing all
 * audio.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class OuendanManager : MonoBehaviour
{
	/// <summary>
	/// Whose turn is running; held in the static currentFighter and used to route ScoreValue,
	/// GetScore and the wrong-press checks.
	/// </summary>
	public enum OuendanFighters
	{
		Perseo,
		Titan
	}
	
	public GameObject ReadyIntro;
	[HideInInspector]
	public int CurrentRound = 1;
	public UISprite[] Medals;
	public GameObject[] MedalEffects;
	public Transform ButtonAPos;
	public Transform ButtonBPos;
	public Transform ButtonYPos;
	public Transform ButtonXPos;
	public Transform ButtonSlidePos;
	public TweenPosition ScoreWindow;
	/// <summary>
	/// Copied into the static scoreTitanTarget in Awake; it sets both the range of the Titan's
	/// random gain per call and the ceiling of the Titan score.
	/// </summary>
	public int TitanAvgScore;
	
	public AudioClip MasterAudioClip;
	public AudioClip WinAudioClip;
	public AudioClip LooseAudioClip;
	public AudioClip RoundFinishedClip;
	public AudioClip IntroClip;
	
	public GameObject MedalsPanel;
	
	/// <summary>
	/// Copied to the static scoreFailedButton in Awake and subtracted from the Perseo score for
	/// each wrong press.
	/// </summary>
	public int FailedButtonScore = 1;
	public float MasterAudioVolume = 1.0f;

	public UILabel ResultLabel;
	/// <summary>
	/// Seconds per beat, recomputed with the step interval; at 125 BPM it is 0.48.
	/// </summary>
	public static float timePerBit;
	
	public UITweener CircleButtons;
	private bool CircleButtonsUp;
	
	public static int MAX_BUTTON = 5;
	
	private const string A = "A";
	private const string B = "B";
	private const string X = "X";
	private const string Y = "Y";
	
	/// <summary>
	/// Each round and side has a button array and a parallel schedule: TimeScale*[i] is the beat,
	/// counted from that round's start tick, at which button i appears. Entries with the same beat
	/// must sit next to each other to appear together.
	/// </summary>
	[HideInInspector]
	public TapButton[] ouendanButtonsP1 = new TapButton[MAX_BUTTON];
	[HideInInspector]
	public int[] TimeScaleP1 = new int[MAX_BUTTON];
	[HideInInspector]
	public TapButton[] ouendanButtonsT1 = new TapButton[MAX_BUTTON];
	[HideInInspector]
	public int[] TimeScaleT1 = new int[MAX_BUTTON];
	[HideInInspector]
	public TapButton[] ouendanButtonsP2 = new TapButton[MAX_BUTTON];
	[HideInInspector]
	public int[] TimeScaleP2 = new int[MAX_BUTTON];
	[HideInInspector]
	public TapButton[] ouendanButtonsT2 = new TapButton[MAX_BUTTON];
	[HideInInspector]
	public int[] TimeScaleT2 = new int[MAX_BUTTON];
	[HideInInspector]
	public TapButton[] ouendanButtonsP3 = new TapButton[MAX_BUTTON];
	[HideInInspector]
	public int[] TimeScaleP3 = new int[MAX_BUTTON];
	[HideInInspector]
	public TapButton[] ouendanButtonsT3 = new TapButton[MAX_BUTTON];
	[HideInInspector]
	public int[] TimeScaleT3 = new int[MAX_BUTTON];
		/// <summary>
		/// The pair in use, pointed at one of the per-round pairs by Start and the Activate
		/// methods.
		/// </summary>
		[HideInInspector]
	public TapButton[] ouendanButtons = new TapButton[MAX_BUTTON];
	[HideInInspector]
	public int[] TimeScale = new int[MAX_BUTTON];
	
	// Round initialization 
	public int start_tick_P1;
	public int start_tick_P2;
	public int start_tick_P3;
	public int start_tick_T1;
	public int start_tick_T2;
	public int start_tick_T3;
	/// <summary>
	/// Start tick of the round in use; a group is shown when tickCount equals its schedule beat
	/// plus this value.
	/// </summary>
	private int actual_start_tick;
	
	public Transform WinParticles;
	public AudioClip WinClip;
	public AudioClip FailClip;
	
	// Titan Score
	public EndLevelTitan endLevelTitan;

	// BPM
	public float BPM = 125; 
	/// <summary>
	/// Eight steps per cycle with a 1 at steps 1 and 5; at four steps per beat this counts one tick
	/// per beat.
	/// </summary>
	private int[] beatgrid = new int[]{0,1,0,0,0,1,0,0}; 
	/// <summary>
	/// Beat counter; StartGame sets it to -1 so the first counted beat is 0.
	/// </summary>
	private double tickCount = -5; 
	private int steps = 4;
	private int beatmarker;
	/// <summary>
	/// Briefly holds beats per second, then the step interval in seconds at which Trigger repeats.
	/// </summary>
	private float t;
	
	/// <summary>
	/// Buttons currently shown; each counted beat ticks them down and FixedUpdate drops those
	/// reporting IAmDead.
	/// </summary>
	private ArrayList activeButtons = new ArrayList();
	public static OuendanFighters currentFighter;
	
	/// <summary>
	/// False when no ReadyIntro is assigned; then Perseo rounds restart as soon as they are
	/// activated, and StartGame with a subscriber plays no master clip.
	/// </summary>
	private bool isTitan = true;

	// Score
	private static float ScorePerHit;
	private static int scoreTitanTarget;
	public static bool SequencePerfet;
	private static float scoreValue = 50;
	
	public static int scoreFailedButton;
	private static int scoreValueTitan = 50;
	
	
	// Drum
	public AudioSource drum;
	public UIButton Pausebutton; 

	private void Awake()
	{
		if(GameManager.Instance.LastInput == 0)
		{
			lastInputCheck = 0;
			atlasMaterial.SetTexture("_MainTex", atlasPad);
		}
		else
		{
			lastInputCheck = 1;
			atlasMaterial.SetTexture("_MainTex", atlasKeyboard);
		}
		
		// Collected once here, so sources created later are left out of the volume and pause
		// handling.
		audiosources = FindObjectsOfType(typeof(AudioSource)) as AudioSource[];

		Medals[0].spriteName = "medalla-1";
		Medals[1].spriteName = "medalla-2";
		Medals[2].spriteName = "medalla-3";
		
		MedalEffects[0].SetActive(false);
		MedalEffects[1].SetActive(false);
		MedalEffects[2].SetActive(false);
		
		Medals[0].transform.parent.gameObject.SetActive(true);
		
		if(!ReadyIntro)
			isTitan = false;

		// The music setting applies to this object's source and every source found above: full
		// MasterAudioVolume or silence.
		if(GameManager.Instance.MusicOn)
		{
			audio.volume = MasterAudioVolume;
			for(int i = 0; i < audiosources.Length; i++)
			{
				audiosources[i].volume = MasterAudioVolume;
			}
		}
		else
		{
			audio.volume = 0;
			for(int i = 0; i < audiosources.Length; i++)
			{
				audiosources[i].volume = 0;
			} 
		}

		CurrentRound = 1;
		// Copied into statics because the static ScoreValue cannot read instance fields.
		scoreTitanTarget = TitanAvgScore;
		scoreFailedButton = FailedButtonScore;
		
		if(GameManager.Instance.MenuManager)
		{
			if(IntroClip)
			{
				audio.clip = IntroClip;
				audio.Play();
				
			}
			
			// Reparents beside the menu manager and resets local position and scale so the object
			// sits at that parent's origin.
			transform.parent = GameManager.Instance.MenuManager.transform.parent;
			transform.localPosition = Vector3.zero;
			transform.localScale = Vector3.one;
			
			EventDelegate.Add(Pausebutton.onClick, GameManager.Instance.MenuManager.OuendanPause);
		}
	}
	
	// Use this for initialization
	void Start () 
	{
		actual_start_tick = start_tick_P1; 
		ouendanButtons = ouendanButtonsP1; 
		TimeScale = TimeScaleP1; 
		
		
				
		playingSequence = true; 
		
		// At 125 BPM: 125/60 ≈ 2.083 beats per second, timePerBit ≈ 0.48 s, and the step interval
		// is 0.48/4 = 0.12 s.
		t = BPM/60;
		
		timePerBit = 1f / t;
		
		t = 1/t/steps;
		beatmarker = 0;
		
		beatToShow = TimeScale[0];
				currentIndexOuendanButton = 0;
				
		// With a menu manager present the intro waits for the StartGame(subscriber, reset) call.
		if( GameManager.Instance.MenuManager == null)
			StartCoroutine(PlayIntro());
	}
	
	/// <summary>
	/// Shows the countdown object for 3.5 seconds when one exists, then starts the beat clock;
	/// without ReadyIntro, StartGame runs within the same call.
	/// </summary>
	private IEnumerator PlayIntro()
	{
		// show countdown
		if(ReadyIntro != null)
		{
			NGUITools.SetActive(ReadyIntro, true);
			yield return new WaitForSeconds(3.5f);
			NGUITools.SetActive(ReadyIntro, false);
		}
		
		StartGame();
	}
	

	
/// <summary>
/// Resets the beat counter and both scores to 50, loads the first button group, starts Trigger at
/// the step interval and shows the score window.
/// </summary>
public void StartGame()
{
	tickCount =  -1;
	setButtonsToShow();
	InvokeRepeating("Trigger", 0f, t);
	scoreValue = 50;
	scoreValueTitan = 50;
	
	playing = true;
	
	if (ScoreWindow)
	{
		NGUITools.SetActive(ScoreWindow.gameObject, true);
		ScoreWindow.Play(true);
	}

}
	
	public void PlayEndClip(bool win)
	{
		if(win)
			GetComponent<AudioSource>().clip = WinAudioClip;
		else
			GetComponent<AudioSource>().clip = LooseAudioClip;
		
		GetComponent<AudioSource>().loop = false;
		GetComponent<AudioSource>().Play();
	}
	
	public void Play()
	{
		GetComponent<AudioSource>().clip = MasterAudioClip;
		GetComponent<AudioSource>().Play();
		GetComponent<AudioSource>().loop = false;
	}
	
	GameObject Suscriber;
	bool resetOnActivation;
	
	
	/// <summary>
	/// Stores the object that later receives OuendanSequenceFinished and whether Restart should
	/// rewind tickCount, plays the master clip in titan mode, then runs the countdown.
	/// </summary>
	public void StartGame(GameObject subscriber, bool reset)
	{
		resetOnActivation = reset;
		Suscriber = subscriber;
		
		if(isTitan)
			Play();
		
		StartCoroutine(PlayIntro());
	}
	
	
	
	public void EndGame()
	{		
		ScoreWindow.Play(false);
	}
	
	
	public void ForceLoose()
	{
		playing = false;
		ForceDeleteButtons();
	}
	
	/// <summary>
	/// Lowers the circle buttons and hides the score window after a two-second tween delay.
	/// </summary>
	public void LooseWithExplosion()
	{
		CircleButtons.Play(false);
		CircleButtonsUp = false;
		
		ScoreWindow.delay = 2;
		ScoreWindow.Play(false);
	}
	
	
	/// <summary>
	/// Asks the score window's parent to play its explosion and tells the subscriber which side
	/// just finished.
	/// </summary>
	public void HideWithExplosion()
	{
		ScoreWindow.transform.parent.SendMessage("PlayExplosion", SendMessageOptions.DontRequireReceiver);
		
		// Requires Suscriber to be set, which only StartGame(subscriber, reset) does.
		Suscriber.SendMessage("OuendanSequenceFinished", currentFighter, SendMessageOptions.DontRequireReceiver);
	}
	
		
	bool playing = false;
	bool playingSequence = false;
	
	/// <summary>
	/// Runs once per step. Only steps flagged in beatgrid count a beat; on each beat it ticks the
	/// active buttons down, shows the next group when its beat arrives and reports the end of the
	/// schedule.
	/// </summary>
	private void Trigger()
	{
		if(!playing)
			return;
		

		if(beatgrid[beatmarker] == 1)
		{
			
			tickCount++;
			
			label.text = tickCount.ToString();
			
			for(int i = 0; i < activeButtons.Count; i++)
				((TapButton)activeButtons[i]).TimeToActivation_1left();
			
			// Example: start tick 10 and schedule {4,4,6}: the first two buttons appear together
			// at tick 14 and the third at 16, after which the index equals the schedule length and
			// the sequence ends.
			if (tickCount == beatToShow + actual_start_tick)
			{	
				
				for(int i = 0; i < buttonsToShow; i++)
				{
					// Null slots are skipped but still counted in the group size.
					if(ouendanButtons[currentIndexOuendanButton + i] != null)
					{
						activeButtons.Add(ouendanButtons[currentIndexOuendanButton + i]);
			
       					ouendanButtons[currentIndexOuendanButton + i].transform.gameObject.SetActive(true);
					}
					
				}
				
				currentIndexOuendanButton += buttonsToShow;
		
				setButtonsToShow();
				
				// playingSequence lets this report fire only once per activation; each Activate
				// method sets it again.
				if(currentIndexOuendanButton >= TimeScale.Length && playingSequence)
				{
					playingSequence = false;
					
					if(Suscriber)
					{
						HideWithExplosion();
					}
				}
				
			}
			
			// In titan mode a Perseo round is armed four beats before its start tick: the HUD is
			// shown and the schedule rewound here instead of in the Activate method.
			if(isTitan && tickCount == actual_start_tick - 4 && currentFighter == OuendanFighters.Perseo)
			{
				showPerseoHUD();
				Restart();
			}
		}
		
		// Wraps after the eighth step, so the grid repeats every two beats.
		beatmarker++;
		
		if (beatmarker > beatgrid.Length-1)
			beatmarker = 0;
	}
	
	

	
	
	/// <summary>
	/// A press is wrong only when no visible button of that kind is in the current array; then
	/// ScoreValue(-1) takes the penalty and the fail sound plays. A matching press does nothing
	/// here.
	/// </summary>
	private void CheckButtonFailed(TapButton.button_tap button)
	{
		bool failed = true;
		
		for(int i = 0; i < ouendanButtons.Length; i++)
		{
			
			if(ouendanButtons[i] != null && ouendanButtons[i].gameObject.activeSelf && ouendanButtons[i].boton == button)
				failed = false;
		}
		
		if(failed)
		{
			ScoreValue(-1);
			NGUITools.PlaySound(FailClip);
		}
		
	}
	
	
	/// <summary>
	/// Maps each face button and an arrow key to a kind: A or Down, B or Right, X or Left, Y or Up;
	/// each press in a frame is checked separately.
	/// </summary>
	private void CheckButtons()
	{
		if(!playing)
			return;
		
		if (InputVELDANIA.GetButtonDown(A) || InputVELDANIA.GetKeyDown(KeyCode.DownArrow))
			CheckButtonFailed(TapButton.button_tap.A);
		
		if (InputVELDANIA.GetButtonDown(B) || InputVELDANIA.GetKeyDown(KeyCode.RightArrow))
			CheckButtonFailed(TapButton.button_tap.B);
		
		if (InputVELDANIA.GetButtonDown(X) || InputVELDANIA.GetKeyDown(KeyCode.LeftArrow))
			CheckButtonFailed(TapButton.button_tap.X);
		
		if (InputVELDANIA.GetButtonDown(Y) || InputVELDANIA.GetKeyDown(KeyCode.UpArrow))
			CheckButtonFailed(TapButton.button_tap.Y);
	}	
	
	#region Paused
	AudioSource[] audiosources;
	
	public Material atlasMaterial;
	public Texture atlasKeyboard;
	public Texture atlasPad;
	
	private int lastInputCheck;
	
	void Update()
	{
		#region Texture
		if(lastInputCheck != GameManager.Instance.LastInput)
		{
			if(GameManager.Instance.LastInput == 0)
			{
				lastInputCheck = 0;
					atlasMaterial.SetTexture("_MainTex", atlasPad);
			}
			else
			{
				lastInputCheck = 1;
				atlasMaterial.SetTexture("_MainTex", atlasKeyboard);
			}
		}
		#endregion
		
		// Mirrors the medals panel's visibility into GameManager each frame.
		GameManager.Instance.MedalsPanelActive = MedalsPanel.gameObject .activeSelf;
		
		// Start opens the pause menu only when the game is not paused, a menu manager exists, the
		// end-level panel is hidden and the medals panel is visible.
		if(InputVELDANIA.GetButtonDown("Start") && !GameManager.Instance.IsGamePaused)
		{
			if(GameManager.Instance.MenuManager && !GameManager.Instance.MenuManager.EndLevelOuendanPanel.gameObject.activeSelf && MedalsPanel.gameObject.activeSelf)
			{
				NGUITools.PlaySound(GameManager.Instance.MenuManager.ClipConfirm, 1f, 1);
				GameManager.Instance.MenuManager.OuendanPause();
			}
		}
		
		// Wrong-press checks run only on Perseo's turn, while at least one button is active and
		// the pause panel is not open.
		if(currentFighter == OuendanFighters.Perseo && activeButtons.Count > 0 && (!GameManager.Instance.MenuManager || GameManager.Instance.MenuManager.PausePanelOuendan.gameObject.activeSelf == false))
		{
			CheckButtons();
		}
		
		// Pausing saves the music position, pauses the music and round SFX, mutes every found
		// source, remembers which ones were playing and pauses them.
		if(audio.isPlaying && GameManager.Instance.IsGamePaused)
		{
			
			audioTime = audio.time;
			
			audio.Pause();
			if(roundSFXSource != null)
			
				roundSFXSource.Pause();
			
			
			paused = true;
			
			audioToPause = new List<AudioSource>();
			
			for(int i = 0; i < audiosources.Length; i++)
			{
				if(audiosources[i] != null)
				{
					audiosources[i].volume = 0;
					
					if(audiosources[i].isPlaying)
					{
						
						audioToPause.Add(audiosources[i]);
					}
						
					audiosources[i].Pause();
				}
			}
		}
		else if(!audio.isPlaying && !GameManager.Instance.IsGamePaused && paused)
		{
			
			
			// Resuming happens once the game is unpaused with music stopped. With music on,
			// volumes return, the music restarts at the saved time and remembered sources play
			// again; with music off, everything stays silent and paused.
			if(GameManager.Instance.MusicOn)
			{
				audio.volume = MasterAudioVolume;
				audio.Play();
				audio.time = audioTime;
				
				
				
				for(int i = 0; i < audiosources.Length; i++)
				{
					if(audiosources[i] != null)
					{
						audiosources[i].volume = MasterAudioVolume;
					}
				}
				if(audioToPause != null)
					for(int i = 0; i < audioToPause.Count; i++)
					{
						audioToPause[i].Play();
					}
					
			}
			else
			{
				audio.volume = 0;
				for(int i = 0; i < audiosources.Length; i++)
				{
					if(audiosources[i] != null)
					{
						audiosources[i].volume = 0;
						audiosources[i].Pause();
					}
				} 
			}
			
			
			// Before play has begun, while a ReadyIntro exists, it returns here, leaving the round
			// SFX paused and the paused flag set.
			if(!playing && ReadyIntro != null && ReadyIntro.gameObject != null)
			{
				return;
			}
			
			if(roundSFXSource != null)
				roundSFXSource.Play();
			
			
			// Music already resumed at its saved position above is not started again.
			paused = false;
			if(!audio.isPlaying)
				audio.Play();
		}
	}
	
	private float audioTime;
	private List<AudioSource> audioToPause;
	/// <summary>
	/// Set by PlayEndRoundSFX so that pausing and resuming include that source.
	/// </summary>
	private AudioSource roundSFXSource;
	private bool paused = false;
	#endregion
	
	public void FixedUpdate()
	{
		if(playing)
		{
			// Clears finished buttons and refreshes the "player / Titan" label on each physics
			// step while playing.
			DeleteActiveButtons();
			
			scorelabel.text = scoreValue.ToString() + " / " + scoreValueTitan.ToString();
		}
	}

	
	int beatToShow;
	int buttonsToShow;
	
	int currentIndexOuendanButton;
	
	/// <summary>
	/// Reads the beat at the current index and counts how many following entries share it; e.g.
	/// {2,5,5,5,9} at index 1 gives beat 5 and three buttons. Past the end of the schedule the
	/// previous values stay.
	/// </summary>
	void setButtonsToShow()
	{
		if (currentIndexOuendanButton < TimeScale.Length)
		{
			beatToShow = TimeScale[currentIndexOuendanButton];
			
			buttonsToShow = 1;
			
			for(int i = currentIndexOuendanButton + 1; i < TimeScale.Length; i++)
			{
				if(beatToShow == TimeScale[i])
					buttonsToShow ++;
				else
					break;
			}
		}
	}
	
	/// <summary>
	/// Removes buttons reporting IAmDead from the active list and deactivates their objects.
	/// </summary>
	public void DeleteActiveButtons()
	{
		for(int i = 0; i < activeButtons.Count; i++)
		{
			if(((TapButton) activeButtons[i]).IAmDead)
			{
				TapButton tapbutton = ((TapButton) activeButtons[i]);
				activeButtons.RemoveAt(i);
				if(tapbutton)
                  tapbutton.transform.gameObject.SetActive(false);
			}
		}
		
		
	}
	
	/// <summary>
	/// Destroys the child object named OuendanButtons together with its children.
	/// </summary>
	public void ForceDeleteButtons()
	{
		Destroy(transform.FindChild("OuendanButtons").gameObject);
	}
	
	
	/// <summary>
	/// Remembered so that pausing and resuming can include this source.
	/// </summary>
	public void PlayEndRoundSFX(AudioSource source)
	{
		roundSFXSource = source;
		
		source.clip = RoundFinishedClip;
		source.Play();
	}
	
	public void PlayDefaultClip()
	{
		audio.loop = true;
		audio.clip = IntroClip;
		
		audio.Play(); 
	}
	
	#region P1/T1
	/// <summary>
	/// Each Activate method points the schedule at one round and side and sets its start tick. A
	/// Perseo round in titan mode waits for Trigger to restart it four beats ahead; otherwise it
	/// restarts here.
	/// </summary>
	public void ActivatePerseo1()
	{
		actual_start_tick = start_tick_P1;
		
		playing = true;
		
		currentFighter = OuendanFighters.Perseo;
		ouendanButtons = ouendanButtonsP1;
		
		CurrentRound = 1;
		
		TimeScale = TimeScaleP1; 
		
		if(!isTitan)
		{
			showPerseoHUD();
			Restart();
	
		}
		
		playingSequence = true;
	}
	
	/// <summary>
	/// Titan rounds lower the circle buttons, show the score window at once, reset both scores to
	/// 50 and restart the schedule immediately.
	/// </summary>
	public void ActivateTitan1()
	{
		actual_start_tick = start_tick_T1;
		
		playing = true;
		currentFighter = OuendanFighters.Titan;
		
		ScoreWindow.transform.parent.SendMessage("OnEnable", SendMessageOptions.DontRequireReceiver); //HACEMOS EL ONENABLE PARA QUE SE PONGA EL SCORE DE TITAN
		
		
		CircleButtons.Play(false);
		CircleButtonsUp = false;
		
		ScoreWindow.delay = 0;
		ScoreWindow.Play(true);
		
		ouendanButtons = ouendanButtonsT1;
		
		TimeScale = TimeScaleT1; 
		
		playingSequence = true;
		
		RestartScore();
		
		Restart();
	}
	#endregion
	#region P2/T2
	public void ActivatePerseo2()
	{
		actual_start_tick = start_tick_P2;
		
		playing = true;
		
		currentFighter = OuendanFighters.Perseo;
		CurrentRound = 2;
		
		ouendanButtons = ouendanButtonsP2;
		
		TimeScale = TimeScaleP2;
		
		if(!isTitan)
		{
			showPerseoHUD();
			Restart();
	
		}
		
		playingSequence = true;
	}
	
	public void ActivateTitan2()
	{	
		actual_start_tick = start_tick_T2;
		
		playing = true;
		currentFighter = OuendanFighters.Titan;
		
				playing = true;
		
		ScoreWindow.transform.parent.SendMessage("OnEnable", SendMessageOptions.DontRequireReceiver); //HACEMOS EL ONENABLE PARA QUE SE PONGA EL SCORE DE TITAN
		
		ScoreWindow.delay = 0;
		ScoreWindow.Play(true);

		CircleButtons.Play(false);
		CircleButtonsUp = false;
		
		ouendanButtons = ouendanButtonsT2;
		
		TimeScale = TimeScaleT2; 
		
		playingSequence = true;
		
		RestartScore();
		
		Restart();
	}
	#endregion
	#region P3/T3
	/// <summary>
	/// TimeScale is set before Restart, which reads it; the button array is set afterwards, and
	/// Restart does not use it.
	/// </summary>
	public void ActivatePerseo3()
	{
		actual_start_tick = start_tick_P3;
		
		playing = true;
		
		currentFighter = OuendanFighters.Perseo;
				
		TimeScale = TimeScaleP3;
		
		if(!isTitan)
		{
			showPerseoHUD();
			Restart();
	
		}
		
		CurrentRound = 3;
		
		ouendanButtons = ouendanButtonsP3;
		
		playingSequence = true;
	}
	
	public void ActivateTitan3()
	{
		actual_start_tick = start_tick_T3;
		
		playing = true;
		
		currentFighter = OuendanFighters.Titan;
		
		ScoreWindow.transform.parent.SendMessage("OnEnable", SendMessageOptions.DontRequireReceiver); //HACEMOS EL ONENABLE PARA QUE SE PONGA EL SCORE DE TITAN
		
		
		CircleButtons.Play(false);
		CircleButtonsUp = false;
		
		
		ScoreWindow.delay = 0;
		ScoreWindow.Play(true);
		
		ouendanButtons = ouendanButtonsT3;
		
		TimeScale = TimeScaleT3; 
		
		playingSequence = true;
		
		RestartScore();
		
		Restart();
	}
	#endregion
	
	/// <summary>
	/// Refreshes and shows the score window and raises the circle buttons, recording that they are
	/// up so that Hide and HideButtons lower them only once.
	/// </summary>
	private void showPerseoHUD()
	{
		ScoreWindow.transform.parent.SendMessage("OnEnable", SendMessageOptions.DontRequireReceiver);
		ScoreWindow.delay = 0;
		ScoreWindow.Play(true);
		
		CircleButtons.Play(true);
		CircleButtonsUp = true;
	}
	
	
	public void Hide()
	{
		ScoreWindow.Play(false);
		
		if(CircleButtonsUp)
		{
			CircleButtons.Play(false);
			CircleButtonsUp = false;
		}
	}
	
	public void HideButtons()
	{
		if(CircleButtonsUp)
		{
			CircleButtons.Play(false);
			CircleButtonsUp = false;
		}
	}
	
	
	/// <summary>
	/// Both scores go back to 50 with a new perfect run, and the score window's needle snaps to the
	/// new value.
	/// </summary>
	public void RestartScore()
	{
		scoreValue = 50;
		scoreValueTitan = 50;
		SequencePerfet = true;
		
		ScoreWindow.transform.parent.SendMessage("ResetArrow", SendMessageOptions.DontRequireReceiver);
	}
	
	public void RestartPerfect()
	{
		SequencePerfet = true;
	}
	
	/// <summary>
	/// Rewinds the schedule to its first group and sets the gain per hit so that hits on every
	/// button add at least 50; e.g. 5 buttons give 10 each and 8 give ceil(6.25) = 7. An empty
	/// schedule makes TimeScale[0] throw.
	/// </summary>
	public void Restart()
	{
		if(resetOnActivation)
			tickCount = -1;
		
		
		beatToShow = TimeScale[0];
				currentIndexOuendanButton = 0;
				
		
		setButtonsToShow();
				
		ScorePerHit = Mathf.CeilToInt(50f / TimeScale.Length);
		
		
		ScoreWindow.transform.parent.SendMessage("ResetArrow", SendMessageOptions.DontRequireReceiver);
	}

	
	
	
	
	/// <summary>
	/// Recomputes beat and step timing for the new tempo and restarts Trigger from the first grid
	/// step; tickCount is kept, so counting carries on at the new rate.
	/// </summary>
	public void changeBPMF(float BPMnew)
	{
		
		BPM = BPMnew;
		t = BPM/60;
		
		timePerBit = 1f / t;
		
		t = 1/t/steps;
		
		CancelInvoke("Trigger");
		beatmarker = 0;
		InvokeRepeating("Trigger", 0f, t); 
		
	}
	
	#region Score	

	/// <summary>
	/// Perseo: a negative value ends the perfect run and subtracts scoreFailedButton; zero or
	/// positive adds ScorePerHit, since Mathf.Sign(0) is 1. The cap is 100 during a perfect run and
	/// 98 after any miss, with a floor of 0.
	/// </summary>
	public static void ScoreValue(int value)
	{
		if (currentFighter == OuendanFighters.Perseo)
		{
			if (value < 0)
			{
				SequencePerfet = false;
				scoreValue -= scoreFailedButton;
			}
			else
				scoreValue +=  Mathf.Sign(value) * ScorePerHit;
			
			if(SequencePerfet)
				scoreValue = Mathf.Clamp(scoreValue, 0, 100f);
			else
				scoreValue = Mathf.Clamp(scoreValue, 0, 98f);
		}
		else if(currentFighter == OuendanFighters.Titan)
		{
			// Titan: each call adds ceil(0.2 × an int drawn from [target−60, target−30)); with
			// target 80 the draw is 20–49 and the gain 4–10, and a target below 60 makes it
			// negative. The total is capped at target + 5.
			int random = Mathf.CeilToInt(UnityEngine.Random.Range(scoreTitanTarget - 60, scoreTitanTarget - 30) * .2f);
			scoreValueTitan += random;
			
			
			
			scoreValueTitan = Mathf.Clamp(scoreValueTitan, 0, scoreTitanTarget + 5);
		}
	}
	
	public void ShowResultNotification(bool playerwins)
	{
		if(playerwins)
			ResultLabel.text = Localization.Get("FUNK_WINS");
		else
			ResultLabel.text = Localization.Get("TITAN_WINS");
			
		ResultLabel.transform.parent.gameObject.SetActive(true);
	}
	
	public void HideResultNotification()
	{
		ResultLabel.transform.parent.gameObject.SetActive(false);
	}
	
	#endregion
	
	/// <summary>
	/// Score of the side whose turn it is; the score window reads this every frame.
	/// </summary>
	public float GetScore()
	{
		if (currentFighter == OuendanFighters.Perseo)
			return scoreValue;
		else
			return scoreValueTitan;
	}
	
	public int GetTitanScore()
	{
		return scoreValueTitan;
	}
	
	/// <summary>
	/// Adds without the clamp that ScoreValue applies, so the Perseo score can pass 100.
	/// </summary>
	public void AddToPlayerScore(int points)
	{
		scoreValue += points;
	}

	public float GetPerseoScore()
	{
		return scoreValue;
	}
	
	/// <summary>
	/// Shows tickCount, updated on each counted beat.
	/// </summary>
	public UILabel label;
	public UILabel scorelabel;
}
