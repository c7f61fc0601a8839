/*
 * At Start, sets the background's scale to the screen size in pixels.
 */
using UnityEngine;

public class NGUITest : MonoBehaviour
{
	public GameObject background;
	
	// Use this for initialization
	void Start () 
	{
		background.transform.localScale = new Vector3(Screen.width, Screen.height, 0);
		
	}
	
}
