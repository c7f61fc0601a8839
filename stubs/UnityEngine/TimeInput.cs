// Stand-in for UnityEngine.Time, Input, Touch, Event and KeyCode (Unity 4 API): a fixed frame step scaled by
// timeScale, and whatever input the host has pressed.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        internal const float FrameStep = 1f / 60f;
        static float s_TimeScale = 1f;
        internal static bool inFixedStep;

        public static int frameCount { get; internal set; }
        public static float time { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static float fixedDeltaTime { get; set; } = FrameStep;

        public static float deltaTime
        {
            get { return inFixedStep ? fixedDeltaTime : unscaledDeltaTime * s_TimeScale; }
        }

        public static float timeScale
        {
            get { return s_TimeScale; }
            set { s_TimeScale = value < 0f ? 0f : value; }
        }

        internal static void BeginFrame()
        {
            frameCount++;
            // Every frame lasts exactly FrameStep (1/60 s) in this stub, unlike Unity, where the
            // step is the measured frame time; realtimeSinceStartup also advances by this step
            // rather than by the real clock.
            unscaledDeltaTime = FrameStep;
            time += deltaTime;
            realtimeSinceStartup += FrameStep;
        }

        internal static void Reset()
        {
            frameCount = 0;
            time = 0f;
            unscaledDeltaTime = 0f;
            realtimeSinceStartup = 0f;
            s_TimeScale = 1f;
            fixedDeltaTime = FrameStep;
            inFixedStep = false;
        }
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    // Keys and buttons the host presses become "down" in the next frame, "held" until released, and "up" in the
    // frame after the release.
    internal sealed class PressState<T>
    {
        readonly HashSet<T> held = new HashSet<T>();
        readonly HashSet<T> down = new HashSet<T>();
        readonly HashSet<T> up = new HashSet<T>();
        readonly HashSet<T> pendingDown = new HashSet<T>();
        readonly HashSet<T> pendingUp = new HashSet<T>();

        public void Press(T key) { pendingDown.Add(key); }
        public void Release(T key) { pendingUp.Add(key); }
        public bool Held(T key) { return held.Contains(key); }
        public bool Down(T key) { return down.Contains(key); }
        public bool AnyDown { get { return down.Count > 0; } }
        public IEnumerable<T> DownNow { get { return down; } }

        public void BeginFrame()
        {
            down.Clear();
            up.Clear();
            foreach (T key in pendingUp)
                if (held.Contains(key) && !pendingDown.Contains(key)) up.Add(key);
            foreach (T key in up)
            {
                held.Remove(key);
                pendingUp.Remove(key);
            }
            foreach (T key in pendingDown)
                if (held.Add(key)) down.Add(key);
            pendingDown.Clear();
        }

        public void Clear()
        {
            held.Clear();
            down.Clear();
            up.Clear();
            pendingDown.Clear();
            pendingUp.Clear();
        }
    }

    public static class Input
    {
        internal static readonly PressState<KeyCode> keys = new PressState<KeyCode>();
        internal static readonly PressState<string> buttons = new PressState<string>();
        internal static readonly PressState<int> mouseButtons = new PressState<int>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static readonly List<Touch> touchList = new List<Touch>();
        internal static Vector3 s_MousePosition;
        static int resetFrame = -1;

        static bool Live { get { return resetFrame != Time.frameCount; } }

        public static bool GetKey(KeyCode key) { return Live && keys.Held(key); }
        public static bool GetKeyDown(KeyCode key) { return Live && keys.Down(key); }
        /// <summary>
        /// A button name that is not defined gives false in this stub, unlike Unity, which throws
        /// an ArgumentException for a button missing from the Input Manager.
        /// </summary>
        public static bool GetButton(string buttonName) { return Live && buttons.Held(buttonName); }
        public static bool GetButtonDown(string buttonName) { return Live && buttons.Down(buttonName); }
        public static bool GetMouseButton(int button) { return Live && mouseButtons.Held(button); }
        public static bool GetMouseButtonDown(int button) { return Live && mouseButtons.Down(button); }

        public static float GetAxis(string axisName)
        {
            float value;
            // An unknown axis name gives 0 in this stub, unlike Unity, which throws an
            // ArgumentException. The host's value is also returned as set, with none of the
            // sensitivity or gravity smoothing Unity applies to keyboard axes.
            return Live && axes.TryGetValue(axisName, out value) ? value : 0f;
        }

        public static bool anyKeyDown
        {
            get { return Live && (keys.AnyDown || buttons.AnyDown || mouseButtons.AnyDown); }
        }

        public static Vector3 mousePosition
        {
            get { return s_MousePosition; }
        }

        public static int touchCount
        {
            get { return Live ? touchList.Count : 0; }
        }

        public static Touch[] touches
        {
            get { return Live ? touchList.ToArray() : new Touch[0]; }
        }

        // Everything reads as released, and the axes as 0, for the rest of this frame.
        public static void ResetInputAxes()
        {
            resetFrame = Time.frameCount;
        }

        internal static void BeginFrame()
        {
            keys.BeginFrame();
            buttons.BeginFrame();
            mouseButtons.BeginFrame();
        }

        internal static void EndFrame()
        {
            for (int i = 0; i < touchList.Count; i++)
            {
                Touch t = touchList[i];
                if (t.phase == TouchPhase.Began) t.phase = TouchPhase.Stationary;
                touchList[i] = t;
            }
            touchList.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
        }

        internal static void Reset()
        {
            keys.Clear();
            buttons.Clear();
            mouseButtons.Clear();
            axes.Clear();
            touchList.Clear();
            s_MousePosition = Vector3.zero;
            resetFrame = -1;
        }
    }

    public enum EventType
    {
        MouseDown = 0,
        MouseUp = 1,
        KeyDown = 4,
        KeyUp = 5,
        Repaint = 7,
        Layout = 8
    }

    public sealed class Event
    {
        public static Event current { get; set; }

        public EventType type { get; set; }
        public KeyCode keyCode { get; set; }

        public bool isKey
        {
            get { return type == EventType.KeyDown || type == EventType.KeyUp; }
        }

        // OnGUI runs once for each key pressed this frame, then once more to repaint.
        internal static IEnumerable<Event> FrameEvents()
        {
            foreach (KeyCode key in new List<KeyCode>(Input.keys.DownNow))
                yield return new Event { type = EventType.KeyDown, keyCode = key };
            // Only KeyDown events and one Repaint are produced in this stub, unlike Unity, which
            // also sends a Layout event ahead of the others.
            yield return new Event { type = EventType.Repaint };
        }
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Pause = 19,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadEnter = 271,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        Insert = 277,
        Home = 278,
        End = 279,
        PageUp = 280,
        PageDown = 281,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303,
        LeftShift = 304,
        RightControl = 305,
        LeftControl = 306,
        RightAlt = 307,
        LeftAlt = 308,
        Mouse0 = 323, Mouse1, Mouse2,
        JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4,
        JoystickButton5, JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9
    }
}
