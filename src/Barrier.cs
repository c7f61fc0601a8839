/*
 * A breakable barrier. When the player or an attack overlaps it while the AnimationController
 * reports hurting, it plays the model's break animation and particle effect, turns off its
 * colliders, retags itself, and reports the break to missions and the camera shake. A magical
 * barrier breaks only if CanBreak accepts the current weapon; otherwise it shows a popup once per
 * stay. While the player is at a barrier it can break, the player's isOnDoor flag is set. Update
 * hides the barrier once the animation stops, and ResetState rebuilds the unbroken state.
 */
using UnityEngine;

public class Barrier : MonoBehaviour {
	
	public GameObject model;
	/// <summary>
	/// Set by the break in OnTriggerStay and cleared by Update when the animation ends; while set,
	/// OnTriggerStay cannot break the barrier again.
	/// </summary>
	private bool broken=false;
	public bool magical;
	public WeaponTypes weapon;
	public BoxCollider collider_box;
	
	private Transform pEffect;
	private FxEmitter emitter;
	
	private Transform initTransform;
	
	/// <summary>
	/// Static, so the lookups in Start run only while these are unset, and every Barrier shares the
	/// first objects found.
	/// </summary>
	static private AnimationController aController;
	static private PlatformerPhysics mPlayer;
	
	/// <summary>
	/// Keeps the can't-break popup to one showing per stay; OnTriggerExit clears it when the player
	/// leaves.
	/// </summary>
	private bool messageShown;
	
	void Awake(){
		// The effect is a child named vFX under the model and is hidden until a break turns it on.
		pEffect=model.transform.FindChild("vFX");
		pEffect.gameObject.SetActive(false);
	}
	
	// Use this for initialization
	void Start () 
	{
		emitter=GetComponent("FxEmitter") as FxEmitter;
		initTransform=transform;
		
		GameManager.Instance.LevelManager.RegisterGameObject(gameObject);
		
		if(!aController)
		{
			aController=FindObjectOfType(typeof(AnimationController)) as AnimationController;
		}
		
		// Ask for the player
		if(!mPlayer)
		{
			mPlayer=FindObjectOfType(typeof(PlatformerPhysics)) as PlatformerPhysics;
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(broken)
		{
			if(model != null)
			{
				// Waits for the break animation to finish before hiding the barrier so the
				// animation plays out; clearing broken leaves the flag ready for ResetState.
				if(!model.animation.isPlaying)
				{
					gameObject.SetActive(false);
					model.SetActive(false);
					broken=false;
				}
			}
		}
	}
	
	void OnTriggerEnter(Collider other)
	{
		if(other.tag=="Player" || other.tag=="Attack")
		{
			// The flag is raised only for barriers the current weapon can break, and it is lowered
			// again on exit or when the barrier breaks.
			if(!magical || (magical && CanBreak()))
			{
				// Disable door jumping
				mPlayer.isOnDoor=true;
			}
			
			/*
			* Muestra un popup que indica que no se puede romper la puerta con el arma actual
			*/
			if(GameManager.Instance.MenuManager==null)
				return;
			
			// Checking IsShowingPopUps keeps this message from opening over another popup.
			if(magical && !messageShown && !CanBreak() && !GameManager.Instance.MenuManager.IsShowingPopUps())
			{
				// Mostrar mensaje de que no se puede romper
				string text_message=string.Format( Localization.Get("NOTIFICATION_MAGIC_DOOR_FAIL"), Localization.Get("Weapon_Title_"+((int)weapon).ToString()) );
				GameManager.Instance.MenuManager.ShowMessagePopUp(text_message, weapon);
				messageShown=true;
			}
		}
	}
	
	void OnTriggerExit(Collider other)
	{
		if(other.tag=="Player" || other.tag=="Attack")
		{
			// Enable door jumping
			mPlayer.isOnDoor=false;
		}
		
		if(other.tag=="Player" && messageShown)
		{
			GameManager.Instance.MenuManager.HideWeaponPupUp();
			messageShown=false;
		}
	}
	
	/// <summary>
	/// True when the barrier's weapon equals the current weapon. The two light saber types count as
	/// one: weapon LightSaber with current LightSaber_Maul gives true.
	/// </summary>
	bool CanBreak()
	{
		bool canBreak=false;
		
		if(weapon==GameManager.Instance.CurrentWeapon)
		{
			canBreak=true;	
		}
		
		if(weapon==WeaponTypes.LightSaber || weapon==WeaponTypes.LightSaber_Maul)
		{
			if(GameManager.Instance.CurrentWeapon==WeaponTypes.LightSaber ||
			  GameManager.Instance.CurrentWeapon==WeaponTypes.LightSaber_Maul)
			{
				canBreak=true;	
			}	
		}
		
		return canBreak;
	}
	
	void OnTriggerStay(Collider other)
	{
		if(other.tag == "Player" || other.tag=="Attack")
		{
			if(!broken)
			{
				// Besides the trigger event, the colliders' bounds must actually overlap.
				if(other.gameObject.collider.bounds.Intersects(collider.bounds))
				{
					// Comprobella que peusues esté en estado "gordo"
					if( (aController.IsHurting() && !magical) || 
					   (aController.IsHurting() && magical && CanBreak()) )
					{
						 // Enable door jumping
						mPlayer.isOnDoor=false;
						
						model.animation.Play();
						pEffect.gameObject.SetActive(true);
						pEffect.particleSystem.Play();
						// Detaching the effect from the model lets it keep playing after Update
						// deactivates the model.
						pEffect.parent=null;
		
						GameManager.Instance.AudioManager.PlayFX(emitter, "Breaking");
						
						model.collider.enabled=false;
						broken=true;
						
						// ResetState sets both tags back to Untagged.
						model.tag = "NoCullingTemp";
						gameObject.tag = "NoCullingTemp";
						
						MissionsManager.Instance.Setter_Break_X_objects();
						MissionsManager.Instance.Setter_Break_X_objects_over_a_level(1);
						
						ThinksquirrelSoftware.Utilities.CameraShake.Shake();
						
						if(magical)
						{
							MissionsManager.Instance.Setter_Burst_X_magic_doors();
						}
						
						if(collider_box)
						{
							collider_box.enabled=false;
						}
					}
					/*
					* Muestra un popup que indica que no se puede romper la puerta con el arma actual
					*/
					else if(magical && !messageShown && !CanBreak() && GameManager.Instance.MenuManager!=null && !GameManager.Instance.MenuManager.IsShowingPopUps())
					{
						// Mostrar mensaje de que no se puede romper
						string text_message=string.Format( Localization.Get("NOTIFICATION_MAGIC_DOOR_FAIL"), Localization.Get("Weapon_Title_"+((int)weapon).ToString()) );
						GameManager.Instance.MenuManager.ShowMessagePopUp(text_message, weapon);
						messageShown=true;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Re-registers with the LevelManager and undoes the break: model shown, colliders on, effect
	/// hidden, tags cleared.
	/// </summary>
	public void ResetState()
	{
		GameManager.Instance.LevelManager.RegisterGameObject(gameObject);
		
		model.SetActive(true);
		// Sampling the clip at time 0 puts the model back in the first frame of its break
		// animation.
		model.SampleAnimation(model.animation.clip, 0);
		
		transform.position=initTransform.position;
		transform.rotation=initTransform.rotation;
		
		pEffect.gameObject.SetActive(false);
		model.collider.enabled=true;
		if(collider_box)
		{
			collider_box.enabled=true;
		}
		broken=false;
		
		model.tag = "Untagged";
		gameObject.tag = "Untagged";
	}
}
