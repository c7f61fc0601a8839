/*
 * Launches the player when a live, non-climbing player touches this pad. It calls the player
 * physics' Jumper with either its own rotation or that of a child named "Direccion", plus its
 * force, direction and the "Spawn" child position, then plays sound, animation and effects. The
 * jumping flag blocks relaunch for 0.5 s, and StopEffect resets the model and culling once the
 * clip ends.
 */
using UnityEngine;
using System.Collections;

public class Jumper : MonoBehaviour {

	private Transform special_angle;
	

	

	
	public Direction_ dir = Direction_.Right;
	public float force = 30.0f;
	public bool use_extra_jump_direction = false;
	
	public bool UseTimerUnlock = false;
	public float UnlockTimer = 0.25f;

	public Transform Model;
	public Transform vFX;

	private FxEmitter emitter;
	private Transform spawn;

	private static PlatformerPhysics physics;
	private static CharController cController;
	private static AnimationController aController;

	private bool jumping;
	private LogicCulling culling;
	private float currentJumpTime;
	private float jumpingTime = 0.5f;
	
	void Start(){
		if (!physics) {
			physics = GameObject.FindGameObjectWithTag("Player").GetComponent<PlatformerPhysics>();
			cController = physics.GetComponent(typeof(CharController)) as CharController;
			aController = physics.GetComponent<AnimationController>();
		}
		culling = transform.parent.GetComponentInChildren(typeof(LogicCulling)) as LogicCulling;
		emitter = this.GetComponent("FxEmitter") as FxEmitter;
		
		// If a needed child is missing, its field stays null and StartJump throws a
		// NullReferenceException.
		foreach(Transform child in transform) {
			if( child.name == "Direccion" ) {
				special_angle = child;
			}
			else if( child.name == "Spawn" ) {
				spawn = child;
			}
		}
	}
	
	private void StartJump(){
								// The culling component is told to ignore until StopEffect clears
								// it after the clip.
								culling.ignore = true;
								jumping = true;
								aController.CancelAttack();
								Quaternion angle;
								if (use_extra_jump_direction){
									angle = special_angle.rotation;
								}
								else{
									angle = this.gameObject.transform.rotation;
								}

								physics.Jumper( angle, force, dir, spawn.position );
								GameManager.Instance.AudioManager.PlayFX(emitter, "Boing");
								Model.animation.Play("Jumper-ANIMATION");
								vFX.gameObject.SetActive(true);
								StartCoroutine("StopEffect");
		if (UseTimerUnlock) {
			// With UseTimerUnlock, cController.capado is cleared after UnlockTimer seconds.
			StartCoroutine("TimedUnlock");
		}
	}

	private void Update(){

		if (jumping) {
			currentJumpTime += Time.deltaTime;
			// OnTriggerStay can relaunch a player still standing on the pad once this half-second
			// window ends.
			if(currentJumpTime >= jumpingTime) {
				jumping = false;
				currentJumpTime = 0;
			}

		}
	} 

	void OnTriggerStay(Collider other){
		if(other.tag == "Player" && !cController.IsDead() && !cController.OnDeadAnimation() && !physics.IsClimbing() && !jumping) {
				StartJump();
		}
	}

	void OnTriggerEnter(Collider other){
		if(other.tag == "Player" && !cController.IsDead() && !cController.OnDeadAnimation() && !physics.IsClimbing() && !jumping) {
			StartJump();
		}
	}

	IEnumerator StopEffect()
	{
		yield return new WaitForSeconds(Model.animation.clip.length);
		vFX.gameObject.SetActive(false);
		/*Vuelvo a la posicion inicial */		
		Model.gameObject.SampleAnimation(Model.animation.clip, 0);
		culling.ignore = false;
		
	}

	IEnumerator TimedUnlock()
	{
		yield return new WaitForSeconds(UnlockTimer);
		cController.capado = false;
	}


	public void OnDrawGizmos()
	{

	}
}
