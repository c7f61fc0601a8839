/*
 * At Start, applies the stored position and scale to each target in order, stopping at the first
 * empty entry, so later entries are skipped.
 */
using UnityEngine;

public class NGUITEST_UILayout : MonoBehaviour
{
	public ItemLayout[] items = new ItemLayout[32];
	
	public struct ItemLayout
	{
		public Vector3 position, scale;
		public GameObject target;
	}
	
	void Start()
	{
		for(int i = 0; i < 32; i++)
		{
			if(items[i].target)
			{
				items[i].target.transform.position = items[i].position;

				items[i].target.transform.localScale = items[i].scale;
			}
			else
			{
				break;
			}
		}
	}
}
