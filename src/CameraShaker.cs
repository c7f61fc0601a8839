/*
 * A one-shot trigger: when the player's non-trigger collider enters while the player is alive, it
 * shakes the camera and destroys itself, so it fires once. The controller reference is static and
 * shared.
 */
using UnityEngine;

public class CameraShaker : MonoBehaviour {
	
	private static CharController cController;
	
	void Start () 
	{
		// Get Player if exists
		if(!cController)
		{
			cController = GameObject.FindGameObjectWithTag("Player").GetComponent(typeof(CharController)) as CharController;
		}
	}
	
	void OnTriggerEnter(Collider target)
	{
		if(target.tag=="Player" && !target.isTrigger && !cController.IsDead())
		{
			ThinksquirrelSoftware.Utilities.CameraShake.Shake();
			Destroy(gameObject);
		}
	}
	
	public void OnDrawGizmos()
	{
		Vector3 offset=new Vector3(0,3,0);
		Gizmos.DrawIcon(transform.position+offset,"tembleque_icon.png");
	}
}
