// Stand-in for Camera Path's CameraPathBezier: the path through the control points under its object, taken as
// straight lines between the points (no curves).
using UnityEngine;

public class CameraPathBezier : MonoBehaviour
{
    // The control point's place along the path, 0..1, by distance along the lines through the points in order.
    public float GetPathPercentageAtPoint(CameraPathBezierControlPoint point)
    {
        CameraPathBezierControlPoint[] points = GetComponentsInChildren<CameraPathBezierControlPoint>();
        float total = Length(points);
        if (points.Length < 2 || total <= 0f) return 0f;
        float distance = 0f;
        for (int i = 0; i < points.Length; i++)
        {
            if (i > 0) distance += Vector3.Distance(points[i - 1].transform.position, points[i].transform.position);
            if (points[i] == point) return distance / total;
        }
        return 0f;
    }

    // Position and rotation at a 0..1 place along the path; false if there are no points.
    internal bool Sample(float percentage, out Vector3 position, out Quaternion rotation)
    {
        CameraPathBezierControlPoint[] points = GetComponentsInChildren<CameraPathBezierControlPoint>();
        position = Vector3.zero;
        rotation = Quaternion.identity;
        if (points.Length == 0) return false;
        Transform last = points[points.Length - 1].transform;
        position = last.position;
        rotation = last.rotation;
        float target = Mathf.Clamp01(percentage) * Length(points);
        float distance = 0f;
        for (int i = 1; i < points.Length; i++)
        {
            Transform a = points[i - 1].transform, b = points[i].transform;
            float segment = Vector3.Distance(a.position, b.position);
            if (distance + segment >= target)
            {
                float t = segment > 0f ? (target - distance) / segment : 0f;
                position = Vector3.Lerp(a.position, b.position, t);
                rotation = Quaternion.Slerp(a.rotation, b.rotation, t);
                return true;
            }
            distance += segment;
        }
        return true;
    }

    static float Length(CameraPathBezierControlPoint[] points)
    {
        float total = 0f;
        for (int i = 1; i < points.Length; i++)
            total += Vector3.Distance(points[i - 1].transform.position, points[i].transform.position);
        return total;
    }
}
