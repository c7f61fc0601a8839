/*
 * Drives a flying mount through its rigidbody. During a countdown intro it moves at the minimum
 * horizontal speed. Once control is handed over, FixedUpdate ramps five speed values linearly from
 * their _min to their _max over their _time seconds. Gravity pulls it down each physics step
 * unless Boosting is set, in which case BoostUp pushes it up, with separate caps on rise and fall.
 * Update bends the looping boost sound's pitch toward MaxPitch while boosting and back toward
 * MinPitch otherwise. A collision or KillPegasus runs the death sequence once, which freezes the
 * body, records the distance flown since control began and calls LevelManager.PrepareEndLevel.
 */
using UnityEngine;
using System.Collections;

public class PegasusController : MonoBehaviour
{

	public Transform rockets;

	/// <summary>
	/// Seconds elapsed in each ramp since control began, pinned at the matching _time field; they
	/// stay zero during the intro.
	/// </summary>
	float BoostSpeed_time_actual = 0;
	float HorizontalSpeed_time_actual = 0;
	float GravitySpeed_time_actual = 0;
	float MaxSpeedUp_time_actual = 0;
	float MaxSpeedDown_time_actual = 0;

	public float BoostSpeed_min = 6.75f;
	public float HorizontalSpeed_min = 3.5f;
	public float GravitySpeed_min = 0.2f;
	public float MaxSpeedUp_min = 3.75f;
	public float MaxSpeedDown_min = 4.5f;

	public float BoostSpeed_max = 14.0f;
	public float HorizontalSpeed_max = 7.0f;
	public float GravitySpeed_max = 0.4f;
	public float MaxSpeedUp_max = 7.5f;
	public float MaxSpeedDown_max = 9.0f;

	/// <summary>
	/// Seconds each value takes to ramp from _min to _max; these divide the elapsed times, so each
	/// must be above zero.
	/// </summary>
	public float BoostSpeed_time = 25;
	public float HorizontalSpeed_time = 25;
	public float GravitySpeed_time = 25;
	public float MaxSpeedUp_time = 25;
	public float MaxSpeedDown_time = 25;
	
	float BoostSpeed;
	[HideInInspector]
	public float HorizontalSpeed;
	float GravitySpeed;
	float MaxSpeedUp;
	float MaxSpeedDown;
	public float IntroTime;
	public Transform MegaExplosion;
	public float MaxPitch;
	public float MinPitch;
	public float PitchSpeed;
	private bool hasControl = false;
	private float waitTime = 3.0f;
	public float distance = 0;
	public float original_x;
	private float initial_intro_time = 0;
	private bool boosting = false;
	[HideInInspector]
	public float time_moving = 0;
	[HideInInspector]
	public bool startZoomOut = false;
	private bool playerDead = false;
	private Animator animator;
	private LevelManager levelManager;
	private FxEmitter emitter;
	private AudioSource boostFx;
	private float currentBoostPitch;

	public bool Boosting {
		get {	return boosting; }
		set { boosting = value; }
	}
    
	// Use this for initialization
	void Start () {
		BoostSpeed_time_actual = 0;
		HorizontalSpeed_time_actual = 0;
		GravitySpeed_time_actual = 0;
		MaxSpeedUp_time_actual = 0;
		MaxSpeedDown_time_actual = 0;
		distance = 0;
		startZoomOut = false;
		// The ramp timers are zero here, so UpdateMovement keeps this minimum speed for the whole
		// intro.
		rigidbody.velocity = Vector3.right * HorizontalSpeed_min;
		animator = transform.FindChild("Pegaso").GetComponent( typeof( Animator ) ) as Animator;
		levelManager = FindObjectOfType(typeof(LevelManager)) as LevelManager;
		emitter = GetComponent( typeof(FxEmitter) ) as FxEmitter;
        // The returned source is kept so Update can change its pitch every frame.
        boostFx = GameManager.Instance.AudioManager.PlayFX(emitter,"Boost");
		// The starting countdown is kept so UpdateIntro can fire its first cue once a fifth of it
		// has passed.
		initial_intro_time = IntroTime;
		RemoveControl();
		time_moving = 0;
	}
	
	// Update is called once per frame
	void Update () {
		// Pitch moves PitchSpeed per second; with MinPitch 1, MaxPitch 2 and PitchSpeed 1, one
		// second of boosting takes it from 1 to 2. It starts at zero, so the clamp lifts it to
		// MinPitch on the first frame.
		if(boosting)
			currentBoostPitch += Time.deltaTime * PitchSpeed;
		else
			currentBoostPitch -= Time.deltaTime * PitchSpeed;
		currentBoostPitch = Mathf.Clamp( currentBoostPitch, MinPitch, MaxPitch );
		if(boostFx)
			boostFx.pitch = currentBoostPitch;


		// UpdateIntro grants control when the countdown ends, after which this check stops calling
		// it.
		if(!playerDead && !HasControl())
			UpdateIntro();
	}

	void UpdateIntro() {
		IntroTime -= Time.deltaTime;
		// With IntroTime 5 this turns on the Start animation and zoom-out flag when the countdown
		// reaches 4, and sets them again every frame after that.
		if(IntroTime <= (initial_intro_time * 0.8f)) {
			animator.SetBool("Start", true);
			startZoomOut = true;
		}

		// The x position saved here is the zero point for the distance measured in PlayerDeath.
		if(IntroTime <= 0) {	
			
			GameManager.Instance.SaveGame();
			
			hasControl = true;
			levelManager.PrepareStartLevel();
			
			original_x = transform.position.x;			
		}
	}
	
	void FixedUpdate() {
		if (!playerDead)
		{
			if(HasControl())
			{
				time_moving+=Time.fixedDeltaTime;
				
				// Each timer grows by one physics step until it reaches its limit and is then
				// pinned there, so every derived value stops at its _max.
				if (BoostSpeed_time_actual < BoostSpeed_time)
				{
					BoostSpeed_time_actual+=Time.fixedDeltaTime;
				}
				else
				{
					BoostSpeed_time_actual=BoostSpeed_time;
				}
				
				if (HorizontalSpeed_time_actual < HorizontalSpeed_time)
				{
					HorizontalSpeed_time_actual+=Time.fixedDeltaTime;
				}
				else
				{
					HorizontalSpeed_time_actual=HorizontalSpeed_time;
				}
				
				if (GravitySpeed_time_actual < GravitySpeed_time)
				{
					GravitySpeed_time_actual+=Time.fixedDeltaTime;
				}
				else
				{
					GravitySpeed_time_actual=GravitySpeed_time;
				}
				
				if (MaxSpeedUp_time_actual < MaxSpeedUp_time)
				{
					MaxSpeedUp_time_actual+=Time.fixedDeltaTime;
				}
				else
				{
					MaxSpeedUp_time_actual=MaxSpeedUp_time;
				}
				
				if (MaxSpeedDown_time_actual < MaxSpeedDown_time)
				{
					MaxSpeedDown_time_actual+=Time.fixedDeltaTime;
				}
				else
				{
					MaxSpeedDown_time_actual=MaxSpeedDown_time;
				}

				// The Boost animation state follows the flag only while controlled;
				// PrepareEndLevel clears it.
				animator.SetBool("Boost", boosting);

				if(boosting) BoostUp();
				
				ApplyGravity();
			}
			
			// Runs even without control, so the mount keeps moving forward during the intro.
			UpdateMovement();
			
			rockets.forward = rigidbody.velocity.normalized * 2.0f;
		}
	}
		
	void UpdateMovement() {
		Vector3 velocity = rigidbody.velocity;
		// Linear share of elapsed time: with the defaults, 12.5 of 25 seconds gives 3.5 + 0.5 ×
		// 3.5 = 5.25.
		HorizontalSpeed = HorizontalSpeed_min + (HorizontalSpeed_time_actual / HorizontalSpeed_time * (HorizontalSpeed_max - HorizontalSpeed_min));
		
		rigidbody.velocity = new Vector3 (HorizontalSpeed, velocity.y , velocity.z);
	}
	
	void ApplyGravity() {
		Vector3 velocity = rigidbody.velocity;
		GravitySpeed = GravitySpeed_min + (GravitySpeed_time_actual / GravitySpeed_time * (GravitySpeed_max - GravitySpeed_min));
		if(!boosting){
			// Subtracting the up vector lowers y by GravitySpeed per physics step, with no time
			// scaling; gravity is skipped while boosting.
			velocity -= (-Vector3.down) * GravitySpeed;
		}		
		
		// The fall cap applies even while boosting; with the defaults it grows from 4.5 to 9 over
		// 25 seconds.
		MaxSpeedDown = MaxSpeedDown_min + (MaxSpeedDown_time_actual / MaxSpeedDown_time * (MaxSpeedDown_max - MaxSpeedDown_min));
		if(velocity.y <= -MaxSpeedDown){
			velocity.y = -MaxSpeedDown;
		}		
		
		rigidbody.velocity = velocity;
	}
	
	public void BoostUp() {
		Vector3 velocity = rigidbody.velocity;
		BoostSpeed = BoostSpeed_min + (BoostSpeed_time_actual / BoostSpeed_time * (BoostSpeed_max - BoostSpeed_min));
		// Called from FixedUpdate, where Time.deltaTime equals the fixed step, so the push works
		// out to BoostSpeed per second of boosting.
		velocity += (Vector3.up * BoostSpeed * Time.deltaTime);
		MaxSpeedUp = MaxSpeedUp_min + (MaxSpeedUp_time_actual / MaxSpeedUp_time * (MaxSpeedUp_max - MaxSpeedUp_min));
		// Because the rise is capped, holding boost levels off at MaxSpeedUp.
		if(velocity.y >= MaxSpeedUp){
			velocity.y = MaxSpeedUp;
		}		
		rigidbody.velocity = velocity;
	}
	
	public void PlayerDeath()
	{
		hasControl = false;
		playerDead = true;
		rigidbody.velocity = Vector3.zero;
		// Making the body kinematic stops physics from moving it any further.
		rigidbody.isKinematic = true;
		distance = transform.position.x - original_x;
		// The record is truncated to whole units, so 123.9 becomes 123.
		GameManager.Instance.PegasusRecord = (int)distance;
		MissionsManager.Instance.Setter_Fly_over_X_meters_on_Pegasus(distance);
		MissionsManager.Instance.Setter_Survive_X_meters_riding_Pegasus(distance);
	}
	
	IEnumerator Die() {
		MissionsManager.Instance.Setter_Get_crashed_X_times_riding_Pegasus();

		Instantiate(MegaExplosion, transform.position, transform.rotation);
		GameManager.Instance.AudioManager.StopFX(emitter,"Boost",true);
		GameManager.Instance.AudioManager.StopFX(emitter,"Default",true);
		GameManager.Instance.AudioManager.PlayFX(emitter,"Explode");
		PlayerDeath();
		// Every child except the one named MainCamera is hidden, so the view stays active after
		// the explosion.
		foreach(Transform child in transform)
		{
			if (child.name != "MainCamera")
			{
				child.gameObject.SetActive(false);
			}
		}

		levelManager.PrepareEndLevel();

		yield return new WaitForSeconds(waitTime);
	}
	
	/// <summary>
	/// Any collision kills the mount; contacts after its death are ignored.
	/// </summary>
	void OnCollisionEnter (Collision other) {
		if(!playerDead)
			StartCoroutine(Die());
	}
	
	/// <summary>
	/// Uses the same one-time guard as collisions, so calls after death do nothing.
	/// </summary>
	public void KillPegasus() {
		Debug.Log("kill");
		if(!playerDead)
			StartCoroutine(Die());
	}

	/// <summary>
	/// Marks the mount dead, so FixedUpdate and the death guards stop acting, but it neither
	/// freezes the body nor records distance as PlayerDeath does.
	/// </summary>
	public void PrepareEndLevel() {
		hasControl = false;
		playerDead = true;
		GameManager.Instance.AudioManager.StopFX(emitter,"Boost",true);
		GameManager.Instance.AudioManager.StopFX(emitter,"Default",true);
		animator.SetBool("Boost", false);
	}

	void OnDestroy() {
		
	}

	public void GiveControl(){
		hasControl = true;
	}
	
	public void RemoveControl(){
		hasControl = false;
	}

	public bool HasControl(){
		return hasControl;
	}

	public bool IsDead() {
		return playerDead;
	}



}
