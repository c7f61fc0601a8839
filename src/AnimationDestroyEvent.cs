using UnityEngine;

/// <summary>
/// Lets an animation event destroy its own object.
/// </summary>
public class AnimationDestroyEvent : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void DestroySelft()
	{
		Destroy (this.gameObject);
	}
}
