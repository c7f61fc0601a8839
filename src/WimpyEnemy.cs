/*
 * Drives an enemy with two deaths: a falling stomp on its weak spot, or body contact while the
 * player is hurting or hitting; any other body contact hits the player at most once per second.
 * Start caches the player components in static fields shared by every instance and registers with
 * the level manager. Update advances the attack cooldown, stops when the level manager has no
 * character controller, polls the animator, then tests the stomp before the body contact.
 * UpdateAnimation removes the object during one of the death clips, with or without an explosion,
 * and ResetState clears the flags and animator bools.
 */
using UnityEngine;
using System.Collections;

public class WimpyEnemy : MonoBehaviour
{
    public Transform WeakSpot;
    public Transform Body;
    public Transform Effect;
	public GameObject Culling;
	public EnemyDeathDirection DeathDirection = EnemyDeathDirection.Rand;
	public Transform DeathExplosion;
	
	private static PlatformerPhysics player;
	private static CharController cController;
	private static AnimationController pAnimController;
	
	private LevelManager levelManager;
	
	//state
	private Direction_ PlayerDirection = Direction_.Right;
	private bool isDead = false;
	private bool isAttacking;
	
	//attack
	private float currentTime;
	/// <summary>
	/// Cooldown in seconds: after an attack, contact is ignored until currentTime passes 1.
	/// </summary>
	private float attackTime = 1;
	
	private Transform pEffect;
	private FxEmitter emitter;
	
	private LogicCulling cull;
	
	private Animator aController;
	
	/// <summary>
	/// Normalized time of the matching death clip at which the explosion spawns, drawn once in
	/// Start from 0.5 to 1.
	/// </summary>
	private float randomExplosion;
	
	/// <summary>
	/// Set just before an exploding enemy is destroyed, so OnBecameInvisible leaves it alone.
	/// </summary>
	private bool killed;
	
	private static int attackeState = Animator.StringToHash("Base Layer.Attack");
	private static int  DieFront = Animator.StringToHash("Base Layer.Die Front");
	private static int  DieBack = Animator.StringToHash("Base Layer.Die Back");
	
	// Use this for initialization
	void Start ()
	{
		//direction
		if(transform.forward.z < 0)
			PlayerDirection = Direction_.Left;
		else
			PlayerDirection = Direction_.Right;
		
		pEffect = transform.FindChild("vFX");
		pEffect.gameObject.SetActive(false);
		randomExplosion = Random.Range(0.5f, 1f);
	
	    if(!player)
        {
           player = FindObjectOfType(typeof(PlatformerPhysics)) as PlatformerPhysics;
			cController = player.gameObject.GetComponent(typeof(CharController)) as CharController;
			pAnimController = player.gameObject.GetComponent<AnimationController>();
        }
		
		levelManager = GameManager.Instance.LevelManager;
		
		aController = GetComponentInChildren(typeof(Animator)) as Animator;
		emitter = GetComponent("FxEmitter") as FxEmitter;
		cull = Culling.GetComponent("LogicCulling") as LogicCulling;
		
		levelManager.RegisterGameObject(this.gameObject);
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(isAttacking)
		{
			currentTime += Time.deltaTime;
			if(currentTime > attackTime)
			{
				currentTime = 0;
				isAttacking = false;
			}
		}
		
		//For PC resolution
		if(GameManager.Instance.LevelManager.GetCharController() == null)
			return;
		
		UpdateAnimation();
		
		
		if(levelManager.IsPlayerAlive() && !isDead && !cController.IsDead() && pAnimController.IsVulnerable)
		{
			// A player who is already hurting can't stomp; they go on to the body check, where
			// hurting counts as a kill.
			if(player.IsOnAir() && !pAnimController.IsHurting())
			{
				if(WeakSpot.collider.bounds.Intersects(player.collider.bounds))
				{
					if(player.rigidbody.velocity.y < 0)
					{
						PlayDeathSound();
						
						player.JumpAttack();
						
						Vector3 playerPosition = player.transform.position;
						// Keeps the player's x within 0.3 of the weak spot, e.g. weak spot at 2
						// and player at 1.5 gives 1.7.
						playerPosition.x = Mathf.Clamp(playerPosition.x, WeakSpot.position.x - 0.3f, WeakSpot.position.x + 0.3f);
						player.transform.position = playerPosition;
						
						Effect.gameObject.SetActive(true);
						pEffect.gameObject.SetActive(true);
						pEffect.particleSystem.Play();
						
						aController.SetBool("Dead Jump", true);
						isDead = true;
						cull.ignore = true;
						
						MissionsManager.Instance.Setter_Beat_X_wimpy_minions();
						
						return;
					}
					
				}
			}
			
			if(Body.collider.bounds.Intersects(player.collider.bounds) || Body.collider.bounds.Intersects(cController.AttackBox.collider.bounds))
			{
				// A player who is hurting or mid-hit kills the enemy on contact instead of being
				// hit.
				if(pAnimController.IsHurting() || pAnimController.getHitting())
				{
					isDead = true;
					cull.ignore = true;
					
					// Body kills count toward both the sword and the wimpy mission, while a stomp
					// counts only toward the wimpy one.
					MissionsManager.Instance.Setter_Beat_X_minions_with_your_Y_sword();
					MissionsManager.Instance.Setter_Beat_X_wimpy_minions();
					
					if(pAnimController.getAttackID() == AnimationController.AttackID.FirstAttack)
					{
						switch(DeathDirection)
						{
							case EnemyDeathDirection.Rand:
								// Rand flips a flag on the level manager, so successive
								// first-attack kills alternate front and back.
								levelManager.EnemyDieFront = !levelManager.EnemyDieFront;
								break;
							case EnemyDeathDirection.Front:
								levelManager.EnemyDieFront = true;
								break;
							case EnemyDeathDirection.Back:
								levelManager.EnemyDieFront = false;
								break;
						}
						
						// A Left-facing enemy swaps the two bools, e.g. EnemyDieFront true sets
						// "Dead Back" when facing Left.
						if(PlayerDirection == Direction_.Right)
						{
							if(levelManager.EnemyDieFront)
								aController.SetBool("Dead Front", true);
							else
								aController.SetBool("Dead Back", true);
						}
						else
						{
							if(levelManager.EnemyDieFront)
								aController.SetBool("Dead Back", true);
							else
								aController.SetBool("Dead Front", true);
						}
						pEffect.gameObject.SetActive(true);
						pEffect.particleSystem.Play();
					}
					else
					{
						// Any attack other than FirstAttack plays the jump death.
						aController.SetBool("Dead Jump", true);
						pEffect.gameObject.SetActive(true);
						pEffect.particleSystem.Play();
					}
					
					PlayDeathSound();
					
					Effect.gameObject.SetActive(true);
					// Returning skips the attack branch, so the killing frame never also hits the
					// player.
					return;
					
				}
				
				// If the attack box overlaps as well, the enemy holds off.
				if(!Body.collider.bounds.Intersects(cController.AttackBox.collider.bounds))
				{
					// isAttacking and the cooldown in Update allow one hit per second of contact.
					if(!isAttacking)
					{
						isAttacking = true;
						aController.SetBool("Attack", true);
						//Attack
						GameManager.Instance.AudioManager.PlayFX(emitter, "Attack");
						
						aController.SetBool("Armored", GameManager.Instance.Armored);

						//Celebrate
						if(!GameManager.Instance.Armored)
							StartCoroutine("Celebrate");
						
						cController.HitPlayer(transform.parent.name, transform.parent.position);
					}
				}
				
				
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
	    if(isDead && !killed)
		{
			gameObject.SetActive(false);
			cull.ignore = true;
		}
	}
	
	IEnumerator Hide()
	{
		yield return new WaitForSeconds( 0.75f);
		gameObject.SetActive(false);
	}
	
	void UpdateAnimation()
	{
	    // Clearing Attack once the attack state is entered makes it play once.
	    if(aController.GetCurrentAnimatorStateInfo(0).nameHash == attackeState)
			aController.SetBool("Attack", false);
		
		 // Only the death clip matching facing removes the object here; Die Jump or the other clip
		 // leaves it until OnBecameInvisible deactivates it.
		 if((aController.GetCurrentAnimatorStateInfo(0).nameHash == DieFront && PlayerDirection != Direction_.Right)
		 || (aController.GetCurrentAnimatorStateInfo(0).nameHash == DieBack && PlayerDirection == Direction_.Right))
		{
			if(cull)
				DestroyObject(cull.gameObject);
			
			// With randomExplosion 0.6 the explosion spawns at 60% of the clip; a value above 0.9
			// means the next branch destroys the object first, without an explosion.
			if(aController.GetCurrentAnimatorStateInfo(0).normalizedTime >= randomExplosion )
			{
				killed = true;
				Instantiate(DeathExplosion, Effect.transform.position, Effect.transform.rotation);
				DestroyObject(this.gameObject);
			}
			else if(aController.GetCurrentAnimatorStateInfo(0).normalizedTime >= 0.9f )
			{
				DestroyObject(this.gameObject);	
			}
		}
		
	}
	
	void PlayDeathSound()
	{
		// Integer Random.Range excludes its upper bound, so selection is 1, 2 or 3.
		int selection = Random.Range(1, 4);
		GameManager.Instance.AudioManager.PlayFX(emitter, "Die" + selection.ToString());
				
		GameManager.Instance.AudioManager.PlayFX(emitter, "Dead");
	}
	
	/// <summary>
	/// Facing, randomExplosion, killed and the attack cooldown keep their values.
	/// </summary>
	public void ResetState()
	{
	    //registering in levelManager
		levelManager.RegisterGameObject(this.gameObject);
	
		pEffect.gameObject.SetActive(false);
		
		//state
		isDead = false;
		cull.ignore = false;
		
		aController.SetBool("Spawn", true);
		aController.SetBool("Attack", false);
		aController.SetBool("Dead Jump", false);
		aController.SetBool("Dead Front", false);
		aController.SetBool("Dead Back", false);
		
	}
}
