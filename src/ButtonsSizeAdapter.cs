/*
 * Scales the buttons transform uniformly whenever the main camera's aspect ratio changes. Below
 * 16:10 it uses resizedSize, otherwise initialSize.
 */
using UnityEngine;

public class ButtonsSizeAdapter : MonoBehaviour {

	public Transform buttons;
	float lastScreenRatio = 0;

	public float initialSize = 0.664375f;
	public float resizedSize = 0.5f;
	float acceptedRatio = 16f/10f;

	// Update is called once per frame
	void Update () 
	{
		float currentScreenRatio = Camera.main.aspect;
		// Because lastScreenRatio starts at 0, the first frame applies a scale. After that, the
		// scale is set only on frames where the aspect changes.
		if(lastScreenRatio!=currentScreenRatio)
		{
			lastScreenRatio = currentScreenRatio;

			if(currentScreenRatio < acceptedRatio)
			{
				buttons.localScale = new Vector3(resizedSize,resizedSize,resizedSize);
			}else{
				buttons.localScale = new Vector3(initialSize,initialSize,initialSize);
			}
		}
		
	}
}
