// Stand-in for Unity's audio, camera, rendering, particle and immediate-mode GUI types (Unity 4 API). Nothing is
// heard or drawn: sources play for their clip's length, cameras project with a plain perspective model, renderers
// know when a camera sees them, and GUI calls record their text for the host.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        [SerializeField] internal float m_Length = 1f;

        public float length
        {
            get { return m_Length; }
        }
    }

    public class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] float m_Volume = 1f;
        [SerializeField] float m_Pitch = 1f;
        [SerializeField] bool m_Loop;
        [SerializeField] float m_MinDistance = 1f;
        float m_Time;
        bool m_Playing;

        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public float pitch { get { return m_Pitch; } set { m_Pitch = value; } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public float minDistance { get { return m_MinDistance; } set { m_MinDistance = value; } }
        public bool isPlaying { get { return m_Playing; } }

        public float time
        {
            get { return m_Time; }
            set { m_Time = value; }
        }

        // A playing source starts its clip again; a paused one goes on from where it stood.
        public void Play()
        {
            if (m_Clip == null) return;
            if (m_Playing || m_Time >= m_Clip.length) m_Time = 0f;
            m_Playing = true;
        }

        public void Stop()
        {
            m_Playing = false;
            m_Time = 0f;
        }

        public void Pause()
        {
            m_Playing = false;
        }

        // Playback runs in real time, untouched by timeScale, as Unity's audio does.
        internal override void EngineUpdate(float deltaTime, float unscaledDeltaTime)
        {
            if (!m_Playing || m_Clip == null || !m_Enabled) return;
            m_Time += unscaledDeltaTime * Mathf.Abs(m_Pitch);
            if (m_Time < m_Clip.length) return;
            if (m_Loop) m_Time = Mathf.Repeat(m_Time, m_Clip.length);
            else
            {
                m_Playing = false;
                m_Time = 0f;
            }
        }
    }

    public class Camera : Behaviour
    {
        [SerializeField] float m_FieldOfView = 60f;
        [SerializeField] float m_NearClipPlane = 0.3f;
        [SerializeField] float m_FarClipPlane = 1000f;
        float m_Aspect = -1f;

        public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }
        public float nearClipPlane { get { return m_NearClipPlane; } set { m_NearClipPlane = value; } }
        public float farClipPlane { get { return m_FarClipPlane; } set { m_FarClipPlane = value; } }
        public float pixelWidth { get { return Screen.width; } }
        public float pixelHeight { get { return Screen.height; } }

        // Follows the screen until something sets it.
        public float aspect
        {
            get { return m_Aspect > 0f ? m_Aspect : (float)Screen.width / Screen.height; }
            set { m_Aspect = value; }
        }

        // The first enabled camera tagged "MainCamera" on an active object.
        public static Camera main
        {
            get
            {
                foreach (Object o in Engine.FindActive(typeof(Camera)))
                {
                    Camera c = (Camera)o;
                    if (c.enabled && c.CompareTag("MainCamera")) return c;
                }
                return null;
            }
        }

        internal static IEnumerable<Camera> Enabled()
        {
            foreach (Object o in Engine.FindActive(typeof(Camera)))
                if (((Camera)o).enabled) yield return (Camera)o;
        }

        float HalfHeight(float depth)
        {
            return Mathf.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad) * depth;
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float halfHeight = HalfHeight(position.z);
            float halfWidth = halfHeight * aspect;
            Vector3 local = new Vector3((position.x - 0.5f) * 2f * halfWidth, (position.y - 0.5f) * 2f * halfHeight, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfHeight = HalfHeight(local.z);
            if (Mathf.Abs(halfHeight) < 1e-6f) return new Vector3(0.5f, 0.5f, local.z);
            float halfWidth = halfHeight * aspect;
            return new Vector3(local.x / (2f * halfWidth) + 0.5f, local.y / (2f * halfHeight) + 0.5f, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z));
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        }

        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 origin = ViewportToWorldPoint(new Vector3(position.x, position.y, m_NearClipPlane));
            return new Ray(origin, origin - transform.position);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return ViewportPointToRay(new Vector3(position.x / pixelWidth, position.y / pixelHeight, 0f));
        }

        internal bool Sees(Vector3 point)
        {
            Vector3 v = WorldToViewportPoint(point);
            return v.z >= m_NearClipPlane && v.z <= m_FarClipPlane && v.x >= 0f && v.x <= 1f && v.y >= 0f && v.y <= 1f;
        }
    }

    public class Texture : Object
    {
        [SerializeField] internal int m_Width = 1;
        [SerializeField] internal int m_Height = 1;

        public virtual int width { get { return m_Width; } set { m_Width = value; } }
        public virtual int height { get { return m_Height; } set { m_Height = value; } }

        // There is no graphics device, so no native texture exists.
        public IntPtr GetNativeTexturePtr()
        {
            return IntPtr.Zero;
        }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            m_Width = width;
            m_Height = height;
        }
    }

    public class Material : Object
    {
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] Texture m_MainTexture;
        [SerializeField] Vector2 m_MainTextureOffset;
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        internal Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            m_Color = source.m_Color;
            m_MainTexture = source.m_MainTexture;
            m_MainTextureOffset = source.m_MainTextureOffset;
            foreach (KeyValuePair<string, Texture> t in source.textures) textures[t.Key] = t.Value;
        }

        public Color color { get { return m_Color; } set { m_Color = value; } }
        public Texture mainTexture { get { return m_MainTexture; } set { m_MainTexture = value; } }
        public Vector2 mainTextureOffset { get { return m_MainTextureOffset; } set { m_MainTextureOffset = value; } }

        public void SetTexture(string propertyName, Texture texture)
        {
            if (propertyName == "_MainTex") m_MainTexture = texture;
            textures[propertyName] = texture;
        }

        public Texture GetTexture(string propertyName)
        {
            Texture t;
            return textures.TryGetValue(propertyName, out t) ? t : (propertyName == "_MainTex" ? m_MainTexture : null);
        }
    }

    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material m_SharedMaterial;
        [SerializeField] int m_LightmapIndex = -1;
        [SerializeField] Vector4 m_LightmapTilingOffset = new Vector4(1f, 1f, 0f, 0f);
        Material m_Material;
        bool m_Visible;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isVisible { get { return m_Visible; } }
        public int lightmapIndex { get { return m_LightmapIndex; } set { m_LightmapIndex = value; } }
        public Vector4 lightmapTilingOffset { get { return m_LightmapTilingOffset; } set { m_LightmapTilingOffset = value; } }

        public Material sharedMaterial
        {
            get { return m_SharedMaterial; }
            set
            {
                m_SharedMaterial = value;
                m_Material = null;
            }
        }

        // The renderer's own copy of the shared material, made on first use as Unity does.
        public Material material
        {
            get
            {
                if (m_Material == null)
                {
                    m_Material = m_SharedMaterial == null ? new Material() : new Material(m_SharedMaterial);
                    if (m_SharedMaterial == null) m_SharedMaterial = m_Material;
                }
                return m_Material;
            }
            set
            {
                m_Material = value;
                m_SharedMaterial = value;
            }
        }

        // A renderer is visible while it is enabled and an enabled camera has its position in view.
        internal static void UpdateVisibility()
        {
            List<Camera> cameras = new List<Camera>(Camera.Enabled());
            foreach (Component c in Engine.components.ToArray())
            {
                Renderer r = c as Renderer;
                if (r == null || r.destroyed || !r.gameObject.wasActive) continue;
                bool visible = false;
                if (r.m_Enabled)
                    foreach (Camera cam in cameras)
                        if (cam.Sees(r.transform.position)) visible = true;
                if (visible == r.m_Visible) continue;
                r.m_Visible = visible;
                Engine.SendMessage(r.gameObject, visible ? "OnBecameVisible" : "OnBecameInvisible", null, false, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Light : Behaviour
    {
        [SerializeField] float m_Intensity = 1f;
        [SerializeField] Color m_Color = Color.white;

        public float intensity { get { return m_Intensity; } set { m_Intensity = value; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }
    }

    public enum ParticleSystemSimulationSpace
    {
        Local = 0,
        World = 1
    }

    public class ParticleSystem : Component
    {
        [SerializeField] float m_Duration = 5f;
        [SerializeField] bool m_Loop = true;
        [SerializeField] bool m_PlayOnAwake = true;
        [SerializeField] float m_StartLifetime = 5f;
        [SerializeField] float m_StartSize = 1f;
        [SerializeField] ParticleSystemSimulationSpace m_SimulationSpace;
        bool m_Playing;
        bool m_Begun;
        float m_Time;
        float m_AliveUntil = -1f;

        public float duration { get { return m_Duration; } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public float startLifetime { get { return m_StartLifetime; } set { m_StartLifetime = value; } }
        public float startSize { get { return m_StartSize; } set { m_StartSize = value; } }
        public ParticleSystemSimulationSpace simulationSpace { get { return m_SimulationSpace; } set { m_SimulationSpace = value; } }
        public bool isPlaying { get { return m_Playing; } }
        public float time { get { return m_Time; } }

        public void Play()
        {
            m_Begun = true;
            if (!m_Playing) m_Time = 0f;
            m_Playing = true;
        }

        // Emission stops; the particles already out live on for their lifetime.
        public void Stop()
        {
            m_Begun = true;
            if (m_Playing) m_AliveUntil = Time.time + m_StartLifetime;
            m_Playing = false;
        }

        public void Clear()
        {
            m_AliveUntil = -1f;
        }

        public bool IsAlive(bool withChildren)
        {
            if (m_Playing || Time.time < m_AliveUntil) return true;
            if (withChildren)
                foreach (ParticleSystem child in GetComponentsInChildren<ParticleSystem>())
                    if (child != this && child.IsAlive(false)) return true;
            return false;
        }

        internal override void EngineUpdate(float deltaTime, float unscaledDeltaTime)
        {
            if (!m_Begun && m_PlayOnAwake) Play();
            m_Begun = true;
            if (!m_Playing) return;
            m_Time += deltaTime;
            if (!m_Loop && m_Time >= m_Duration) Stop();
        }
    }

    public static class GeometryUtility
    {
        // The six planes of the camera's view, normals pointing inwards.
        public static Plane[] CalculateFrustumPlanes(Camera camera)
        {
            Vector3 eye = camera.transform.position;
            Vector3 forward = camera.transform.forward;
            float near = camera.nearClipPlane, far = camera.farClipPlane;
            Vector3 bottomLeft = camera.ViewportToWorldPoint(new Vector3(0f, 0f, far));
            Vector3 bottomRight = camera.ViewportToWorldPoint(new Vector3(1f, 0f, far));
            Vector3 topLeft = camera.ViewportToWorldPoint(new Vector3(0f, 1f, far));
            Vector3 topRight = camera.ViewportToWorldPoint(new Vector3(1f, 1f, far));
            return new[]
            {
                new Plane(Vector3.Cross(topLeft - eye, bottomLeft - eye).normalized, eye),
                new Plane(Vector3.Cross(bottomRight - eye, topRight - eye).normalized, eye),
                new Plane(Vector3.Cross(bottomLeft - eye, bottomRight - eye).normalized, eye),
                new Plane(Vector3.Cross(topRight - eye, topLeft - eye).normalized, eye),
                new Plane(forward, eye + forward * near),
                new Plane(-forward, eye + forward * far)
            };
        }

        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
        {
            foreach (Plane p in planes)
            {
                Vector3 n = p.normal;
                Vector3 farthest = new Vector3(
                    n.x >= 0f ? bounds.max.x : bounds.min.x,
                    n.y >= 0f ? bounds.max.y : bounds.min.y,
                    n.z >= 0f ? bounds.max.z : bounds.min.z);
                if (p.GetDistanceToPoint(farthest) < 0f) return false;
            }
            return true;
        }
    }

    public class GUIStyle
    {
        public string name { get; set; } = string.Empty;
    }

    public sealed class GUILayoutOption
    {
    }

    public class GUISkin : Object
    {
        [SerializeField] List<GUIStyle> m_CustomStyles = new List<GUIStyle>();

        public GUIStyle GetStyle(string styleName)
        {
            GUIStyle style = m_CustomStyles.Find(s => s.name == styleName);
            if (style == null)
            {
                style = new GUIStyle { name = styleName };
                m_CustomStyles.Add(style);
            }
            return style;
        }
    }

    // Immediate-mode GUI: nothing is drawn; the text of this frame's labels and buttons is kept for the host.
    public static class GUI
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawTexture(Rect position, Texture image)
        {
        }

        public static void Label(Rect position, string text, GUIStyle style)
        {
            EngineHost.GuiText.Add(text);
        }
    }

    public static class GUILayout
    {
        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void EndVertical() { }

        // There is no layout to hit with the mouse: a button reports the click the host made on its text.
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options)
        {
            EngineHost.GuiText.Add(text);
            return Event.current != null && Event.current.type == EventType.Repaint && EngineHost.guiClicks.Contains(text);
        }
    }
}
