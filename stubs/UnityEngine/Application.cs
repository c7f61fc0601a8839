// Stand-in for UnityEngine.Application, Screen, Resources, Debug, Gizmos, QualitySettings, RenderSettings and the
// script attributes (Unity 4 API). Scene loads and resources come from what the host registered (EngineHost).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Icelandic = 19, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, Unknown = 40, Hungarian = 18
    }

    public enum ThreadPriority
    {
        Low = 0,
        BelowNormal = 1,
        Normal = 2,
        High = 4
    }

    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    public static class Application
    {
        internal static string s_LoadedLevelName = string.Empty;
        internal static int s_LoadedLevel = -1;

        public static string dataPath { get; internal set; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "unity-data");
        public static string persistentDataPath { get; internal set; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "unity-persistent");
        public static SystemLanguage systemLanguage { get; internal set; } = SystemLanguage.English;
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;
        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }
        public static string loadedLevelName { get { return s_LoadedLevelName; } }
        public static int loadedLevel { get { return s_LoadedLevel; } }

        // Set when the game asked to quit; the host reads it.
        public static bool quitRequested { get; internal set; }

        // The load happens at the end of this frame, as in Unity.
        public static void LoadLevel(string name)
        {
            Engine.RequestLoad(name);
        }

        public static void LoadLevel(int index)
        {
            Engine.RequestLoad(index >= 0 && index < Engine.sceneNames.Count ? Engine.sceneNames[index] : null);
        }

        // The operation is done on the next frame, when the scene has been loaded.
        public static AsyncOperation LoadLevelAsync(string levelName)
        {
            return Engine.RequestLoadAsync(levelName);
        }

        // As in Unity, the active behaviours get OnApplicationQuit once, before the host ends the run.
        public static void Quit()
        {
            if (!quitRequested) Engine.SendToAll("OnApplicationQuit", null, false);
            quitRequested = true;
        }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1280;
        public static int height { get; internal set; } = 720;
        public static bool fullScreen { get; set; }
        public static bool showCursor { get; set; } = true;

        public static Resolution[] resolutions { get; internal set; } =
        {
            new Resolution { width = 1024, height = 768 },
            new Resolution { width = 1280, height = 720 },
            new Resolution { width = 1920, height = 1080 }
        };

        /// <summary>
        /// The new size and mode apply at once, while Unity applies a resolution change only when
        /// the current frame ends.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            return Engine.LoadResource(path, null);
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            return Engine.LoadResource(path, systemTypeInstance);
        }

        /// <summary>
        /// Nothing is unloaded here, and the operation comes back already done, whereas Unity frees
        /// unreferenced assets over the following frames.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation { m_IsDone = true };
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            EngineHost.Write("Log", message);
        }

        /// <summary>
        /// The context object is ignored, while Unity uses it to point at that object in the
        /// editor.
        /// </summary>
        public static void Log(object message, Object context)
        {
            EngineHost.Write("Log", message);
        }

        public static void LogWarning(object message)
        {
            EngineHost.Write("Warning", message);
        }

        public static void LogError(object message)
        {
            EngineHost.Write("Error", message);
        }

        public static void LogException(Exception exception)
        {
            EngineHost.Write("Exception", exception);
        }

        // Debug lines are drawn in the editor's scene view, which does not exist here.
        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }
    }

    // Gizmos are drawn only in the editor's scene view, which does not exist here.
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawIcon(Vector3 center, string name) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
    }

    public static class QualitySettings
    {
        public static float shadowDistance { get; set; } = 150f;
    }

    public static class RenderSettings
    {
        public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;

        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }
    }
}

namespace UnityEngine.Internal
{
    // Marks API overloads left out of Unity's documentation; src only names the namespace.
    [AttributeUsage(AttributeTargets.All)]
    public sealed class ExcludeFromDocsAttribute : Attribute
    {
    }
}
