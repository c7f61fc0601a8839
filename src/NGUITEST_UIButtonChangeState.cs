/*
 * On click, sets the background sprite to ToBG and swaps the visible panel from stateFrom to
 * stateTo.
 */
using UnityEngine;

public class NGUITEST_UIButtonChangeState : MonoBehaviour
{
	public string ToBG;
	
	public GameObject background;
	
	public GameObject stateFrom;
	public GameObject stateTo;
	
	void OnClick()
	{	
		background.GetComponent<UISprite>().spriteName = ToBG;
		
		stateFrom.active = false;
		stateTo.active = true;
	}
}
