/*
 * Keeps the player's wall-jump flag on while the player stays in this trigger and clears it when
 * any collider leaves.
 */
using UnityEngine;

public class WallJumpingTrigger : MonoBehaviour
{

    PlatformerPhysics controller;

    void Start()
    {
        controller = GameObject.FindGameObjectWithTag("Player").GetComponent<PlatformerPhysics>();
    }

    void OnTriggerStay(Collider other)
    {
        if (other.tag == "Player" && controller)
        {
            controller.isInWallJumping = true;
        }
    }

    void OnTriggerExit(Collider other)
    {
        controller.isInWallJumping = false;
    }

}
