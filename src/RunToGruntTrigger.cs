/*
 * Calls RunToGrunt on the player's AnimationController each time an object tagged Player enters
 * this trigger.
 */
using UnityEngine;

public class RunToGruntTrigger : MonoBehaviour 
{
	private AnimationController _animation;

	void OnTriggerEnter(Collider other)
	{
		if(other.tag == "Player")
		{
			_animation = other.gameObject.GetComponent<AnimationController>();
			_animation.RunToGrunt();
		}
	}
}
