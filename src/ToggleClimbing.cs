/*
 * Toggles climbing on the scene's first PlatformerPhysics when a non-trigger collider tagged
 * Player enters or leaves, so each exit undoes its entry.
 */
using UnityEngine;

public class ToggleClimbing : MonoBehaviour {

	private PlatformerPhysics pController;

	// Use this for initialization
	void Start () {
		if (!pController) {
			pController = FindObjectOfType(typeof(PlatformerPhysics)) as PlatformerPhysics;
		}
	}

	void OnTriggerEnter (Collider other) {
		if (other.tag == "Player" && !other.isTrigger) {
			pController.ToggleClimb();
		}
	}

	void OnTriggerExit (Collider other) {
		if (other.tag == "Player" && !other.isTrigger) {
			pController.ToggleClimb();
		}
	}
}
