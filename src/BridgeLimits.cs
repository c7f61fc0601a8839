using UnityEngine;

/// <summary>
/// Trigger at one end of a bridge's turn, reacting only to its assigned Piece. The Bridge script is
/// expected on Piece's parent.
/// </summary>
public class BridgeLimits : MonoBehaviour {

	public Transform Piece;
	private Bridge bridge;
	
	public bool is_up=true;
	
	// Use this for initialization
	void Start () 
	{
		bridge = Piece.parent.GetComponent("Bridge") as Bridge;
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	
	void OnTriggerEnter(Collider target)
	{
		if(target != null && target.transform == Piece)
		{	
			if(is_up)
			{
				bridge.Is_Up();
			}
			else
			{
				bridge.Is_Down();
			}
		}
	}
}
