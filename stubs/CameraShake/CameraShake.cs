// Stand-in for Thinksquirrel's CameraShake: keeps the shake's timing on the game clock; nothing is drawn or moved.
using UnityEngine;

namespace ThinksquirrelSoftware.Utilities
{
    public class CameraShake : MonoBehaviour
    {
        const float DefaultDuration = 0.5f;

        // Seconds a shake lasts; the first active CameraShake in the scene gives it, else 0.5 s.
        public float shakeDuration = DefaultDuration;

        static float shakeStart = -1f;
        static float shakeEnd = -1f;

        // From Shake() until the shake's time has passed on Time.time.
        public static bool isShaking
        {
            get { return Time.time >= shakeStart && Time.time < shakeEnd; }
        }

        public static void Shake()
        {
            CameraShake settings = (CameraShake)FindObjectOfType(typeof(CameraShake));
            float duration = settings != null ? settings.shakeDuration : DefaultDuration;
            shakeStart = Time.time;
            shakeEnd = Time.time + duration;
        }
    }
}
