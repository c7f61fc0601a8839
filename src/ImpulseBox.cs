/*
 * Gives the player an Impulse when a Player-tagged collider with PlatformerPhysics enters.
 */
using UnityEngine;

public class ImpulseBox : MonoBehaviour {

	void OnTriggerEnter(Collider other) {
	
		PlatformerPhysics player = other.gameObject.GetComponent<PlatformerPhysics>();
		if (other.tag == "Player" && player) {
			player.Impulse();
		}

	}
}
