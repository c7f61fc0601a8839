// Stand-in for the standard assets' Vignetting image effect: the settings a scene gives it; nothing is drawn.
using UnityEngine;

public class Vignetting : MonoBehaviour
{
    public float intensity;
    public float blur;
}
