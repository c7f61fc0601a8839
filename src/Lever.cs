/*
 * A lever that reacts when the player is inside its trigger while the AnimationController reports
 * IsHurting. It then plays its forward animation, particles and sound, and switches each linked
 * target. Each target's LogicCulling is reactivated; a MechanicDoor then plays an animation on its
 * Logic child, and an Elevator or Bridge is enabled through its component. The activated flag
 * latches after the first hit, so staying in the trigger does not fire again. ResetState clears
 * that latch, restores the pivot rotation recorded in Start and re-registers the lever with the
 * LevelManager.
 */
using UnityEngine;

public class Lever : MonoBehaviour
{
	public Transform Pivot;
	public Transform[] Target;
	public bool LookAtTarget = true;
	public  GameObject particles;
    public GameObject HitteableParticles;
	private Transform hitVFX;
	private FxEmitter emitter;
	private FxEmitter targetEmitter;
	private Transform activateVFX;
	private Transform deActivateVFX;
	/// <summary>
	/// Static, so one AnimationController lookup is shared by every lever in the scene; the first
	/// Start that finds it unset fills it.
	/// </summary>
	private static AnimationController aController;
	private bool activated = false;
	private AudioSource targetActivateFx;
	private AudioSource targetDeactivateFX;
	private LogicCulling culling;
    private bool perseo_in = false;
    private LevelManager levelManager;
    private Quaternion initial_Pivot;
	
	private bool back = true;
	
	public bool Target3Dsound;
	
	void Start()
	{
		if(!aController)
		{
			aController = FindObjectOfType(typeof(AnimationController)) as AnimationController;
		}
		emitter = GetComponent(typeof(FxEmitter)) as FxEmitter;
		culling = transform.parent.GetComponentInChildren(typeof(LogicCulling)) as LogicCulling;
        particles.SetActive(false);
		hitVFX = transform.parent.FindChild("HitVFX");
        // The pivot's starting rotation is kept so ResetState can undo what the lever animations
        // did to it.
        initial_Pivot = Pivot.rotation;
        levelManager = FindObjectOfType(typeof(LevelManager)) as LevelManager;
        levelManager.RegisterGameObject(gameObject);
	}

    public void ResetState()
    {
        perseo_in = false;
        back = true;
        activated = false;
        HitteableParticles.SetActive(true);
        particles.SetActive(false);
        // The animation is stopped before the rotation is restored, so a running LeverForw or
        // LeverBack clip cannot keep overriding the reset pose.
        Pivot.animation.Stop();
        Pivot.rotation = initial_Pivot;
        levelManager.RegisterGameObject(gameObject);
    }
	
	void Update()
	{
	}
	
	void reverse()
	{
		// Plays the return animation and clears activated, so the next hit can switch the targets
		// again. The Activate sound is stopped before Deactivate plays.
		Debug.Log("reverse");
		Pivot.animation.Play("LeverBack");
		aController.StopLooking();
		activated = false;
        GameManager.Instance.AudioManager.StopFX(emitter, "Activate", true);
        GameManager.Instance.AudioManager.PlayFX(emitter, "Deactivate");
	}
	
	void playVFX(Transform vfx)
	{
		if(vfx != null)
		{
			vfx.gameObject.SetActive(true);
		}
	}
	
	void stopVFX(Transform vfx)
	{
		if(vfx != null)
		{
			vfx.gameObject.SetActive(false);
		}
	}

    void OnTriggerExit(Collider other)
    {
        perseo_in = false;
    }

	void OnTriggerStay(Collider other)
	{
        // Set for any collider, before the Player tag check. OnTriggerExit clears it for any
        // collider that leaves.
        perseo_in = true;
		if(other.tag == "Player")
		{
			// This runs on every physics step while the player overlaps. The switch happens on the
			// first step where IsHurting is true, and activated blocks the later steps.
			if(aController.IsHurting ()) 
            {
                if (!activated)
                {
                    activated = true;
                    if (back)
                    {
                        HitteableParticles.SetActive(false);
                        particles.SetActive(true);
                        GameManager.Instance.AudioManager.PlayFX(emitter, "Activate");
                        Pivot.animation.Play("LeverForw");

                        // Each target needs children named Culling (with a LogicCulling) and
                        // Logic. The tag picks the action, and a target with any other tag only
                        // has its culling reactivated.
                        foreach (Transform target in Target)
                        {
                            LogicCulling culling = target.FindChild("Culling").GetComponent("LogicCulling") as LogicCulling;
                            culling.reActivate();
                            if (target.tag == "MechanicDoor")
                            {
                                target.FindChild("Logic").animation.Play("TargetActivate");
                            }
                            else if (target.tag == "Elevator")
                            {
                                Elevator elev = (target.FindChild("Logic").GetComponent("Elevator")) as Elevator;
                                elev.Enable_();
                            }
                            else if (target.tag == "Bridge")
                            {
                                Bridge bridge = (target.FindChild("Logic").GetComponent("Bridge")) as Bridge;
                                bridge.Enable_();

                            }
                        }
                    }
                    else
                    {
                        // Mirrors the branch above: targets get the TargetDeactivate animation or
                        // Disable_ calls instead.
                        HitteableParticles.SetActive(false);
                        particles.SetActive(true);
                        GameManager.Instance.AudioManager.PlayFX(emitter, "Dectivate");
                        Pivot.animation.Play("LeverBack");

                        foreach (Transform target in Target)
                        {
                            LogicCulling culling = target.FindChild("Culling").GetComponent("LogicCulling") as LogicCulling;
                            culling.reActivate();
                            if (target.tag == "MechanicDoor")
                            {
                                target.FindChild("Logic").animation.Play("TargetDeactivate");
                            }
                            else if (target.tag == "Elevator")
                            {
                                Elevator elev = (target.FindChild("Logic").GetComponent("Elevator")) as Elevator;
                                elev.Disable_();
                            }
                            else if (target.tag == "Bridge")
                            {
                                Bridge bridge = (target.FindChild("Logic").GetComponent("Bridge")) as Bridge;
                                bridge.Disable_();
                            }
                        }
                    }
                }
            }
		}
	}
}
