/*
 * Drives one rhythm-game prompt that must be pressed near the beat and then held. Start places and
 * labels it from boton and the manager's anchor transforms, and OnEnable resets the timers for
 * each attempt. TimeToActivation_1left is a public per-beat step that counts down TimeToActivation
 * or TimeToHold and zeroes BeatOffset, which FixedUpdate grows between those steps. Update turns
 * pad, key or stick input into OnPress, which moves holdedState from 0 (waiting) to 1 (holding),
 * or to 2 when released early. FixedUpdate acts on that state, scoring through OuendanManager and
 * deactivating the object on a fail.
 */
using UnityEngine;

public class TapButton : MonoBehaviour
{
	
	public OuendanManager manager;
	public button_tap boton;
	public UILabel label;
	
	
	private float TimeToActivation;
	private float TimeToHold;
	public float SPHERE_TIME = 3f;
	public float HOLD_TIME = 2f;
	private float BeatOffset;
	private float HoldBeatOffset;
	private float waitingTime;
		
	private float secondsHolding;
	
	
	private bool IamDead;
	
	public float sphereScale;
	private bool startToHold;
	private bool padHold;
	
	public bool Fast;
	
	private const int FAIL = -1;
	private const int WIN = 0;
	
	public UISprite sphereSprite, buttonSprite, borderSprite;
	
	private float pressOffset;
	private float offsetOnOver;
	
	
	public CameraPathBezierAnimator Path;
	
	public bool UseSound = true;
	public bool isSlideButton = false;
	public Transform Joystick;
	UnityEngine.KeyCode arrowKey;
	
	public GameObject[] Arrows;
	/// <summary>
	/// Starting at 4 means the first UpdateArrows call shows index 5, or index 0 when there are
	/// five or fewer arrows.
	/// </summary>
	private int currentArrow = 4;
	
	private int holdedState;
	
	public int buttonScoreValueAdd;
	public int buttonScoreValueSubstract;
	
private Animator animator;

    public enum button_tap
{
	NONE,
	A,
	B,
	X,
	Y,
	UP,
	DOWN,
	LEFT,
	RIGHT,
}
	
	
	// Use this for initialization
	void Start () 
	{
		
		if(!animator)
		{
			animator = GetComponent<Animator>();
		}
		
		switch(boton)
		{
			case button_tap.A:
				borderSprite.spriteName = "b_a";
				
				arrowKey = KeyCode.DownArrow;
				transform.position = manager.ButtonAPos.position;
			break;
			
			case button_tap.B:
				borderSprite.spriteName = "b_b";
				arrowKey = KeyCode.RightArrow;
				transform.position = manager.ButtonBPos.position;
			break;
			
			case button_tap.X:
				borderSprite.spriteName = "b_x";
				arrowKey = KeyCode.LeftArrow;
				transform.position = manager.ButtonXPos.position;
			break;
			
			case button_tap.Y:
				transform.position = manager.ButtonYPos.position;
				borderSprite.spriteName = "b_y";
				arrowKey = KeyCode.UpArrow;
			break;
			
		}
		
		if(isSlideButton)
		{
			transform.position = manager.ButtonSlidePos.position;
			
		}
		offsetOnOver = 0;
		
		// These assignments replace any inspector values, so each button scores +10 or -10.
		buttonScoreValueAdd = 10;
		buttonScoreValueSubstract = -10;
		
		if(animator)
		{
			animator.Play("ouendanButton", 0, 0);
			// Speed is inversely proportional to the approach time in seconds; SPHERE_TIME 3 and
			// timePerBit 0.5 give 1.4 / 1.5, about 0.93.
			animator.speed = 1.4f / (SPHERE_TIME * OuendanManager.timePerBit);
			if(animator.speed == 0)
			{
				Debug.Log("asldk");
			}
		}
		
	}
	
	/// <summary>
	/// A button deactivated after a fail starts a fresh attempt here when it is enabled again.
	/// </summary>
	void OnEnable()
	{
		
		TimeToActivation = SPHERE_TIME;
		TimeToHold = HOLD_TIME;
		
		holdedState = 0;
		
		if(!animator)
		{
			animator = GetComponent<Animator>();
		}
		if(animator)
		{
			animator.Play("ouendanButton", 0, 0);
			animator.speed = 1.4f / (SPHERE_TIME * OuendanManager.timePerBit);
		}
		BeatOffset = 0;
		secondsHolding = 0;
		waitingTime = 0;
		HoldBeatOffset = 0;
		
		IamDead = false;
		
		startToHold = false;
		padHold = false;
		
		sphereSprite.enabled = true;
		buttonSprite.transform.localScale = Vector3.one;
		
	}
	
	void FixedUpdate () 
	{
		// BeatOffset measures time since the last beat step and stays near timePerBit until
		// TimeToActivation_1left zeroes it.
		if(BeatOffset <= OuendanManager.timePerBit)
		{
			BeatOffset += Time.fixedDeltaTime;
		}
		else
		{
			BeatOffset = OuendanManager.timePerBit;
		}
		
		switch(holdedState)
		{
			//STATE START
			case 0:
			
			// With SPHERE_TIME 3 and no press, the fourth beat step brings TimeToActivation to -1
			// and the button fails.
			if(TimeToActivation <= FAIL)
			{
				Debug.Log("FAIL");
				if(UseSound) NGUITools.PlaySound(manager.FailClip);
				
				OuendanManager.ScoreValue(buttonScoreValueSubstract);
				
				IamDead = true;
				this.gameObject.SetActive(false);
			}
			else
			{
				if(waitingTime <= (SPHERE_TIME * OuendanManager.timePerBit))
				{
					waitingTime += Time.fixedDeltaTime;
				}
			}
			break;
			
			
			//STATE HOLDING
			case 1:
			// Fast buttons win on the first step after the press; the win path only sets IamDead
			// and leaves the object active.
			if(TimeToHold <= 0 || Fast)
			{	
				Debug.Log("WIN");
				Instantiate(manager.WinParticles, transform.position, transform.rotation);
				
				if(UseSound) NGUITools.PlaySound(manager.WinClip);
				
				OuendanManager.ScoreValue(buttonScoreValueAdd);
				IamDead = true;
			}
			
			
			// Hold length in seconds plus the press timing offset; for example, HOLD_TIME 2,
			// timePerBit 0.5 and pressOffset 0.25 give 1.25 seconds.
			float holdTimeWithOffset = (HOLD_TIME * OuendanManager.timePerBit) + pressOffset;
			
			if(isSlideButton && !Path.isPlaying)
			{
				Path.pathTime = holdTimeWithOffset;
				Path.Play();
			}
			
			// The inner sprite shrinks from full size toward zero over the hold, reaching scale
			// 0.5 halfway through.
			if(secondsHolding <= holdTimeWithOffset)
			{
				secondsHolding += Time.fixedDeltaTime;
				buttonSprite.transform.localScale = Vector3.one * (1 - (secondsHolding / holdTimeWithOffset));
			
			}
			break;
			
			//FAIL HOLDING
			case 2:
				Debug.Log("FAIL");
				if(UseSound) NGUITools.PlaySound(manager.FailClip);
				OuendanManager.ScoreValue(buttonScoreValueSubstract);
				IamDead = true;
				this.gameObject.SetActive(false);
				break;
			default:
				Debug.Log ("no value in holdedState");
			break;
		}
	}

	
	public bool IAmDead
	{
		get
		{
			return IamDead;
		}
	}
	
	public void Update()
	{
		if(Joystick)
		{
			UpdateJoystick();
		}
		
		if(boton != button_tap.NONE)
		{
			if(!isSlideButton)
			{
				// A press counts only outside the holding state, and padHold records that the hold
				// came from the pad or the keyboard.
				if(holdedState != 1 && ( (InputVELDANIA.GetButtonDown(boton.ToString())) || (InputVELDANIA.GetKeyDown(arrowKey))))
				{
					OnPress(true);
					padHold = true;
				}
				
				// A hold the pad or keyboard started ends when neither its button nor its arrow key is
				// held; a touch hold ends with NGUI's OnPress(false).
				if(holdedState == 1 && padHold && ( (!InputVELDANIA.GetButton(boton.ToString())) && (!Input.GetKey(arrowKey))))
				{
					OnPress(false);
				}
			}
			else
			{
				// Slide buttons read the stick: pushing past 0.2 toward boton presses, and falling
				// back inside 0.2 releases.
				if(((holdedState != 1) && (InputVELDANIA.GetAxis("Vertical") > 0.2f) && (boton == button_tap.UP)) 
				|| ((holdedState != 1) && (InputVELDANIA.GetAxis("Vertical") < -0.2f) && (boton == button_tap.DOWN)) 
				|| ((holdedState != 1) && (InputVELDANIA.GetAxis("Horizontal") > 0.2f) && (boton == button_tap.RIGHT)) 
				|| ((holdedState != 1) && (InputVELDANIA.GetAxis("Horizontal") < -0.2f) && (boton == button_tap.LEFT)))
				{
					OnPress(true);
				}
				else if (holdedState == 1)
				{
					if(((InputVELDANIA.GetAxis("Vertical") <= 0.2f) && (boton == button_tap.UP)) 
					|| ((InputVELDANIA.GetAxis("Vertical") >= -0.2f) && (boton == button_tap.DOWN)) 
					|| ((InputVELDANIA.GetAxis("Horizontal") <= 0.2f) && (boton == button_tap.RIGHT)) 
					|| ((InputVELDANIA.GetAxis("Horizontal") >= -0.2f) && (boton == button_tap.LEFT)))
					{
						OnPress(false);
					}
				}
			}
		}
	}
	
	void UpdateArrows()
	{
		// The arrow index wraps to 0 after the last arrow, and only that arrow is left active.
		if(currentArrow + 1 >= Arrows.Length)
		{
			currentArrow = 0;
		}
		else
		{
			currentArrow ++;
		}
		
		for(int i = 0; i < Arrows.Length; i ++)
		{
			NGUITools.SetActiveSelf(Arrows[i], false);
		}
		NGUITools.SetActiveSelf(Arrows[currentArrow], true);
	}
	
	void UpdateJoystick()
	{
		float jx = Mathf.Clamp(InputVELDANIA.GetAxis("Horizontal"), -0.7f, 0.7f);
		float jy = Mathf.Clamp(InputVELDANIA.GetAxis("Vertical"), -0.7f, 0.7f);
		Joystick.forward = new Vector3(-jx,-jy,1.5f);
	}
	
	public void OnPress(bool isOver)
	{
		
		if(isOver)
		{
			holdedState = 1;
			sphereSprite.enabled = false;
			secondsHolding = 0;
			startToHold = true;
			// offsetOnOver is the time left before the next beat step; timePerBit 0.5 and
			// BeatOffset 0.2 give 0.3.
			offsetOnOver = OuendanManager.timePerBit - BeatOffset;
			// TimeToActivation 3, timePerBit 0.5 and offsetOnOver 0.3 give 0.8 seconds; a late
			// press with TimeToActivation 1 gives -0.2, which shortens the hold.
			pressOffset = (TimeToActivation - 2) * OuendanManager.timePerBit + offsetOnOver;
		}
		else
		{
			Debug.Log ("Press over");
		}
		
		// Releasing during a hold fails the button unless it is Fast, and FixedUpdate handles
		// state 2 on its next step.
		if(!isOver && holdedState == 1 && !Fast)
		{
			holdedState = 2;
		}
	}
	
	
	
	
	public void TimeToActivation_1left()
	{
		if(Arrows.Length > 0 && Arrows[0] != null)
		{
			UpdateArrows();
		}
		
		BeatOffset = 0;
		
		// On the first step after a press, the hold gains TimeToActivation - 1 beats and then
		// loses one; HOLD_TIME 2 pressed at TimeToActivation 3 leaves TimeToHold at 3.
		if(startToHold)
		{
			TimeToHold += TimeToActivation - 1;
			startToHold = false;
		}
		
		if(TimeToActivation >= FAIL)
		{
			if(holdedState == 1)
			{
				TimeToHold -= 1f;
			}
			else
			{
				TimeToActivation -= 1f;
			}
		}
				
	}
	
	
	
}
