/*
 * Forwards presses on this object to the TapButton set as father.
 */
using UnityEngine;

public class OnHoverChild : MonoBehaviour {
	
	public TapButton father;

	void OnPress(bool isOver)
	{
		father.OnPress(isOver);
	}
}
