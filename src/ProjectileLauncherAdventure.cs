/*
 * Fires one volley of ProjectileAdventure rocks the first time the player enters its trigger, then
 * disables itself. Each emmiters row maps to a child Emmiter0, Emmiter1 and so on under
 * emiters_parent, with x the rock count and y the delay step. Every rock receives this launcher,
 * the direction settings and the speed. The launch sound starts with the volley and is stopped by
 * ProjectileLaunched, which each rock calls when it appears.
 */
using UnityEngine;

public class ProjectileLauncherAdventure : MonoBehaviour 
{
	public GameObject ProjectileBase;
	public float ProjectileVelocity;
    public Transform emiters_parent;
    public bool horizontal = true;
    public bool hacia_la_izquierda = true;
    public bool hacia_arriba;

	public FxEmitter emitter;
	public Vector2[] emmiters;
	private Transform[] pSpawners;
	// Use this for initialization
	void Start () 
	{
		// At most four entries; inactive emitter children leave a null slot, and that row fires
		// nothing.
		pSpawners = new Transform[4];
        for (int i = 0; i < emmiters.Length; i++)
        {
            Transform emiter = emiters_parent.transform.Find("Emmiter" + i);
            if(emiter.gameObject.activeInHierarchy)
            {
                pSpawners[i] = emiter;
            }
            
        }
	}

	// Update is called once per frame
	void Update () 
	{
		
	}
	
	public void ProjectileLaunched()
	{
		GameManager.Instance.AudioManager.StopFX(emitter,"Lanzamiento", true);
	}
	
	void SpawnProjectiles()
	{
		GameManager.Instance.AudioManager.PlayFX(emitter,"Lanzamiento");
		
        for (int j = 0; j < emmiters.Length; j++)
        {
            if (!pSpawners[j])
            {
                continue;
            }
            int count = (int)emmiters[j].x;
            for (int i = 1; i <= count; i++)
            {
                GameObject projectile = Instantiate(ProjectileBase, pSpawners[j].position, pSpawners[j].rotation) as GameObject;
                projectile.GetComponent<ProjectileAdventure>().Launcher = this;
                projectile.GetComponent<ProjectileAdventure>().horizontal = horizontal;
                if (horizontal)
                {
                    projectile.GetComponent<ProjectileAdventure>().izquierda = this.hacia_la_izquierda;
                }
                else
                {
                    // For vertical flight, hacia_arriba goes into the rock's izquierda, so true
                    // makes the rock move along −y.
                    projectile.GetComponent<ProjectileAdventure>().izquierda = this.hacia_arriba;
                }

                // Rock i of a row waits y * i seconds, so the rocks of a row appear one after
                // another.
                projectile.GetComponent<ProjectileAdventure>().SpawnTime = emmiters[j].y * i;
                projectile.GetComponent<ProjectileAdventure>().Velocity = ProjectileVelocity;
            }
        }
	}
    
	
	void OnTriggerEnter(Collider other)
	{
        // Unity still sends trigger messages to a disabled MonoBehaviour. This check is what makes
        // the launcher fire only once after enabled is cleared below.
        if (!this.enabled) // Si este cmponente no esta habilitado no hagas nada.
        {
            return;
        }

		if(other.gameObject.tag == "Player")
		{
			SpawnProjectiles();
            this.enabled = false;
		}
	}
	
}
