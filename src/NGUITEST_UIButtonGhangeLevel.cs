/*
 * On click, records the reign and level on GameManager and then asks it to load that level.
 */
using UnityEngine;

public class NGUITEST_UIButtonGhangeLevel : MonoBehaviour
{
	public int level;
	public int reign;
	
	void OnClick()
	{
		GameManager.Instance.actual_level = level;
		GameManager.Instance.actual_reign = reign;
		
		GameManager.Instance.LoadLevel(reign, level);
	}
}
