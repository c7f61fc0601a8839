/*
 * Drives an enemy that can only be killed by landing on its weak spot while falling, and that
 * otherwise hits the player on any body contact. Start shares the player lookups through static
 * fields and registers with the level manager. Update polls the animator first, then tests the
 * stomp before the body hit. A stomp snaps the player over the weak spot, bounces them and starts
 * the death and cart-break animations, and UpdateAnimation later spawns the explosion and
 * deactivates the object. ResetState restores the model position, the cart's first frame and the
 * weak spot.
 */
using UnityEngine;
using System.Collections;

public class ShieldEnemy : MonoBehaviour
{
    public Transform WeakSpot, Body;
    public Transform Effect;
	private Transform pEffect;
	
	private static PlatformerPhysics player;
	private static CharController cController;
	private static AnimationController pAnimController;
	
	public Transform MinionModel;
	public Transform CarroModel;
	public Transform DeathExplosion;
	
	private LevelManager levelManager;
	
	//state
	private bool isDead;
	
	public GameObject Culling;
	
	private LogicCulling cull;
	
	private FxEmitter emitter;
	
	//reseting
	private Transform initTransform;
	private Vector3 initModelTransform;
	
	//animation
	private Animator aController;
	/// <summary>
	/// Full-path hashes compared with the animator's current state; they must match the
	/// controller's state names.
	/// </summary>
	private static int DeadState = Animator.StringToHash("Base Layer.Die Jump");
	private static int IdleState = Animator.StringToHash("Base Layer.Idle");
	
	// Use this for initialization
	void Start ()
	{
		
		pEffect = transform.FindChild("vFX");
        pEffect.gameObject.SetActive(false);
		
	    if(!player)
        {
           player = FindObjectOfType(typeof(PlatformerPhysics)) as PlatformerPhysics;
			cController = player.gameObject.GetComponent(typeof(CharController)) as CharController;
			pAnimController = player.gameObject.GetComponent<AnimationController>();
        }
		
		aController = MinionModel.GetComponentInChildren(typeof(Animator)) as Animator;
		emitter = GetComponent("FxEmitter") as FxEmitter;
		cull = Culling.GetComponent("LogicCulling") as LogicCulling;
		levelManager = GameManager.Instance.LevelManager;
		
		initModelTransform = aController.transform.position;
		
		levelManager.RegisterGameObject(this.gameObject);
	}
	
	// Update is called once per frame
	void Update ()
	{
		
		
		UpdateAnimation();
		
		// Once isDead is set, neither the stomp nor the body hit can happen again.
		if(levelManager.IsPlayerAlive() && !isDead && !cController.IsDead() && pAnimController.IsVulnerable)
		{
			if(player.IsOnAir())
			{
				if(WeakSpot.collider.bounds.Intersects(player.collider.bounds))
				{
					// Only a downward-moving player counts, so rising through the weak spot after
					// a jump does nothing.
					if(player.rigidbody.velocity.y < 0)
					{
						isDead = true;
						cull.ignore = true;
						
						MissionsManager.Instance.Setter_Jump_Over_X_cart_minions();
						
						Vector3 playerTransform = player.transform.position;
						// Keeps the player's x within 0.3 of the weak spot; with the weak spot at
						// 5 and the player at 5.5, x becomes 5.3 while y and z stay.
						playerTransform.x = Mathf.Clamp(playerTransform.x, WeakSpot.position.x - 0.3f, WeakSpot.position.x + 0.3f);
						player.transform.position = playerTransform;
						
						player.JumpAttack();
						aController.SetBool("Dead Jump", true);
						CarroModel.animation.Play("Break");
						
						pEffect.gameObject.SetActive(true);
						pEffect.particleSystem.Play();
						
						PlayDeathSound();
						
						GameManager.Instance.AudioManager.PlayFX(emitter, "Break");
						
						Effect.gameObject.SetActive(true);
						
						// Switching the weak spot off stops a second stomp; ResetState switches it
						// on again.
						WeakSpot.gameObject.SetActive(false);
						
						return;
					}
					
				}
			}
			
			// With no cooldown here, each frame of contact sets Attack again, starts another
			// Celebrate when unarmored and calls HitPlayer again.
			if(Body.collider.bounds.Intersects(player.collider.bounds))
			{
				aController.SetBool("Attack", true);
				
				aController.SetBool("Armored", GameManager.Instance.Armored);
				
				if(!GameManager.Instance.Armored)
					StartCoroutine("Celebrate");
				
				// Uses the parent's name and position, so the enemy must sit under a parent
				// object.
				cController.HitPlayer(transform.parent.name, transform.parent.position);
			
			}
			
		}
		
	}
	
	IEnumerator Celebrate()
	{
		yield return new WaitForSeconds(0.5f);
		//Celebrate
		GameManager.Instance.AudioManager.PlayFX(emitter, "Dance");
	}
	
	void OnBecameInvisible()
	{
	    if(isDead )
		{
			// A dead enemy that leaves every camera's view is deactivated, not destroyed.
			gameObject.SetActive(false);
			cull.ignore = true;
		}
	}
	
	void UpdateAnimation()
	{
		if(aController.GetCurrentAnimatorStateInfo(0).nameHash == DeadState)
		{
			// Deactivating stops Update, so the explosion spawns once when Die Jump passes 90%.
			if(aController.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.9f)
			{
				Instantiate(DeathExplosion, Effect.transform.position, Effect.transform.rotation);
				gameObject.SetActive(false);
			}
		}
		
		// Leaving Idle clears Attack and Armored, so one contact plays one attack.
		if(aController.GetCurrentAnimatorStateInfo(0).nameHash != IdleState)
		{
			aController.SetBool("Attack", false);
			aController.SetBool("Armored", false);
		}
		
		// Spawn is cleared as soon as any transition on layer 0 starts.
		if(aController.IsInTransition(0))
		{
			aController.SetBool("Spawn", false);
		}
		
	}
	
	void PlayDeathSound()
	{
		int selection = Random.Range(1, 4);
		GameManager.Instance.AudioManager.PlayFX(emitter, "Die" + selection.ToString());
				
		GameManager.Instance.AudioManager.PlayFX(emitter, "Dead");
	}
	
	public void ResetState()
	{
	    //registering in levelManager
		levelManager.RegisterGameObject(this.gameObject);
		pEffect.gameObject.SetActive(false);
		WeakSpot.gameObject.SetActive(true);
		aController.transform.position = initModelTransform;
		
		//state
		isDead = false;
		cull.ignore = false;
		
		aController.SetBool("Spawn", true);
		// Sampling the cart's default clip at time 0 poses it at its first frame, undoing the
		// Break pose.
		CarroModel.gameObject.SampleAnimation(CarroModel.animation.clip, 0);
		aController.SetBool("Attack", false);
		aController.SetBool("Dead Jump", false);
	}
}
