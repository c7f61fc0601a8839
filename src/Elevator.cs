/*
 * Moves Piece back and forth each physics step, along y or, when horizontal is set, along x; the
 * limit triggers in ElevatorLimits call Is_Up and Is_Down to reverse it and spend a bounce budget.
 * Start snapshots position, direction, stop flag and bounce count, and ResetState and HasReturned
 * restore that snapshot. DoReturn steers the piece back toward its start, and FixedUpdate calls
 * HasReturned once that point is crossed.
 */
using UnityEngine;

public class Elevator : MonoBehaviour {
	public Transform Piece;
	public bool is_stooped;
	public bool horizontal;
	public Transform lever;
	[HideInInspector]
	public bool propagate = false;
	
	public float speed = 1;
	/// <summary>
	/// -1 means unlimited; a positive count is spent one per limit hit, and -2 marks it used up,
	/// which halts movement in FixedUpdate.
	/// </summary>
	public int numBounces = -1; 
	public bool is_going_up = true;
	public bool autostop = true;
	
	private Vector3 initial_position;
	private int initial_num_Bounces;
	private bool initial_is_going_up;
	private bool initial_is_stooped;
	private bool returning = false;
	/// <summary>
	/// Holds 0 or 1 and acts as a multiplier, so one formula moves x when it is 1 and y when it is
	/// 0.
	/// </summary>
	private int is_horizontal;

	private FxEmitter emitter;
	private LevelManager levelManager;
	 
	/// <summary>
	/// Must run before ResetState or HasReturned, because both restore the values captured here.
	/// </summary>
	private void Start(){
		levelManager = GameManager.Instance.LevelManager;
		emitter = Piece.GetComponent(typeof(FxEmitter)) as FxEmitter;

		levelManager.RegisterGameObject(this.gameObject);

		initial_position = Piece.transform.position;
		initial_num_Bounces = numBounces;
		initial_is_going_up = is_going_up;
		initial_is_stooped = is_stooped;
		
		if (horizontal)
		{
			is_horizontal = 1;
		}

		if (lever != null){
			propagate = true;
		}
	}
	
	public void ResetState() {
		
		Piece.transform.position = initial_position;
		is_going_up = initial_is_going_up;
		is_stooped = initial_is_stooped;
		numBounces = initial_num_Bounces;
		returning = false;
		
		levelManager.RegisterGameObject(this.gameObject);
	}
	
	private void FixedUpdate(){
		if(numBounces >= -1 && !is_stooped){
			if(is_going_up){
					// Example: speed 1 with a 0.02 s fixed step moves the piece 0.02 units along
					// the active axis per step.
					Piece.transform.position= new Vector3(Piece.transform.position.x + Time.fixedDeltaTime*speed*is_horizontal, Piece.transform.position.y + Time.fixedDeltaTime*speed*(1-is_horizontal), Piece.transform.position.z);
			}
			
			else{
					Piece.transform.position= new Vector3(Piece.transform.position.x - Time.fixedDeltaTime*speed*is_horizontal, Piece.transform.position.y - Time.fixedDeltaTime*speed*(1-is_horizontal), Piece.transform.position.z);
			}
			
			if ( returning ){
				if(!horizontal){
					// The return ends on crossing the start point in the current direction rather
					// than on an exact match, and HasReturned snaps away the overshoot of up to
					// one step.
					if((is_going_up && Piece.transform.position.y >= initial_position.y)||(!is_going_up && Piece.transform.position.y < initial_position.y))
						HasReturned();
				}
				else{
					if((is_going_up && Piece.transform.position.x >= initial_position.x)||(!is_going_up && Piece.transform.position.x < initial_position.x))
						HasReturned();
				}
			}
		}
	}

	public void Is_Up(){
		is_going_up = false;
		// Example: numBounces 2 becomes 1 at one limit and 0 at the next; the limit after that
		// sets -2 and movement stops. A value of -1 is never changed.
		if(numBounces == 0){
			numBounces = -2;
			GameManager.Instance.AudioManager.StopFX(emitter,"ChainLoop",true);
		}
		else if(numBounces > -1){
			numBounces--;
			GameManager.Instance.AudioManager.PlayFX(emitter, "ChainLoop");
		}
		else{
			GameManager.Instance.AudioManager.PlayFX(emitter, "ChainLoop");
		}
	}
	
	public void DoReturn(){

		if (lever != null && propagate){
			Lever l =  lever.GetComponentInChildren<Lever>();

			// Each target's flag is cleared before its DoReturn, so the nested call skips this
			// block instead of walking its own lever's targets.
			foreach(var trget in l.Target){
				if( trget.tag == "Elevator" ){
					LogicCulling culling =  trget.FindChild("Culling").GetComponent("LogicCulling") as LogicCulling;
					culling.reActivate();

					Elevator elev = trget.FindChild("Logic").GetComponent("Elevator") as Elevator;
					elev.propagate = false;
					elev.DoReturn();

				}
			}

			propagate = true;
		}

		if (autostop==true){
			returning = true;
			
			// Aims the piece at its start: above (or right of) it goes down, below (or left) goes
			// up, and exactly at the start the direction is kept.
			if(!horizontal){
				if(is_going_up){
					if(Piece.transform.position.y > initial_position.y){
						is_going_up = false;
					}
				}
				if(Piece.transform.position.y < initial_position.y){
					is_going_up = true;
				}
			}
			else{
				if(is_going_up){
					if(Piece.transform.position.x > initial_position.x){
						is_going_up = false;
					}
				}
				if(Piece.transform.position.x < initial_position.x){
					is_going_up = true;
				}
			}
		}
	}
	
	public void HasReturned(){
		if (autostop==true){
			
			GameManager.Instance.AudioManager.StopFX(emitter, "ChainLoop", true);
			
			Piece.transform.position= initial_position;
			returning = false;
			is_stooped = initial_is_stooped;
			numBounces = initial_num_Bounces;
			is_going_up = initial_is_going_up;
		}
	}
	
	public void Is_Down(){
		Debug.Log("down");
		is_going_up = true;
		if(numBounces == 0){
			numBounces = -2;
			GameManager.Instance.AudioManager.StopFX(emitter, "ChainLoop", true);
			
		}
		else if(numBounces > -1){
			numBounces--;
			GameManager.Instance.AudioManager.PlayFX(emitter, "ChainLoop");
		}
		else{
			GameManager.Instance.AudioManager.PlayFX(emitter, "ChainLoop");
		}
	}
	public void Enable_(){
		is_stooped = false;
		returning=false;
		GameManager.Instance.AudioManager.PlayFX(emitter, "ChainLoop");
	}
	
	public void Disable_(){
		// Toggles instead of only stopping, so a second call resumes movement, while the sound is
		// stopped either way.
		if (is_stooped == false){
			is_stooped = true;
		}else{
			is_stooped = false;
		}
		GameManager.Instance.AudioManager.StopFX(emitter, "ChainLoop", true);
	}
}
