// The host's side of the engine stand-in: what Unity's player would do around the game's scripts. It registers
// scenes and resources, builds objects as a scene load does, runs frames, presses input, and reports what the game
// logged or threw. Nothing in the game's scripts calls it.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class EngineHost
    {
        public static readonly List<Exception> Errors = new List<Exception>();
        public static readonly List<string> Log = new List<string>();
        public static readonly List<string> GuiText = new List<string>();
        internal static readonly HashSet<string> guiClicks = new HashSet<string>();

        // Echo what the game logs to the console.
        public static bool EchoLog { get; set; }

        internal static void Write(string kind, object message)
        {
            string line = kind + ": " + message;
            if (Log.Count > 2000) Log.RemoveRange(0, 1000);
            Log.Add(line);
            if (EchoLog) Console.WriteLine(line);
        }

        // ---- scenes and resources ----

        // The first scene registered is build index 0.
        public static void RegisterScene(string name, Action build)
        {
            if (!Engine.sceneNames.Contains(name)) Engine.sceneNames.Add(name);
            Engine.scenes[name] = build;
        }

        // What Resources.Load(path) returns; the factory runs once, and what it creates is an asset, outside the scene.
        public static void RegisterResource(string path, Func<Object> create)
        {
            Engine.resourceFactories[path] = create;
            Engine.resources.Remove(path);
        }

        // Loads a scene at once, as the player loads its first scene.
        public static void LoadScene(string name)
        {
            Engine.LoadScene(name);
        }

        // Objects built inside get Awake and OnEnable when the build ends, after their fields are set, as in a scene load.
        public static void Construct(Action build)
        {
            Engine.Construct(build);
        }

        public static AnimationClip AnimationClip(string name, float length, WrapMode wrapMode = WrapMode.Once)
        {
            return new AnimationClip { name = name, m_Length = length, m_WrapMode = wrapMode };
        }

        public static AudioClip AudioClip(string name, float length)
        {
            return new AudioClip { name = name, m_Length = length };
        }

        // ---- time ----

        public static void Frame()
        {
            GuiText.Clear();
            Engine.Frame();
            guiClicks.Clear();
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++) Frame();
        }

        // Runs as many frames as the given real seconds take.
        public static void RunSeconds(float seconds)
        {
            RunFrames(Mathf.CeilToInt(seconds / Time.FrameStep - 1e-3f));
        }

        // ---- input ----

        public static void PressKey(KeyCode key) { Input.keys.Press(key); }
        public static void ReleaseKey(KeyCode key) { Input.keys.Release(key); }
        public static void PressButton(string name) { Input.buttons.Press(name); }
        public static void ReleaseButton(string name) { Input.buttons.Release(name); }
        public static void PressMouse(int button) { Input.mouseButtons.Press(button); }
        public static void ReleaseMouse(int button) { Input.mouseButtons.Release(button); }

        // A press now and its release one frame later.
        public static void TapKey(KeyCode key)
        {
            PressKey(key);
            Frame();
            ReleaseKey(key);
        }

        public static void TapButton(string name)
        {
            PressButton(name);
            Frame();
            ReleaseButton(name);
        }

        public static void SetAxis(string name, float value)
        {
            Input.axes[name] = value;
        }

        public static void SetMousePosition(Vector3 position)
        {
            Input.s_MousePosition = position;
        }

        public static void Touch(Vector2 position, TouchPhase phase)
        {
            Input.touchList.Add(new Touch { position = position, phase = phase });
        }

        // GUILayout.Button with this text reports a click during the next frame.
        public static void ClickGui(string text)
        {
            guiClicks.Add(text);
        }

        // ---- the application ----

        public static string DataPath
        {
            get { return Application.dataPath; }
            set
            {
                Application.dataPath = value;
                Application.persistentDataPath = Path.Combine(value, "Persistent");
            }
        }

        public static SystemLanguage SystemLanguage
        {
            get { return Application.systemLanguage; }
            set { Application.systemLanguage = value; }
        }

        public static bool QuitRequested
        {
            get { return Application.quitRequested; }
        }

        public static void Focus(bool focused)
        {
            Engine.SendToAll("OnApplicationFocus", focused, true);
        }

        public static void Quit()
        {
            Engine.SendToAll("OnApplicationQuit", null, false);
        }

        // Clears every object, scene, resource, input and clock, for the next run.
        public static void Reset()
        {
            Engine.Reset();
            Physics.Reset();
            Input.Reset();
            Time.Reset();
            Application.s_LoadedLevelName = string.Empty;
            Application.s_LoadedLevel = -1;
            Application.quitRequested = false;
            Errors.Clear();
            Log.Clear();
            GuiText.Clear();
            guiClicks.Clear();
        }
    }
}
