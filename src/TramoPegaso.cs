/*
 * Measures a level segment from its size marker for TramoManager, and in the editor sends
 * UpdateInfo to itself and its children when the inspector flag is ticked.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TramoPegaso : MonoBehaviour {

    public Transform tamanyo_tramo;

    public bool UpdateInfo = false;

    [HideInInspector]
    public float half_tramo;

    [HideInInspector]
    public float offset_tramo;

    void Awake()
    {
    }

    public void Inicializar()
    {
        transform.position = Vector3.zero;
        // Example: a marker x scale of 20 gives 10.
        half_tramo = tamanyo_tramo.localScale.x * 0.5f;
        offset_tramo = tamanyo_tramo.localPosition.x;
    }

    void Update()
    {
        if (UpdateInfo && Application.isEditor)
        {
            UpdateInfo = false;
            BroadcastMessage("UpdateInfo");
        }
    }

}
