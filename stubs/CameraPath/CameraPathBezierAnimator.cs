// Stand-in for Camera Path's CameraPathBezierAnimator: moves a target along a CameraPathBezier over pathTime seconds.
using UnityEngine;

public class CameraPathBezierAnimator : MonoBehaviour
{
    // Seconds for the whole path.
    public float pathTime = 10f;
    // The path to follow; when unset, the CameraPathBezier on this object.
    public CameraPathBezier bezier;
    // The object moved along the path.
    public Transform animationTarget;

    float current;
    bool playing;

    public bool isPlaying
    {
        get { return playing; }
    }

    public float percentage
    {
        get { return current; }
    }

    // Plays on from the current place, or from the start when the end was reached.
    public void Play()
    {
        if (current >= 1f) current = 0f;
        playing = true;
        MoveTarget();
    }

    // Jumps to a 0..1 place along the path and moves the target there.
    public void Seek(float value)
    {
        current = Mathf.Clamp01(value);
        MoveTarget();
    }

    void Update()
    {
        if (!playing) return;
        current = pathTime > 0f ? current + Time.deltaTime / pathTime : 1f;
        if (current >= 1f)
        {
            current = 1f;
            playing = false;
        }
        MoveTarget();
    }

    void MoveTarget()
    {
        CameraPathBezier path = bezier != null ? bezier : GetComponent<CameraPathBezier>();
        if (path == null || animationTarget == null) return;
        Vector3 position;
        Quaternion rotation;
        if (!path.Sample(current, out position, out rotation)) return;
        animationTarget.position = position;
        animationTarget.rotation = rotation;
    }
}
