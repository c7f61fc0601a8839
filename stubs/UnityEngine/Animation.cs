// Stand-in for Unity's legacy Animation and the Mecanim Animator (Unity 4 API). No clips or controllers exist here:
// legacy clips play for their length (one second when the host did not add the clip), and the Animator keeps its
// parameters and the state last given to Play or reached by CrossFade, whose normalized time runs with the clock.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Each Animation keeps one state per name and advances it in EngineUpdate by deltaTime times
    /// speed, looping, clamping or halting it by wrap mode; the Animator keeps one current and one
    /// next state, both advanced the same way until the transition ends.
    /// </summary>
    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Loop = 2,
        PingPong = 4,
        ClampForever = 8
    }

    public class AnimationClip : Object
    {
        [SerializeField] internal float m_Length = 1f;
        [SerializeField] internal WrapMode m_WrapMode = WrapMode.Once;
        internal float sampledTime;

        public float length
        {
            get { return m_Length; }
        }

        public WrapMode wrapMode
        {
            get { return m_WrapMode; }
            set { m_WrapMode = value; }
        }
    }

    public sealed class AnimationState
    {
        internal bool playing;

        public string name { get; internal set; }
        public AnimationClip clip { get; internal set; }
        public float time { get; set; }
        public float speed { get; set; } = 1f;
        public WrapMode wrapMode { get; set; }

        public float length
        {
            get { return clip == null ? 1f : clip.length; }
        }

        public float normalizedTime
        {
            get { return time / length; }
            set { time = value * length; }
        }

        public bool enabled
        {
            get { return playing; }
            set { playing = value; }
        }
    }

    public class Animation : Behaviour
    {
        [SerializeField] AnimationClip m_Clip;
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        public AnimationClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; }
        }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState s in states.Values)
                    if (s.playing) return true;
                return false;
            }
        }

        public AnimationState this[string name]
        {
            get { return State(name); }
        }

        AnimationState State(string name)
        {
            AnimationState state;
            if (states.TryGetValue(name, out state)) return state;
            // Any name gets a state here, with a new one-second clip when it is not the
            // component's clip; in Unity the indexer gives null for a name with no clip, and
            // Play(name) returns false, where this stub returns true.
            AnimationClip found = m_Clip != null && m_Clip.name == name ? m_Clip : null;
            if (found == null)
            {
                found = new AnimationClip();
                found.name = name;
            }
            state = new AnimationState { name = name, clip = found, wrapMode = found.wrapMode };
            states[name] = state;
            return state;
        }

        public bool Play()
        {
            return m_Clip != null && Play(m_Clip.name);
        }

        // Plays the named clip from where its state stands, stopping the others.
        public bool Play(string animation)
        {
            AnimationState state = State(animation);
            foreach (AnimationState other in states.Values)
                if (other != state) Halt(other);
            state.playing = true;
            return true;
        }

        public bool IsPlaying(string name)
        {
            AnimationState state;
            return states.TryGetValue(name, out state) && state.playing;
        }

        public void Stop()
        {
            foreach (AnimationState s in states.Values) Halt(s);
        }

        public void Stop(string name)
        {
            AnimationState state;
            if (states.TryGetValue(name, out state)) Halt(state);
        }

        public void Rewind()
        {
            foreach (AnimationState s in states.Values) s.time = 0f;
        }

        public void Rewind(string name)
        {
            State(name).time = 0f;
        }

        static void Halt(AnimationState s)
        {
            s.playing = false;
            s.time = 0f;
        }

        internal override void EngineUpdate(float deltaTime, float unscaledDeltaTime)
        {
            if (!m_Enabled) return;
            foreach (AnimationState s in new List<AnimationState>(states.Values))
            {
                if (!s.playing) continue;
                s.time += deltaTime * s.speed;
                if (s.wrapMode == WrapMode.Loop)
                {
                    s.time = Mathf.Repeat(s.time, s.length);
                }
                else if (s.wrapMode == WrapMode.ClampForever)
                {
                    s.time = Mathf.Clamp(s.time, 0f, s.length);
                }
                else if ((s.speed >= 0f && s.time >= s.length) || (s.speed < 0f && s.time <= 0f))
                {
                    Halt(s);
                }
            }
        }
    }

    public struct AnimatorStateInfo
    {
        public int nameHash { get; internal set; }
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        int stateHash;
        float stateTime;
        int nextHash;
        float nextTime;
        float transitionLeft;

        public float speed { get; set; } = 1f;
        public Vector3 lookAtPosition { get; private set; }
        public float lookAtWeight { get; private set; }

        // No avatar or controller exists here, so there is no root motion.
        public bool hasRootMotion
        {
            get { return false; }
        }

        public static int StringToHash(string name)
        {
            // FNV-1a over the UTF-8 bytes: any stable hash serves, since only this engine compares them.
            uint hash = 2166136261;
            foreach (byte b in Encoding.UTF8.GetBytes(name))
            {
                hash ^= b;
                hash *= 16777619;
            }
            return (int)hash;
        }

        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { bool v; return bools.TryGetValue(name, out v) && v; }
        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { float v; return floats.TryGetValue(name, out v) ? v : 0f; }
        public void SetInteger(string name, int value) { ints[name] = value; }
        public int GetInteger(string name) { int v; return ints.TryGetValue(name, out v) ? v : 0; }

        // A trigger stays set: no transition here consumes it.
        public void SetTrigger(string name) { bools[name] = true; }

        public void SetLookAtPosition(Vector3 lookAtPosition) { this.lookAtPosition = lookAtPosition; }
        public void SetLookAtWeight(float weight) { lookAtWeight = weight; }

        static int StateHash(string stateName)
        {
            return StringToHash(stateName.Contains(".") ? stateName : "Base Layer." + stateName);
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            int hash = StateHash(stateName);
            if (hash != stateHash || !float.IsNegativeInfinity(normalizedTime))
                stateTime = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
            stateHash = hash;
            transitionLeft = 0f;
        }

        // The host's stand-in for a controller transition: for transitionDuration seconds the layer is in
        // transition with stateName as its next state, which then becomes the current one.
        public void CrossFade(string stateName, float transitionDuration, int layer = -1)
        {
            nextHash = StateHash(stateName);
            nextTime = 0f;
            transitionLeft = transitionDuration;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            // The layer index is ignored and length is fixed at 1, unlike Unity, where each layer
            // has its own state and length is the state's duration in seconds.
            return new AnimatorStateInfo { nameHash = stateHash, normalizedTime = stateTime, length = 1f };
        }

        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex)
        {
            return IsInTransition(layerIndex) ? new AnimatorStateInfo { nameHash = nextHash, normalizedTime = nextTime, length = 1f } : new AnimatorStateInfo();
        }

        public bool IsInTransition(int layerIndex)
        {
            return transitionLeft > 0f;
        }

        internal override void EngineUpdate(float deltaTime, float unscaledDeltaTime)
        {
            if (!m_Enabled) return;
            stateTime += deltaTime * speed;
            if (transitionLeft <= 0f) return;
            nextTime += deltaTime * speed;
            transitionLeft -= deltaTime * speed;
            if (transitionLeft > 0f) return;
            stateHash = nextHash;
            stateTime = nextTime;
        }
    }
}
