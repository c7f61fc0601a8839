/*
 * Keeps a particle emitter pinned to a target transform on the player character, and changes its
 * simulation space and facing to match the character's state. Awake finds the character and its
 * physics component, detaches this object from its parent and copies the target's rotation. Update
 * then copies the target's position every frame and chooses a rotation from the walk direction and
 * whether the character is sliding.
 */
using UnityEngine;

public class AttachAndFollow : MonoBehaviour
{
	public Transform AttachTo;

    private CharController cController;
    private PlatformerPhysics pController;
    public Vector3 forwardTarget;
    private ParticleSystem pSystem;
    
	private void Awake()
    {
        cController = FindObjectOfType(typeof(CharController)) as CharController;

        if (cController == null)
        {
            Destroy(this);
        }
        else
        {
            transform.parent = null;
            pController = cController.GetComponent<PlatformerPhysics>();
        }

        pSystem = GetComponent<ParticleSystem>();
        transform.rotation = AttachTo.rotation;
	}

	private void Update()
    {
        if (cController.IsDead())
        {
            Destroy(gameObject);
        }

        if (AttachTo == null)
        {
            return;
        }

        transform.position = AttachTo.position;
        // While hanging, particles simulate in local space and move with the emitter; otherwise
        // they stay behind in world space.
        if (pController.IsHanging())
        {
            pSystem.simulationSpace = ParticleSystemSimulationSpace.Local;
        }
        else
        {
            pSystem.simulationSpace = ParticleSystemSimulationSpace.World;
        }

        if (cController.GetWalkDirection() < 1)
        {
            if (!pController.IsSliding())
            {
                transform.forward = new Vector3(AttachTo.forward.x, (AttachTo.forward.y * -1), (AttachTo.forward.z * -1));
            }
            else
            {
                transform.forward = new Vector3(AttachTo.forward.x, 0, 0);
            }
        }
        else
        {
            transform.rotation = AttachTo.rotation;
        }
	}
}
