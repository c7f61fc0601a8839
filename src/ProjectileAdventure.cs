/*
 * A launched rock that waits SpawnTime seconds while hidden, then shows its renderer, starts its
 * flying sound and tells its launcher. From then on it moves in a straight line on each physics
 * step. It calls HitPlayer when it touches a vulnerable player, and any solid collider not tagged
 * Attack makes it explode and destroy itself.
 */
using UnityEngine;

public class ProjectileAdventure : MonoBehaviour 
{
	public float Velocity;
	public float SpawnTime = 5;
	private bool move = false;
	public bool horizontal = true;
	public bool izquierda = true;
	/// <summary>
	/// Static and shared by every rock. The first Start that finds them unset fills both, the
	/// CharController being taken from the AnimationController's object.
	/// </summary>
	static AnimationController aController;
    static CharController controller;
	
	public GameObject roca;
	public GameObject ExplossionEffect;
	
	public ProjectileLauncherAdventure Launcher;
	
	private FxEmitter emitter;
	
	void Start () 
	{
        roca.renderer.enabled = false;
		emitter = this.GetComponent<FxEmitter>();
		if(!aController)
		{
			aController = FindObjectOfType(typeof(AnimationController)) as AnimationController;
            controller = aController.GetComponent<CharController>();
		}
	}
	
	void FixedUpdate () 
	{
		if(!move)
		{
			SpawnTime -= Time.deltaTime;
			if(SpawnTime <= 0)
			{
                move = true;
                roca.renderer.enabled = true;
                GameManager.Instance.AudioManager.PlayFX(emitter, "Fly");
                if (Launcher)
                {
                    Launcher.ProjectileLaunched();
                }
			}
        }
        else
        {
            Vector3 position = transform.localPosition;
            // Horizontal with izquierda true moves along +x; vertical with izquierda true moves
            // along −y. At Velocity 4 and a 0.02 s step, the rock moves 0.08 units.
            if (horizontal)
            {
                if (izquierda)
                {
                    position.x += Velocity * Time.deltaTime;
                }
                else
                {
                    position.x -= Velocity * Time.deltaTime;
                }
            }
            else
            {
                if (izquierda)
                {
                    position.y -= Velocity * Time.deltaTime;
                }
                else
                {
                    position.y += Velocity * Time.deltaTime;
                }
            }
            transform.position = position;
		}
	}
	
	void OnTriggerEnter(Collider other)
	{
        // A rock still waiting is invisible, so it ignores contacts until it is flying.
        if (!move)
        {
            return;
        }
	 	
	   	if(other.collider.tag == "Player" && aController && aController.IsVulnerable)	
		{
            controller.HitPlayer(transform.name, transform.position);
		}
		
		// Attack colliders and triggers pass through. Every other collider ends the rock, the
		// player included.
		if(other.collider.tag != "Attack" && !other.isTrigger)
		{
			gameObject.SetActive(false);
			Instantiate(ExplossionEffect,transform.position,ExplossionEffect.transform.rotation);
			GameManager.Instance.AudioManager.StopFX(emitter, "Fly", true);
			Destroy(gameObject);
		}
	}
}
