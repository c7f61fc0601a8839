/*
 * On click, shows "Reign N" in the label and writes reingNumber into the first numberOfLevels
 * level buttons, which pass it to GameManager when clicked.
 */
using UnityEngine;

public class NGUITEST_UIButtonSelectReign : MonoBehaviour
{
	public static int numberOfLevels = 15;
	
	public GameObject label;
	public int reingNumber;
	public GameObject[] levelButtons = new GameObject[numberOfLevels];
	
	void OnClick()
	{
		label.GetComponent<UILabel>().text = "Reign " + reingNumber;
		
		for(int i = 0; i < numberOfLevels; i++)
		{
			levelButtons[i].GetComponent<NGUITEST_UIButtonGhangeLevel>().reign = reingNumber;
		}
	}
}
