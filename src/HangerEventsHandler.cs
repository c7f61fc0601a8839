/*
 * Passes a velocity value on to the assigned Hanger.
 */
using UnityEngine;

public class HangerEventsHandler : MonoBehaviour {

	public Hanger HangerController;
	// Use this for initialization
	void Start () {
	
	}
	
	public void UpdateJumpInfo (float velocity) {

		HangerController.SetJumpVelocity (velocity);
	
	}
}
