/*
 * Ends the level when a Player-tagged collider enters this trigger: it marks the score completed,
 * lets the level manager prepare the end, stops the camera controller, reports missions, and
 * starts the fireworks and animation.
 */
using UnityEngine;

public class EndLevel : MonoBehaviour {
	private CameraController camController;
	private LevelManager lvl;

	public Animation anim;
	public GameObject fuegos;

	void Start() {
		lvl = FindObjectOfType(typeof(LevelManager)) as LevelManager;
		camController = FindObjectOfType(typeof(CameraController)) as CameraController;

		if( lvl.CurrentLevelType == GameManager.LevelType.Pegasus )
		{
			// On Pegasus levels the animation's parent object is hidden from the start.
			anim.gameObject.transform.parent.gameObject.SetActive( false );
		}


	}
	
	void OnTriggerEnter(Collider other){
		if(other.tag == "Player") {
			lvl.Score.Completed = true;
			lvl.PrepareEndLevel();
			camController.enabled = false;
			
			MissionsManager.Instance.Setter_Complete_a_level_with_the_Y_helmet( GameManager.Instance.CurrentHelmet );

			if( GameManager.Instance.Armored ) MissionsManager.Instance.Setter_Finish_X_levels_armored();
			else MissionsManager.Instance.Setter_Finish_X_levels_naked();
			
			fuegos.SetActive(true);
			anim.Play();
		}
	}
}
