// Stand-in for Camera Path's CameraPathBezierControlPoint: a point of the path, placed as a child of the path object.
using UnityEngine;

public class CameraPathBezierControlPoint : MonoBehaviour
{
}
