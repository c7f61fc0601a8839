/*
 * Lets an airborne player grab and swing from a pivot. Entering or staying in the trigger calls
 * InitializeSwing, which hands the player's physics this hanger. FixedUpdate then eases the model
 * so its left hand meets GrabPoint and starts the pivot's swing clip. Update counts a swing each
 * time that clip ends and plays the opposite one, and breaks the hanger after MaxSwings.
 * StopSwinging releases the player and briefly disables the collider. The player references are
 * static, so the first hanger's Start finds them and every hanger shares them.
 */
using UnityEngine;
using System.Collections;

public class Hanger : MonoBehaviour {
	public enum initState {Left, Right};

	/// <summary>
	/// -1 means it never breaks; example: 3 breaks it once the third swing is counted.
	/// </summary>
	public int MaxSwings = -1;
	public float SmoothRot = 0.8f;
	public Transform GrabPoint;
	public Transform MaxLeft;
	public Transform MaxRight;

	public Transform Cartelito;
	public initState StartPosition = initState.Left;

	public Transform BreakVFX;
	public Transform TakeVFX;

	private Transform pivot;
	private bool hanging = false;
	private bool broken = false;
	private bool mustMove = false;
	private bool Active = true;

	[HideInInspector]
	public bool HangRight = false;
	private static AnimationController playerModel;
	private Transform modelPivot;

	private int currentSwings = 0;
	private Vector3 initPivotPosition;
	private Quaternion initPivotRotation;

	private static PlatformerPhysics platController;
	private static CharController cController;
	private static LevelManager levelManager;
	private FxEmitter emitter;

	private float currentJumpVelocity = 0;

	/// <summary>
	/// Counts down while hanging; a release before it reaches zero counts one extra swing in
	/// StopSwinging.
	/// </summary>
	private float hangtime = 1.3f;
	/// <summary>
	/// Seconds after hooking before cController.capado is cleared again.
	/// </summary>
	private float lockTime = 0.7f;

	private float currentHangTime = 0;

	private Vector3 grabStartPos;
	private Vector3 grabStartForw;
	private float grabLength;
	private float grabStartTime;
	private bool playerHoocked;
	private bool rotatePlayer;
	private float currentLockTime;

	void Start()
	{
		currentHangTime = hangtime;
		if (!platController) {
			platController = GameObject.FindObjectOfType(typeof(PlatformerPhysics))as PlatformerPhysics;
			cController = platController.GetComponent(typeof(CharController)) as CharController;
			playerModel = platController.GetComponent("AnimationController") as AnimationController;
		}

		emitter = GetComponent (typeof(FxEmitter)) as FxEmitter;

		//I can get it like this because i know my hierarchy will not change.
		pivot = this.transform.parent.parent;
		// Kept so initialize can put the pivot back after it has fallen when broken.
		initPivotPosition = pivot.transform.position;
		initPivotRotation = pivot.rotation;

		if (!levelManager) {
			levelManager = GameManager.Instance.LevelManager;
		}
		levelManager.RegisterGameObject(this.gameObject);

		initialize();
	}

	void FixedUpdate()
	{

		if (hanging) {

			if(!playerHoocked)
			{
				//Calcls the new hand position og the playermodel
				Vector3 newPos = GrabPoint.position + playerModel.animatedPlayerModel.transform.position - playerModel.lHand.position;
				
				//Computes the lenght of the grab anim
				grabLength = Vector3.Distance(playerModel.animatedPlayerModel.transform.position, newPos);
				
				//Comute the movement in cm using grabLength, and stablishes the deltalenght
				float deltaLength = (Time.time - grabStartTime) * 3;
				
				//Calcs the time ratio
				float deltaTime = deltaLength / grabLength;
				
				//Interpolation between the actual position and the new one.
				playerModel.animatedPlayerModel.transform.position = Vector3.Lerp(playerModel.animatedPlayerModel.transform.position, newPos, deltaTime);
				
				//Once the grab movement is complete we stablish the hanging velocity to the desired
				//we enable the onHoocked, and play the swingin anim.
				if(deltaTime >= 1f) 
				{
					platController.CurrentHangSpeed = 16;
					playerHoocked = true;
					currentLockTime = lockTime;
					// The first clip follows HangRight, and Update alternates from there.
					if(HangRight)
					{
						pivot.animation.Play("PlayForw");
					}
					else
					{
						pivot.animation.Play("PlayBack");

					}
				}
			}
			else
			{
				//update the lock time
				if(cController.capado)
				{
					currentLockTime -= Time.deltaTime;
					if(currentLockTime <= 0)
					{
						cController.capado = false;
					}}
				
				if (rotatePlayer)
				{
					Vector3 newForw = new Vector3(Mathf.Abs(pivot.forward.x)+90, pivot.forward.x*-90, playerModel.animatedPlayerModel.forward.z);

					playerModel.animatedPlayerModel.transform.forward = Vector3.Lerp(playerModel.animatedPlayerModel.transform.forward, newForw, Time.deltaTime * SmoothRot);
										
				}
				else if (pivot.forward.y > 0.9f && pivot.forward.y < 1.1f)
				{
					rotatePlayer = true;
				}
				
				
				// Once hooked, the hand is snapped to GrabPoint every physics step so the model
				// follows the swing.
				playerModel.animatedPlayerModel.transform.position = GrabPoint.position + playerModel.animatedPlayerModel.transform.position - playerModel.lHand.position;
			}
			
		}

	}

	void Update()
	{
		// After a release, mustMove lets the clip in progress finish and be counted, but no new
		// clip is played because hanging is false.
		if ((!broken && hanging && playerHoocked) || (mustMove && !broken)) {

			if (hanging) {
				currentHangTime -= Time.deltaTime;
			}
			
			if(HangRight)
			{
				if(!pivot.animation.isPlaying)
				{
					currentSwings++;
					pivot.animation["PlayBack"].speed = 1;
					pivot.animation["PlayForw"].speed = 1;
					if(hanging)
					{
						pivot.animation.Play("PlayBack");
					}
					HangRight = false;
					mustMove = false;

					CheckStatus();
				}
			}
			else 
			{
				if(!pivot.animation.isPlaying)
				{
					currentSwings ++;
					pivot.animation["PlayBack"].speed = 1;
					pivot.animation["PlayForw"].speed = 1;
					if(hanging)
					{
						pivot.animation.Play("PlayForw");
					}
					HangRight = true;
					mustMove = false;

					CheckStatus();
				}
			}

		}

		// Grabbing is allowed again only after the player has let go and the swing clip has
		// stopped.
		if ( !hanging && !Active && !pivot.animation.isPlaying) {
			Active = true;
		}

	}

	void CheckStatus ()
	{
		if (MaxSwings >= 0 && currentSwings >= MaxSwings) {
			breakSwinger ();
		}
	}
	
	public void breakSwinger (){
		GameManager.Instance.AudioManager.PlayFX(emitter, "Break");
		BreakVFX.gameObject.SetActive(true);
		if (hanging) {
			platController.StopHanging();
		}
		rotatePlayer = false;
		playerHoocked = false;
		broken = true;
		// With a non-kinematic rigidbody the pivot falls under physics; initialize makes it
		// kinematic again.
		pivot.rigidbody.isKinematic = false;
		StopSwinging ();
		Active = false;

	}

	public bool isHangingRight(){

		return HangRight;

	}

	public void StopSwinging (){
		hanging = false;
		mustMove = true;
		playerHoocked = false;
		rotatePlayer = false;
		// Disabling the collider for a second keeps OnTriggerStay from grabbing the player again
		// right after release.
		StartCoroutine(DelayedDisable());

		if(currentHangTime > 0)
			currentSwings++;
	}

	IEnumerator DelayedDisable()
	{

		collider.enabled = false;
		yield return new WaitForSeconds(1);
		collider.enabled = true;
	}

	void OnTriggerStay(Collider other){

		if (platController.IsOnAir() && other.tag == "Player" && Active && !cController.IsDead() && !cController.OnDeadAnimation()) {
			InitializeSwing();
		}
	}

	void InitializeSwing()
	{
		// Reset even when the grab is refused below.
		currentHangTime = hangtime;

		if (!platController.IsHanging() && !cController.IsDead() && !broken) {
			cController.capado = true;
			MissionsManager.Instance.Setter_Swing_over_X_hangers();
			platController.Hang (this);
			hanging = true;
			// Cleared so trigger callbacks stop calling here while this swing lasts.
			Active = false;

			grabStartTime = Time.time;

			if(Cartelito)
			{
				Cartelito.animation.Play();
				TakeVFX.gameObject.SetActive(true);
			}
		}
	}

	void OnTriggerEnter(Collider other){
		if (platController.IsOnAir() && other.tag == "Player" && Active && !cController.IsDead() && !cController.OnDeadAnimation()) {
			InitializeSwing();
		}
	}

	public void SetJumpVelocity(float vel){

		currentJumpVelocity = vel;
	}

	public float GetJumpVelocity(){

		return Mathf.Abs(currentJumpVelocity);
	}

	public float GetJumpDirection() {
		// Example: -5 gives velocity 5 and direction 0; zero also gives direction 0.
		return currentJumpVelocity > 0 ? 1f : 0f;
	}

	private void initialize(){
		pivot.rigidbody.isKinematic = true;
		currentSwings = 0;
		broken = false;
		BreakVFX.gameObject.SetActive(false);
		Active = true;
		pivot.position = initPivotPosition;
		pivot.rotation = initPivotRotation;
		switch (StartPosition) {
			case initState.Left:
				// A hanger starting on the left swings toward the right first, so HangRight is set
				// to play PlayForw.
				HangRight = true;
				pivot.transform.forward = MaxLeft.forward;
				break;
			case initState.Right:
				pivot.transform.forward = MaxRight.forward;
				HangRight = false;
				break;
		}
	}

	public void ResetState() {
		levelManager.RegisterGameObject(this.gameObject);
		mustMove = false;
		initialize();
	}
}
