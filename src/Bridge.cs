using UnityEngine;

/// <summary>
/// Bridge that spins about Z. Limit triggers call Is_Up and Is_Down to flip its direction, to stop
/// it, and to count its loops.
/// </summary>
public class Bridge : MonoBehaviour {
	
	// Velocidad a al estarse moviendo el puente
	public float speed=1;
	// Num de loops que se mueve 1 es ida y vuelta, -1 es infinito 
	public int num_loops=-1;
	
	public bool is_going_up=true; // si el puente sube de primeras o no
	public bool is_stooped=false; // si el puente se empieza parado
	public bool is_c;
	
	public bool step_by_step=true; // Un loop en tanto se pone a 1 (por defecto es asi para que funcione con los que ya tenia hechos antes de meter la variable)

	private int inverted = 1;
	
	// Reset Data
	private Quaternion initial_rotation;
	private int initial_num_loops;
	private bool initial_is_going_up;
	private bool initial_is_stooped;
	
	private LevelManager levelManager;

	void Start () 
	{
		if(is_c)
		{
			inverted = -1;
		}
		else
		{
			inverted = 1;
		}
		
		// Turns the inspector speed into degrees per second; with speed 1 the bridge turns 22.5
		// degrees each second.
		speed *= 22.5f;
		
		levelManager=FindObjectOfType(typeof(LevelManager)) as LevelManager;
		levelManager.RegisterGameObject(gameObject);

		initial_rotation=transform.rotation;
		initial_num_loops=num_loops;
		initial_is_going_up=is_going_up;
		initial_is_stooped=is_stooped;
	}
	
	public void ResetState()
	{
		transform.rotation  = initial_rotation;
		is_going_up = initial_is_going_up;
		is_stooped = initial_is_stooped;
		num_loops = initial_num_loops;
		
		levelManager.RegisterGameObject(gameObject);
	}
	
	void FixedUpdate () 
	{
		// num_loops -1 means it never stops; once the count runs out it becomes -2, and this check
		// fails, so the bridge stops moving.
		if(num_loops>=-1 && !is_stooped)
		{
			if(is_going_up)
			{
				transform.rotation = Quaternion.Euler(0,0,transform.rotation.eulerAngles.z - speed * Time.fixedDeltaTime * inverted);
			}
			else
			{
				transform.rotation = Quaternion.Euler(0,0,transform.rotation.eulerAngles.z + speed * Time.fixedDeltaTime * inverted);
			}
		}
	}
	
	public void Is_Up()
	{
		if(step_by_step)
		{
			is_stooped = true; //  Para al activarse
		}
		
		is_going_up = false; // bajar
		
		// Every limit hit spends one count, so a num_loops of 1 gives one hit before it reaches 0
		// and the next hit stops it.
		if(num_loops==0)
		{
			num_loops=-2;
		}
		else if(num_loops>-1)
		{
			num_loops--;
		}
	}
	
	public void Is_Down()
	{
		if(step_by_step)
		{
			is_stooped = true; // Para al activarse
		}
		
		is_going_up = true; // subir
		
		if(num_loops==0)
		{
			num_loops=-2;
		}
		else if(num_loops>-1)
		{
			num_loops--;
		}
	}
	
	public void Enable_()
	{
		is_stooped = false;
	}
	
	public void Disable_()
	{
		is_stooped = true;
	}
}
