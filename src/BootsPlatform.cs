/*
 * A chain of teleport pads. Entering a pad the first time plays a sound, hands the hero's walking
 * direction to the next pad, stops him and starts the push animation. One second later it
 * teleports him to the next pad and snaps the camera there. On the end pad it ends the teleport
 * and restores the handed-on direction.
 */
using UnityEngine;
using System.Collections;

public class BootsPlatform : MonoBehaviour {
	
	public Transform nextPlatform;	
	public bool End_Platform;
	
	/// <summary>
	/// Filled in by the previous pad through SetOldDirection; the end pad uses it to restore
	/// walking.
	/// </summary>
	private float old_direction;
	
	private FxEmitter emitter;
	
	private Transform basic_particles;
	private Transform teletransport_particles;
	
	private CharController cController;
	private CameraController mainCamera;
	private BootsPlatform next;
	
	/// <summary>
	/// Lets each pad fire only once; Start clears it, so ResetState rearms the pad.
	/// </summary>
	private bool once_used;
	
	private LevelManager levelManager;
	
	void Start () 
	{
		emitter=GetComponent("FxEmitter") as FxEmitter;
		
		basic_particles=transform.FindChild("BasicParticles");
		teletransport_particles=transform.FindChild("TeletransportParticles");
		
		teletransport_particles.gameObject.SetActive(false);
		
		GameObject player = GameObject.FindGameObjectWithTag("Player");
		cController=player.GetComponent(typeof(CharController)) as CharController;
		
		if(!End_Platform)
		{
			// The next pad's script sits on a child named Logic of nextPlatform; end pads have no
			// next pad, so this is skipped.
			next = nextPlatform.FindChild("Logic").GetComponent(typeof(BootsPlatform)) as BootsPlatform;
		}
		
		mainCamera=FindObjectOfType(typeof(CameraController)) as CameraController;
		
		once_used=false;
		
		levelManager=FindObjectOfType(typeof(LevelManager)) as LevelManager;
		levelManager.RegisterGameObject(gameObject);
	}
	
	void Update () 
	{
	}
	
	void OnTriggerEnter(Collider other)
	{
		if(other.tag=="Player" && once_used==false)
		{
			once_used=true;
			
			GameManager.Instance.AudioManager.PlayFX(emitter, "Entered");
		 	
			if(!End_Platform)
			{
				// The walking direction is stored on the next pad; a pad the hero reached by teleport,
				// where the first pad stopped him, passes on the direction it holds instead.
				next.SetOldDirection(cController.GetWalkDirection() != 0 ? cController.GetWalkDirection() : old_direction);
				cController.ForceDirection(0);
			}
			cController.aController.Push();
			
			// The 1 is the delay in seconds before the teleport.
			StartCoroutine(Teletransport(1, other));
		}
	}
	
	private void SetOldDirection(float _direction)
	{
		old_direction=_direction;
	}
	
	IEnumerator Teletransport(float _time, Collider player)
	{
		yield return new WaitForSeconds(_time);
		
		teletransport_particles.gameObject.SetActive(true);
		teletransport_particles.particleSystem.Play();
		
		GameManager.Instance.AudioManager.PlayFX(emitter, "Teletransport");
		
		if(!End_Platform)
		{
			cController.StartTeleport(nextPlatform);
			// Snaps the camera to the hero's new position instead of easing there.
			mainCamera.UpdatePosition();
		}
		else
		{
			cController.EndTeleport();
			// Hands the hero back the direction he was walking before the first pad stopped him.
			cController.ForceDirection(old_direction);
			
			cController.aController.StopPushing();
		}
		
		yield return null;
	}
	
	public void ResetState()
	{
		// Rerunning Start finds the references again, hides the teleport particles, clears
		// once_used and registers again.
		Start();
	}
}
