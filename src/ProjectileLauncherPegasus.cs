/*
 * Launches ProjectilePegasus shots during the Pegasus section. When this object touches a collider
 * tagged PegasusProyectileLauncher and named 1 to 4, it may fire from emitter 0 to 3 under the
 * scene object named Emiters. Each shot starts moving at once with this component's direction and
 * speed.
 */
using UnityEngine;

public class ProjectileLauncherPegasus : MonoBehaviour 
{
	public GameObject ProjectileBase;
	public float ProjectileVelocity;
    private Transform emiters_parent;
    public Vector2[] emmiters;
    public bool horizontal = true;
    public bool hacia_la_izquierda = true;
    public bool hacia_arriba;
	private Transform[] pSpawners;
	// Use this for initialization
	void Start () 
	{
		pSpawners = new Transform[4];
        // Found by name in the scene. Its children Emmiter0 to Emmiter3 fill the four slots, and
        // inactive children leave their slot null.
        emiters_parent = GameObject.Find("Emiters").transform;
		for (int i = 0; i < 4; i++)
        {
            Transform emiter = emiters_parent.Find("Emmiter" + i.ToString());
            if (emiter.gameObject.activeInHierarchy)
            {
                pSpawners[i] = emiter;
            }
            
        }
	}

	// Update is called once per frame
	void Update () 
	{
		
	}

	void SpawnProjectiles(int id)
	{
        // The integer Random.Range excludes its maximum, so the value is 0 to 99. Exactly 70 of
        // those values fire, a 70 percent chance per marker.
        if (Random.Range(0, 100) < 70)
        {
            GameObject projectile = Instantiate(ProjectileBase, pSpawners[id].position, pSpawners[id].rotation) as GameObject;
            projectile.GetComponent<ProjectilePegasus>().horizontal = horizontal;
            if (horizontal)
            {
                projectile.GetComponent<ProjectilePegasus>().izquierda = this.hacia_la_izquierda;
            }
            else
            {
                projectile.GetComponent<ProjectilePegasus>().izquierda = this.hacia_arriba;
            }
            // With zero delay, the shot moves from its first physics step.
            projectile.GetComponent<ProjectilePegasus>().SpawnTime = 0;
            projectile.GetComponent<ProjectilePegasus>().Velocity = ProjectileVelocity;
        }
        else
        {
            Debug.Log("Projectile no launched");
        }
	}

	void OnTriggerEnter(Collider other)
	{
        if (other.gameObject.tag == "PegasusProyectileLauncher")
        {
            // Names 1 to 4 select emitter slots 0 to 3; any other name fires nothing.
            if (other.gameObject.transform.name.CompareTo("1") == 0)
            {
                SpawnProjectiles(0);
            }
            else if (other.gameObject.transform.name.CompareTo("2") == 0)
            {
                SpawnProjectiles(1);
            }
            else if (other.gameObject.transform.name.CompareTo("3") == 0)
            {
                SpawnProjectiles(2);
            }
            else if (other.gameObject.transform.name.CompareTo("4") == 0)
            {
                SpawnProjectiles(3);
            }
            
        }
	}
}
