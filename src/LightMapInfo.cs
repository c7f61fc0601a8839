/*
 * Stores a lightmap index and tiling offset and applies them to the MeshRenderer in Awake;
 * UpdateInfo copies the renderer's current values back into the fields.
 */
using UnityEngine;

public class LightMapInfo : MonoBehaviour 
{
	public Vector4 offset =new Vector4();
	public int Index=-1;

	void Awake()
	{
		//custom initialization
		GetComponent<MeshRenderer>().lightmapIndex=Index; 
		GetComponent<MeshRenderer>().lightmapTilingOffset=offset;
	}

	void UpdateInfo()
	{
		Index=GetComponent<MeshRenderer>().lightmapIndex;
		offset=GetComponent<MeshRenderer>().lightmapTilingOffset;
	}
}
