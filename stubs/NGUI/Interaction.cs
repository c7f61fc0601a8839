// Stand-in for NGUI 3.5's input side (UIButton, UIButtonKeys, UIPlaySound, UICamera), written from the game's calls; clicks come as OnClick messages.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();

    // A disabled button ignores clicks.
    void OnClick()
    {
        if (enabled) EventDelegate.Execute(onClick);
    }
}

// Only what the game reads; the game moves the selection itself.
public class UIButtonKeys : MonoBehaviour
{
    public UIButtonKeys selectOnUp;
    public UIButtonKeys selectOnDown;
}

public class UIPlaySound : MonoBehaviour
{
    public AudioClip audioClip;
    public float volume = 1f;
    public float pitch = 1f;

    void OnClick()
    {
        if (enabled) NGUITools.PlaySound(audioClip, volume, pitch);
    }
}

public class UICamera : MonoBehaviour
{
    static GameObject mSelected;

    // What the last UI raycast hit; the game reads and resets it.
    public static RaycastHit lastHit;
    static int mRaycastFrame = -1;

    // Changing it tells the old object OnSelect(false) and the new one OnSelect(true).
    public static GameObject selectedObject
    {
        get { return mSelected; }
        set
        {
            if (mSelected == value) return;
            GameObject old = mSelected;
            mSelected = value;
            if (old != null) old.SendMessage("OnSelect", false, SendMessageOptions.DontRequireReceiver);
            if (value != null) value.SendMessage("OnSelect", true, SendMessageOptions.DontRequireReceiver);
        }
    }

    // Each frame the UI cameras cast a ray at the pointer (the first touch, else the mouse); the first one that hits
    // something gives lastHit, so UI in front blocks what lies behind it.
    void Update()
    {
        if (mRaycastFrame != Time.frameCount)
        {
            mRaycastFrame = Time.frameCount;
            lastHit = new RaycastHit();
        }
        Camera cam = camera;
        if (cam == null || lastHit.collider != null) return;
        Vector3 pointer = Input.touchCount > 0 ? (Vector3)Input.touches[0].position : Input.mousePosition;
        RaycastHit hit;
        if (Physics.Raycast(cam.ScreenPointToRay(pointer), out hit)) lastHit = hit;
    }

    // The camera of the first active UICamera, else the main camera.
    public static Camera mainCamera
    {
        get
        {
            foreach (UICamera uc in FindObjectsOfType<UICamera>())
            {
                if (!uc.enabled) continue;
                Camera cam = uc.camera;
                if (cam != null) return cam;
            }
            return Camera.main;
        }
    }
}
