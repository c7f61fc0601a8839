/*
 * Kill zone: the first time the player's solid collider is inside while not climbing and not dead,
 * it marks the player as in the void, removes armor, tells the camera the player is dead and kills
 * the player after a short delay. The controller, physics and camera references are static and
 * found once for all instances.
 */
using UnityEngine;
using System.Collections;

public class Void : MonoBehaviour
{
	public bool isWater;
	public Transform waterParticles;
	
	private bool activated;
	
	static  CameraController mainCamera;
    static  CharController controller;
    static  PlatformerPhysics pController;

	void Start()
	{
        if (!controller)
        {
            controller = GameObject.FindGameObjectWithTag("Player").GetComponent<CharController>();
            pController = controller.GetComponent<PlatformerPhysics>();
        }
		
		if(!mainCamera)
		{
            mainCamera = (CameraController) FindObjectOfType(typeof(CameraController));
		}
	}
		
	void OnTriggerStay(Collider other)
	{
        // Stay repeats the entry check, so a player who entered while climbing is still caught
        // once climbing ends; activated limits this to one kill.
        if (other.tag == "Player" && !other.isTrigger && !pController.IsClimbing() && !controller.IsDead() && !activated && controller)
		{
			activated=true; 
            mainCamera.SetPerseus_is_dead(true);

			GameManager.Instance.Armored = false;
            
            controller.inVoid = true;
            controller.capado = true;

            StartCoroutine(DelayedKill());
		}
	}
	
	void OnTriggerEnter(Collider other)
	{
        if (other.tag == "Player" && !other.isTrigger && !pController.IsClimbing() && !controller.IsDead() && !activated && controller)
		{
			activated=true; 
            mainCamera.SetPerseus_is_dead(true);

			GameManager.Instance.Armored = false;
            
            controller.inVoid = true;
            controller.capado = true;

            StartCoroutine(DelayedKill());
			// The water splash happens only on entry; it is detached and placed at the player.
			if(isWater) 
			{
				waterParticles.parent= null;
				waterParticles.rotation= Quaternion.identity;
				waterParticles.localScale= Vector3.one;
				waterParticles.position= other.transform.position;
				waterParticles.gameObject.SetActive(true);
			}
		}
	}

    IEnumerator DelayedKill()
    {
        // Wall sliding gets a 1 second delay, otherwise 0.5 seconds.
        if (pController.IsWallSliding())
        {
            yield return new WaitForSeconds(1);
        }else
        {
            yield return new WaitForSeconds(0.5f);
        }
        controller.KillPlayer(transform.name, transform.position, true);

    }
}
