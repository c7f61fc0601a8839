/*
 * Hurts the player on entry and on every stay frame of this trigger, while AnimationController
 * reports the player as vulnerable.
 */
using UnityEngine;

public class PlayerImpact : MonoBehaviour {

    public bool IsFire = false;
    /// <summary>
    /// Static and filled by the first instance's Start; other instances reuse them.
    /// </summary>
    static CharController controller;
    static AnimationController _animation;
    static PlatformerPhysics pController;

    void Start() {
        if (!controller) {
            controller = FindObjectOfType(typeof(CharController)) as CharController;
            _animation = controller.gameObject.GetComponent<AnimationController>();
            pController = controller.gameObject.GetComponent<PlatformerPhysics> ();
        }

        // A parent z rotation within 10 degrees of 90 or 270 forces IsFire off. For example, 95
        // degrees gives HitPlayer rather than HitPlayerForward unless the player is wall sliding.
        if ((transform.parent.localRotation.eulerAngles.z >= 80.0f && transform.parent.localRotation.eulerAngles.z <= 100.0f) || (transform.parent.localRotation.eulerAngles.z >= 260.0f && transform.parent.localRotation.eulerAngles.z <= 280.0f))
        {
            IsFire = false;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if ((other.tag == "Player") && _animation && _animation.IsVulnerable)
        {
            // HitPlayerForward is used for fire hazards or whenever the player is wall sliding.
            if (!IsFire && !pController.IsWallSliding())
                controller.HitPlayer(transform.parent.name, transform.parent.position, false);
            else
                controller.HitPlayerForward(transform.parent.name, transform.parent.position, false);
        }

    }

    void OnTriggerStay(Collider other)
    {
        if ((other.tag == "Player") && _animation && _animation.IsVulnerable)
        {
            if (!IsFire && !pController.IsWallSliding())
                controller.HitPlayer(transform.parent.name, transform.parent.position, false);
            else
                controller.HitPlayerForward(transform.parent.name, transform.parent.position, false);
        }
    }
}
