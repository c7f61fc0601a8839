using UnityEngine;

/// <summary>
/// Kept on the grunt; it has no behaviour the game calls.
/// </summary>
public class MeshChanger : MonoBehaviour
{
}
