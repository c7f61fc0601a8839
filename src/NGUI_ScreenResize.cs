using UnityEngine;

public class NGUI_ScreenResize : MonoBehaviour {

	
	public Vector3 newSize;
	
	
	public float iPadScreenWidth = 1024;
	public float iPadScreenHeight = 768;
	// Use this for initialization
	void Start () {
	
	
		// Scales relative to a 1024x768 reference; a 2048x1536 screen gives a scale of 2, 2, 1.
		newSize = new Vector3( Screen.width / iPadScreenWidth, Screen.height / iPadScreenHeight, 1	);
		
			
		transform.localScale = newSize;
		
	}
	
	// Update is called once per frame
	void Update () {
		
		
		
		
		
	}
}
