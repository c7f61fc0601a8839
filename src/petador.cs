using UnityEngine;

public class petador : MonoBehaviour {

	Vector3 desfase;

	// Use this for initialization
	void Start () {
		desfase = Vector3.up * 0.001f;
	}
	
	// Update is called once per frame
	void Update () {
		// Alternates +0.001 and −0.001 each frame, so the object wobbles without drifting.
		transform.position += desfase;

		if (desfase.y > 0) {
			desfase.y *= -1;
		}
		else {
			desfase.y = Mathf.Abs( desfase.y);
		}
	}
}
