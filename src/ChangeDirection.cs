/*
 * Turns the player to face a set direction when it enters this trigger, with a variant that also
 * handles airborne and wall-sliding players. The first instance to run Start finds the player's
 * CharController, PlatformerPhysics and AnimationController and keeps them in static fields shared
 * by every instance. OnTriggerEnter sets the controller's IsInChangeDirection flag and
 * OnTriggerExit clears it.
 */
using UnityEngine;



public class ChangeDirection : MonoBehaviour
{
    /// <summary>
    /// Values are compared directly with CharController.GetWalkDirection as -1, 0 and 1.
    /// </summary>
    public enum _direction
    {
        left = -1,
        always = 0,
        right = 1,
    }

    public bool affectswallSlide = false;

    public _direction direction;

    /// <summary>
    /// Static, so one lookup serves all instances; Unity's null check in Start repeats the lookup
    /// if the cached component has been destroyed.
    /// </summary>
    private static CharController charController;

    private static PlatformerPhysics phys;

    private static AnimationController aController;

    private void Start()
    {
        if (!charController)
        {
            GameObject player = GameObject.FindGameObjectWithTag("Player");
            charController = (CharController)player.GetComponent("CharController");
            phys = (PlatformerPhysics)player.GetComponent("PlatformerPhysics");
            aController = (AnimationController)player.GetComponent("AnimationController");
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // Ignored while the player is dead or hanging; the inner checks also skip players already
        // walking in the requested direction.
        if (other.tag == "Player" && !charController.IsDead() && !phys.IsHanging())
        {
            if (affectswallSlide)
            {
                if (charController.GetWalkDirection() != (int)direction)
                {
                    aController.CancelAttack();
                    charController.IsInChangeDirection = true;
                    // In the air, horizontal speed is zeroed and the facing forced; while wall
                    // sliding, X velocity becomes SpeedSliding times the direction sign, so -1
                    // pushes toward negative X.
                    if (phys.IsOnAir())
                    {
                        phys.rigidbody.velocity = new Vector3(0f, phys.rigidbody.velocity.y, phys.rigidbody.velocity.z);
                        charController.ForceDirection((int)direction);
                    }
                    else if (phys.IsWallSliding())
                    {
                        phys.rigidbody.velocity = new Vector3(phys.SpeedSliding * (int)direction, phys.rigidbody.velocity.y, phys.rigidbody.velocity.z);
                        charController.ForceDirection((int)direction);
                    }
                    else
                    {
                        aController.ClearAttackAnimations();
                        charController.ChangeDirection();
                    }
                }
            }
            else if (!phys.IsWallSliding() && charController.GetWalkDirection() != (int)direction)
            {
                aController.ClearAttackAnimations();
                charController.IsInChangeDirection = true;
                charController.ChangeDirection();
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            charController.IsInChangeDirection = false;
        }
    }

    /// <summary>
    /// Draws one of three editor icons 3 units above the trigger to show the chosen direction.
    /// </summary>
    public void OnDrawGizmos()
    {
        Vector3 iconOffset = new Vector3(0f, 3f, 0f);
        switch (direction)
        {
            case _direction.left:
                Gizmos.DrawIcon(base.transform.position + iconOffset, "flecha_izq.png");
                break;
            case _direction.always:
                Gizmos.DrawIcon(base.transform.position + iconOffset, "flecha_doble.png");
                break;
            case _direction.right:
                Gizmos.DrawIcon(base.transform.position + iconOffset, "flecha_der.png");
                break;
        }
    }
}
