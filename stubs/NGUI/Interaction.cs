// Stand-in for NGUI 3.5's input side (UIButton, UIButtonKeys, UIPlaySound, UICamera), written from the game's calls; clicks come as OnClick messages, the arrow keys and the pad's stick as OnKey.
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

// Links to the buttons the arrow keys and the pad's stick move the selection to; UICamera sends the arrow as OnKey to
// the selected object. A disabled one keeps the selection.
public class UIButtonKeys : MonoBehaviour
{
    public UIButtonKeys selectOnUp;
    public UIButtonKeys selectOnDown;
    public UIButtonKeys selectOnLeft;
    public UIButtonKeys selectOnRight;

    void OnKey(KeyCode key)
    {
        if (!enabled) return;
        UIButtonKeys next = key == KeyCode.UpArrow ? selectOnUp : key == KeyCode.DownArrow ? selectOnDown : key == KeyCode.LeftArrow ? selectOnLeft : selectOnRight;
        if (next != null) UICamera.selectedObject = next.gameObject;
    }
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

    // The first UICamera to update handles the keys and the pad for all of them.
    static UICamera mKeyHandler;

    // The pad's Vertical and Horizontal as last read (1, 0 or -1), so a push held moves once.
    int mVertical;
    int mHorizontal;

    // Each frame an arrow key pressed, or the Vertical or Horizontal axis pushed past 0.75, sends OnKey with that
    // arrow to the selected object. Then the UI cameras cast a ray at the pointer (the first touch, else the mouse);
    // the first one that hits something gives lastHit, so UI in front blocks what lies behind it.
    void Update()
    {
        if (mKeyHandler == null) mKeyHandler = this;
        if (mKeyHandler == this)
        {
            int vertical = GetDirection(KeyCode.UpArrow, KeyCode.DownArrow) + GetDirection("Vertical", ref mVertical);
            int horizontal = GetDirection(KeyCode.RightArrow, KeyCode.LeftArrow) + GetDirection("Horizontal", ref mHorizontal);
            if (vertical != 0) Notify(vertical > 0 ? KeyCode.UpArrow : KeyCode.DownArrow);
            if (horizontal != 0) Notify(horizontal > 0 ? KeyCode.RightArrow : KeyCode.LeftArrow);
        }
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

    static int GetDirection(KeyCode up, KeyCode down)
    {
        if (Input.GetKeyDown(up)) return 1;
        if (Input.GetKeyDown(down)) return -1;
        return 0;
    }

    static int GetDirection(string axis, ref int last)
    {
        float value = Input.GetAxis(axis);
        int direction = value > 0.75f ? 1 : value < -0.75f ? -1 : 0;
        if (direction == last) return 0;
        last = direction;
        return direction;
    }

    static void Notify(KeyCode key)
    {
        if (mSelected != null && mSelected.activeInHierarchy) mSelected.SendMessage("OnKey", key, SendMessageOptions.DontRequireReceiver);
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
