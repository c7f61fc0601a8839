/*
 * On every physics step, turns this object so its forward axis points at Target.
 */
using UnityEngine;

public class TitanFollow : MonoBehaviour 
{
	
	public GameObject Target;
	
	void Start()
	{
		
	}
	
	void FixedUpdate () 
	{	
		transform.forward= Target.transform.position- transform.position;
	}
}
