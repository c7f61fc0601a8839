/*
 * Trigger volume that, when the player enters, acts on each Transform in Target according to its
 * tag: mechanic doors play an animation, bridges are enabled or disabled, and elevators depend on
 * walk direction. disable_targets picks the turn-off set of actions instead of the turn-on set.
 * OnTriggerEnter uses the walk direction and EnterFrom to decide active and the platform collider.
 * OnTriggerStay then runs its actions only while active is true and clears it. Each target's
 * LogicCulling is re-activated on every pass.
 */
using System;
using UnityEngine;
/// <summary>
/// Compared with the sign of the player's walk direction: Left pairs with a positive direction,
/// Right with a negative one.
/// </summary>
public enum Direction_{
	Left,
	Right
};
public class Activador : MonoBehaviour {

    /// <summary>
    /// Each target needs a child named Culling with a LogicCulling component, and door, elevator
    /// and bridge targets a child named Logic, because the lookups are used without null checks.
    /// </summary>
    public Transform[] Target;
	//optional, for elevator only
	public Collider TargetPlatform;
	public Direction_ EnterFrom = Direction_.Left;
	public bool disable_targets = false;
    /// <summary>
    /// Static, so the first Activador to start looks it up and all instances share it.
    /// </summary>
    static CharController cController;
    
	/// <summary>
	/// Set on entry by the walk-direction check and consumed by OnTriggerStay, which acts only
	/// while it is true and then clears it.
	/// </summary>
	Boolean active;

	// Use this for initialization
	void Start () {
	    if (!cController)
        {
            cController = FindObjectOfType(typeof(CharController)) as CharController;
        }
 	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnTriggerEnter(Collider target)
    {

        if (target != null)
        {
            if (target.tag == "Player")
            {
            	if (!disable_targets) {
                foreach (Transform t in Target)
                {
                    LogicCulling lc = t.FindChild ("Culling").GetComponent ("LogicCulling") as LogicCulling;
                    lc.reActivate ();
                    if (t.tag == "MechanicDoor") {
                        t.FindChild ("Logic").animation.Play ("TargetActivate");
                    }
                    else if (t.tag == "Elevator")
                    {
                        // A zero walk direction matches neither case, so the platform is disabled.
                        // Example: direction 1 with EnterFrom Left gives active true and an
                        // enabled platform.
                        if ((cController.GetWalkDirection() > 0 && EnterFrom == Direction_.Left) ||
                            (cController.GetWalkDirection() < 0 && EnterFrom == Direction_.Right))
                        {
                            active = true;
                        }
                        else {
                            active = false;
                        }
                        TargetPlatform.enabled = active;
                    }
                    else if (t.tag == "Bridge")
                    {
                        Bridge b = t.FindChild ("Logic").GetComponent ("Bridge") as Bridge;
                        b.Enable_ ();
                    }
                }

            	} else {//if disable_targets
            		foreach (Transform t in Target)
                {
                    LogicCulling lc = t.FindChild ("Culling").GetComponent ("LogicCulling") as LogicCulling;
                    lc.reActivate ();
                    if (t.tag == "MechanicDoor") {
                        t.FindChild ("Logic").animation.Play ("TargetDeactivate");
                    }
                    else if (t.tag == "Elevator")
                    {
                        // In the disable set, the elevator is disabled only when the direction
                        // matches; otherwise only the platform collider is turned off.
                        if ((cController.GetWalkDirection() > 0 && EnterFrom == Direction_.Left) ||
                            (cController.GetWalkDirection() < 0 && EnterFrom == Direction_.Right))
                        {
                            active = true;
                            Elevator e = t.FindChild ("Logic").GetComponent ("Elevator") as Elevator;
                            e.Disable_ ();
                        }
                        else {
                            active = false;
                        }
                        TargetPlatform.enabled = active;
                    }
                    else if (t.tag == "Bridge")
                    {
                        Bridge b = t.FindChild ("Logic").GetComponent ("Bridge") as Bridge;
                        b.Disable_ ();
                    }
                }

            	}
            }
        }
    }

	void OnTriggerStay(Collider target){
		if (target != null)
		{
			// Requires the player's collider to have a parent transform and a matching entry
			// before it; since entry sets active, this branch runs on the first stay callback
			// after that entry.
			if (target.tag == "Player" && target.transform.parent != null && active == true)
			{
				if (!disable_targets) {
                foreach (Transform t in Target)
                {
                    LogicCulling lc = t.FindChild ("Culling").GetComponent ("LogicCulling") as LogicCulling;
                    lc.reActivate ();
                    if (t.tag == "MechanicDoor") {
                        t.FindChild ("Logic").animation.Play ("TargetActivate");
                    }
                    else if (t.tag == "Elevator")
                    {
                        Elevator e = t.FindChild ("Logic").GetComponent ("Elevator") as Elevator;
                        e.Enable_ ();
                    }
                    else if (t.tag == "Bridge")
                    {
                        Bridge b = t.FindChild ("Logic").GetComponent ("Bridge") as Bridge;
                        b.Enable_ ();
                    }
                }

            	} else {
            		foreach (Transform t in Target)
                {
                    LogicCulling lc = t.FindChild ("Culling").GetComponent ("LogicCulling") as LogicCulling;
                    lc.reActivate ();
                    if (t.tag == "MechanicDoor") {
                        t.FindChild ("Logic").animation.Play ("TargetDeactivate");
                    }
                    else if (t.tag == "Elevator")
                    {
                        Elevator e = t.FindChild ("Logic").GetComponent ("Elevator") as Elevator;
                        e.Disable_ ();
                    }
                    else if (t.tag == "Bridge")
                    {
                        Bridge b = t.FindChild ("Logic").GetComponent ("Bridge") as Bridge;
                        b.Disable_ ();
                    }
                }

            	}
				// Clearing here means a player who stays inside triggers these actions once until
				// the next entry.
				active = false;
			}
		}
	}
}
