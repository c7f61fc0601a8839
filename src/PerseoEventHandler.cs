/*
 * Receives animation events and the IK callback from the character's animator. It forwards them to
 * the AnimationController and to the CharController and PlatformerPhysics on that controller's
 * object, which Start must fetch before any event arrives.
 */
using UnityEngine;

public class PerseoEventHandler : MonoBehaviour {
	
	public AnimationController animController;
	
	public GameObject SteptParticleLeft;
	public GameObject SteptParticleRight;
	public GameObject Attack2Particles;
	private CharController cController;
	private PlatformerPhysics pController;

	// Use this for initialization
	void Start () {
		cController = animController.GetComponent<CharController>();
        pController = animController.GetComponent<PlatformerPhysics>();
	}

    public void OnHittedEnd()
    {
        // Acts only while HittedOver is false; it ends the hit, restores vulnerability and returns
        // control.
        if (!animController.HittedOver())
        {
            animController.HittedEnd();
            IsVulnerable();
            cController.GiveControl();
        }
    }
	
	public void GiveControl () {
		cController.GiveControl();
	}
	
	public void IsVulnerable () {
		animController.IsVulnerable = true;
	}
	
	public void Stept(int id) {

        // The sound name is built from the id, so 2 gives Stept2.
        GameManager.Instance.AudioManager.PlayFX(animController.soundEmmiter, "Stept" + id);
	}
	
	public void PlayAttack2Particles() {
		Attack2Particles.SetActive(true);
	}
	
	public void SteptLeft(int id){
		Stept(id);
		SteptParticleLeft.SetActive(true);
	}
	
	public void SteptRight(int id) {
		Stept(id);
		SteptParticleRight.SetActive(true);
	}

    void OnAnimatorIK(int layerIndex)
    {
        pController.UpdateIKInfo();
    }

	public void OnSecondAttack(int state)
	{
		// A state of zero or below clears SecondAttakFinished, and any positive value sets it.
		if(state <= 0) 
			animController.SecondAttakFinished = false; 
		else 
			animController.SecondAttakFinished = true;
	}

    public void StartClimb()
    {
		pController.StartClimbing();
		animController.PlayGroundedFx();
    }

    public void ClimbAnimFinished()
    {
        animController.FinishClimb();
    }
}
