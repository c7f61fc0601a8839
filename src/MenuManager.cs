/*
 * Plays the camera's default clip forward to enter the game, or in reverse for the menu.
 */
using UnityEngine;

public class MenuManager : MonoBehaviour {
	
	public string ngui_menu_scene;

	public Animation cameraAnimations;

	void Start ()
	{
	}

	public void cameraStartGame ()
	{		
		cameraAnimations [cameraAnimations.clip.name].speed = 1;
		cameraAnimations.Play ();
	}

	public void cameraMainMenu ()
	{		
		cameraAnimations [cameraAnimations.clip.name].speed = -1;
		// Starting at the clip length lets negative speed play it fully backwards.
		cameraAnimations [cameraAnimations.clip.name].time = cameraAnimations [cameraAnimations.clip.name].length;
		cameraAnimations.Play ();
		
	}
}
