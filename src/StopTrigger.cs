using UnityEngine;

public class StopTrigger : MonoBehaviour {

	private LevelManager levelManager;
	private CharController controller;
	private GameObject perseo;
	private Vector3 position;
	public GameObject animation_object;

	//Este "active" es para que no entre en el trigger más de una vez cuando el personaje venga caminando y pase por el punto
	private bool active = true; 

	// Use this for initialization
	void Start (){		
		controller = GameObject.FindGameObjectWithTag ("Player").GetComponent<CharController>();
		perseo = GameObject.FindGameObjectWithTag ("Player");
		levelManager = FindObjectOfType (typeof(LevelManager)) as LevelManager;
	}

	void OnTriggerEnter (Collider col) {	
		if (col.tag == "Player") {	
			// Recorded once per entry and restored in OnTriggerStay.
			position = perseo.transform.localPosition;
		}
	}

	void OnTriggerExit (Collider col) {	
		if (col.tag == "Player") {	
			// Re-arms the stop only once the character leaves, so after release it can walk on
			// without being stopped again.
			active = true;
		}
	}

	void OnTriggerStay (Collider col) {	
		if (col.tag == "Player" && active) {
			// Snapping back every physics step while active holds the character at the spot
			// recorded on entry.
			perseo.transform.localPosition = position;
			controller.RemoveControl ();	//quita el control

			if (Input.touchCount > 0 || InputVELDANIA.GetButtonDown( "Jump" ) || InputVELDANIA.GetButtonDown( "Attack" ) || Input.GetMouseButtonDown(0)) { //cualquier botón
				active = false;
				controller.GiveControl (); // da el control
				animation_object.SetActive(false);
			}
		} 
	}
}
