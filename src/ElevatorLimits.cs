using UnityEngine;

public class ElevatorLimits : MonoBehaviour {
	public Transform Piece;
	private Elevator elevator;
	public bool is_up = true;
	
	
	// Use this for initialization
	void Start () {
		elevator = Piece.parent.GetComponent("Elevator") as Elevator;
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	/// <summary>
	/// Only the elevator's own Piece counts; the player and other colliders are ignored.
	/// </summary>
	void OnTriggerEnter(Collider target){
		if((target != null) && (target.transform == Piece)){
			if(is_up){
				elevator.Is_Up();
			}
			else{
				elevator.Is_Down();
			}
		}
	}
}
