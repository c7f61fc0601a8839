/*
 * Drives a melee enemy that dies when touched by a player who is hurting or mid-hit, and otherwise
 * strikes the player on contact. Start caches the player's physics, character and animation
 * components in static fields shared by every instance, then registers with the level manager.
 * Each Update advances the attack cooldown, polls the animator through UpdateAnimation and then
 * runs the bounds-overlap checks. A kill sets an animator bool chosen from the death direction and
 * facing, and UpdateAnimation later removes the object part-way through the death clip. ResetState
 * re-registers the enemy and clears the death and attack bools.
 */
using UnityEngine;
using System.Collections;

public class HelmetEnemy : MonoBehaviour
{
    public Transform Body, Effect;
    private Transform pEffect;
	public GameObject Culling;
	
	/// <summary>
	/// Static, so only the first instance to start searches for the player and later instances
	/// reuse the same references; a destroyed player makes the Unity null check true again, so the
	/// next Start searches anew.
	/// </summary>
	private static PlatformerPhysics player;
	private static CharController cController;
	private static AnimationController pAnimController;
	
	private LevelManager levelManager;
	
	//General
	public EnemyDeathDirection DeathDirection = EnemyDeathDirection.Rand;
	public Transform DeathExplosion;
	public bool UseWilhelm;
	
	//state
	private bool isDead = false;
	private bool isAttacking;
	/// <summary>
	/// Set once in Start from the enemy's facing: a negative forward.z gives Left, anything else,
	/// including exactly zero, gives Right.
	/// </summary>
	private Direction_ PlayerDirection = Direction_.Right;
	
	//attack
	private float currentTime;
	/// <summary>
	/// Cooldown in seconds: after an attack, touches are ignored until currentTime passes 1, about
	/// 61 frames at 60 fps.
	/// </summary>
	private float attackTime = 1;
	
	//Audio
	private FxEmitter emitter;
	
	private LogicCulling cull;
	
	private bool killed;
	
	//reseting
	private Transform initTransform;
	private Vector3 initModelPosition;
	
	//animation
	private Animator aController;
	/// <summary>
	/// Normalized time of the matching death clip at which the explosion spawns, drawn once in
	/// Start from 0.5 to 1.
	/// </summary>
	private float randomExplosion;
	/// <summary>
	/// Full-path hashes compared with the animator's current nameHash in UpdateAnimation, so they
	/// must match the controller's state names exactly.
	/// </summary>
	private static int attackeState = Animator.StringToHash("Base Layer.Attack");
	private static int airState = Animator.StringToHash("Base Layer.Air Attack");
	private static int  DieFront = Animator.StringToHash("Base Layer.Die Front");
	private static int  DieBack = Animator.StringToHash("Base Layer.Die Back");
	
	// Use this for initialization
	void Start ()
	{
		if(transform.forward.z < 0)
			PlayerDirection = Direction_.Left;
		else
			PlayerDirection = Direction_.Right;
		
		// FindChild gives null when no child is named "vFX", and the next line would then throw,
		// so the prefab needs that child.
		pEffect = transform.FindChild("vFX");
		pEffect.gameObject.SetActive(false);
		randomExplosion = Random.Range(0.5f, 1f);
	
	    if(!player)
        {
           player = FindObjectOfType(typeof(PlatformerPhysics)) as PlatformerPhysics;
           cController = player.gameObject.GetComponent(typeof(CharController)) as CharController;
			pAnimController = player.gameObject.GetComponent<AnimationController>();
        }
		
		aController = GetComponentInChildren(typeof(Animator)) as Animator;
		
		levelManager = GameManager.Instance.LevelManager;
		emitter = GetComponent("FxEmitter") as FxEmitter;
		cull = Culling.GetComponent("LogicCulling") as LogicCulling;
		
		// World position of the animated model, put back by ResetState.
		initModelPosition = aController.transform.position;
		
		//registering in levelManager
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
		
		// Once isDead is set, this block never runs again, so a dying enemy neither dies twice nor
		// attacks.
		if(levelManager.IsPlayerAlive() && !isDead && pAnimController.IsVulnerable && !cController.IsDead())
		{
			// Touching the player's collider or the player's attack box both count; the attack box
			// alone can kill this enemy but never triggers its attack.
			if(Body.collider.bounds.Intersects(player.collider.bounds) || Body.collider.bounds.Intersects(cController.AttackBox.collider.bounds))
			{
				if(levelManager.IsPlayerAlive())
				{
					if((pAnimController.IsHurting() || pAnimController.getHitting()))
					{
						isDead = true;
						cull.ignore = true;
						
						
						MissionsManager.Instance.Setter_Beat_X_helmet_minions();
						if(pAnimController.getAttackID() == AnimationController.AttackID.FirstAttack)
						{
							switch(DeathDirection)
							{
								case EnemyDeathDirection.Rand:
									// Rand flips a flag kept on the level manager, so successive
									// first-attack kills of enemies sharing that manager alternate
									// front and back.
									levelManager.EnemyDieFront = !levelManager.EnemyDieFront;
									break;
								case EnemyDeathDirection.Front:
									levelManager.EnemyDieFront = true;
									break;
								case EnemyDeathDirection.Back:
									levelManager.EnemyDieFront = false;
									break;
							}
							
							// A Left-facing enemy swaps the two bools, e.g. EnemyDieFront true
							// sets "Dead Back" when facing Left.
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
						}
						else
						{
							// Any attack other than FirstAttack plays the jump death instead.
							Effect.gameObject.SetActive(true);
							aController.SetBool("Dead Jump", true);
						}
						
						Effect.gameObject.SetActive(true);
						
						// UseWilhelm also decides, in UpdateAnimation, whether the explosion
						// branch can run at all.
						if(UseWilhelm)
							GameManager.Instance.AudioManager.PlayFX(emitter, "Wilhelm");
						else
							PlayDeathSound();
						
						pEffect.gameObject.SetActive(true);
						pEffect.particleSystem.Play();
						
						// Returning skips the attack branch, so the killing frame never also hits
						// the player.
						return;
					}
				}
				
				// If the attack box overlaps as well, the enemy holds off even while touching the
				// player's body.
				if(!Body.collider.bounds.Intersects(cController.AttackBox.collider.bounds))
				{
					if(!isAttacking)
					{
						isAttacking = true;
						if(player.IsOnAir())
							aController.SetBool("AirKill", true);
						else
							aController.SetBool("Attack", true);
						GameManager.Instance.AudioManager.PlayFX(emitter, "Attack");
						aController.SetBool("Armored", GameManager.Instance.Armored);
						// Uses the parent's name and position, so the enemy must sit under a
						// parent object.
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
	    if(isDead )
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
		// Clearing the bools once an attack state is entered makes the attack play once instead of
		// retriggering.
		if(aController.GetCurrentAnimatorStateInfo(0).nameHash == attackeState ||
		aController.GetCurrentAnimatorStateInfo(0).nameHash == airState)
			{
				aController.SetBool("Attack", false);
				aController.SetBool("AirKill", false);
			}
		
		// Either death clip past 90% destroys the object, whatever UseWilhelm is.
		if(aController.GetCurrentAnimatorStateInfo(0).nameHash == DieFront  || aController.GetCurrentAnimatorStateInfo(0).nameHash == DieBack)
		{
			if(aController.GetCurrentAnimatorStateInfo(0).normalizedTime >= 0.9f )
			{
				DestroyObject(this.gameObject);	
			}
		}
			
		if(!UseWilhelm)
		{
			// Only the clip matching facing, Die Back for Right and Die Front for Left, gets the
			// explosion check.
			if((aController.GetCurrentAnimatorStateInfo(0).nameHash == DieFront && PlayerDirection != Direction_.Right)
			|| (aController.GetCurrentAnimatorStateInfo(0).nameHash == DieBack && PlayerDirection == Direction_.Right))
			{
				// Unity's null check on the destroyed culling object keeps later frames from
				// destroying it again.
				if(cull)
					DestroyObject(cull.gameObject);
				
				// With randomExplosion 0.7 the explosion spawns at 70% of the clip; a value above
				// 0.9 is never reached, because the 0.9 checks destroy the object first without an
				// explosion.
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
	}
	
	void PlayDeathSound()
	{
		// Integer Random.Range excludes its upper bound, so selection is 1, 2 or 3.
		int selection = Random.Range(1, 4);
		GameManager.Instance.AudioManager.PlayFX(emitter, "Die" + selection.ToString());
				
		GameManager.Instance.AudioManager.PlayFX(emitter, "Dead");
	}
	
	/// <summary>
	/// Facing, randomExplosion, the attack cooldown and killed keep the values they had.
	/// </summary>
	public void ResetState()
	{
	    //registering in levelManager
		levelManager.RegisterGameObject(this.gameObject);
	
		pEffect.gameObject.SetActive(false);
		aController.transform.position = initModelPosition;
		
		//state
		isDead = false;
		cull.ignore = false;
		
		aController.SetBool("Spawn", true);
		aController.SetBool("Attack", false);
		aController.SetBool("AirKill", false);
		aController.SetBool("Dead Jump", false);
		aController.SetBool("Dead Front", false);
		aController.SetBool("Dead Back", false);
		
	}
}
