/*
 * Trigger volume that, when any collider enters, calls the TitanManager action chosen by
 * TriggerType; CameraOverride is used only by SetCamera, and no collider is filtered out.
 */
using UnityEngine;

public class TitanTrigger : MonoBehaviour {

	public enum TitanTriggerTypes {
		AttachCamera,
		DetachCamera,
		SetCamera,
		StopPerseo
	}

	public TitanManager introManager;
	public TitanTriggerTypes TriggerType;
	public GameObject CameraOverride;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerEnter (Collider other) {
		switch (TriggerType) {
		case TitanTriggerTypes.AttachCamera:
			introManager.AttachCamera();
			break;
		case TitanTriggerTypes.DetachCamera:
			introManager.DetachCamera();
			break;
		case TitanTriggerTypes.SetCamera:
			introManager.OverrideCamera(CameraOverride);
			break;
		case TitanTriggerTypes.StopPerseo:
			introManager.StopPerseo();
			break;
		default:
			break;
		}
	}
}
