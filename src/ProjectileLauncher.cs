/*
 * When the player enters its trigger, spawns ProjectileBase copies at children named Emmiter1,
 * Emmiter2 and so on, one child per emmiters row. Each row's x is the count and y is the delay
 * step. It fires again on every entry.
 */
using UnityEngine;

public class ProjectileLauncher : MonoBehaviour 
{
	public GameObject ProjectileBase;
	public float ProjectileVelocity;
	private Transform[] pSpawners;
	
	public Vector2[] emmiters;
	// Use this for initialization
	void Start () 
	{
		pSpawners = new Transform[4];
		for(int i = 1; i <= emmiters.Length; i++)
		{
			Transform emiter = transform.Find("Emmiter" + i);
			pSpawners[i-1] = emiter;
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
	
	void SpawnProjectiles()
	{
		for(int j = 0; j < emmiters.Length; j++)
		{
			int count = (int)emmiters[j].x;
			for(int i = 1; i <= count; i++)
			{
				GameObject projectile = Instantiate(ProjectileBase, pSpawners[j].position, pSpawners[j].rotation) as GameObject;
				// For x = 3 and y = 0.5, the shots start after 0.5, 1 and 1.5 seconds.
				projectile.GetComponent<Projectile>().SpawnTime = emmiters[j].y * i; 
				projectile.GetComponent<Projectile>().Velocity = ProjectileVelocity;
			}
		}
	}
	
	void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.tag == "Player")
		{
			SpawnProjectiles();
		}
	}
}
