// Stand-in for the standard assets' DepthOfFieldScatter image effect: the settings a scene gives it; nothing is drawn.
using UnityEngine;

public class DepthOfFieldScatter : MonoBehaviour
{
    public float focalLength;
    public float focalSize;
    public float aperture;
}
