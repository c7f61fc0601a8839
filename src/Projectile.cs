using UnityEngine;

/// <summary>
/// Waits SpawnTime seconds, then moves along local x at Velocity per second; negative Velocity
/// moves left.
/// </summary>
public class Projectile : MonoBehaviour 
{
	public float Velocity;
	/// <summary>
	/// Default is large so an unlaunched projectile waits a long time; launchers overwrite it.
	/// </summary>
	public float SpawnTime= 1000;
	private bool move = false;
	
	// Use this for initialization
	void Start () 
	{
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
			}
		}
		else
		{
			Vector3 position = transform.localPosition;
			position.x += Velocity * Time.deltaTime;
			transform.localPosition = position;	
		}
	}
}
