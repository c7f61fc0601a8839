/*
 * A shot in the Pegasus section. After SpawnTime seconds it starts its flying sound and moves in a
 * straight line on each physics step, with the same direction flags as the adventure rock. It
 * kills the Pegasus when it touches a Player that has a PegasusController with control. It is
 * destroyed by any solid collider not tagged Attack, or when no camera renders it any more.
 */
using UnityEngine;

public class ProjectilePegasus : MonoBehaviour 
{
	public float Velocity;
	public float SpawnTime = 5;
	private bool move = false;
    public bool horizontal = true;
    public bool izquierda = true;
	private PegasusController controller;
	
	public Transform ExplosionEffect;
	
	private FxEmitter emitter;
	
	// Use this for initialization
	void Start () 
	{
		emitter = this.GetComponent<FxEmitter>();
		
	}
	
	// Update is called once per frame
	void FixedUpdate () 
	{
		if(!move)
		{
			SpawnTime -= Time.deltaTime;
			if(SpawnTime <= 0)
			{
                move = true;
				GameManager.Instance.AudioManager.PlayFX(emitter,"Fly");
			}
        }
        else
        {
            Vector3 position = transform.localPosition;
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
		// Read from whatever touched the shot. GetComponent gives null for an object without a
		// PegasusController, and the check below skips that case.
		controller = other.gameObject.GetComponent<PegasusController>();
		if(other.tag == "Player" && controller && controller.HasControl()) 	
		{
			controller.KillPegasus();
			
		}
		
		if(other.tag != "Attack" && !other.isTrigger)
		{
			Instantiate(ExplosionEffect,transform.position,ExplosionEffect.rotation);
			Destroy(gameObject);
			GameManager.Instance.AudioManager.StopFX(emitter,"Fly", true);
		}
	}
	
	/// <summary>
	/// Unity calls this when the renderer leaves every camera's view, so shots that fly off screen
	/// are removed and their sound is stopped.
	/// </summary>
	void OnBecameInvisible()
	{
        Debug.Log("became invisible");
		GameManager.Instance.AudioManager.StopFX(emitter,"Fly", true);
		Destroy(gameObject);
	}
}
