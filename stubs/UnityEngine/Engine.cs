// Stand-in for the Unity engine's runtime: the scene's objects, the MonoBehaviour life cycle, the player loop,
// messages by name, coroutines, Invoke, destroy and instantiate, scene loading and resources. The host drives it
// through EngineHost.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Engine keeps the scene's objects and components in static lists and drives them from Frame.
    /// After any async scene load, Frame runs starts, fixed steps with physics, Update, invokes,
    /// coroutines, built-in component updates, LateUpdate, OnGUI, end-of-frame coroutines, queued
    /// destroys and a pending scene load, in that order. Objects made inside Construct stay pending
    /// until the outermost build ends, and then get Awake and OnEnable together. Messages are found
    /// and called by method name through reflection, with lookups cached. Reset clears all this
    /// state between runs.
    /// </summary>
    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly List<GameObject> pendingObjects = new List<GameObject>();
        static readonly List<Component> pendingComponents = new List<Component>();
        static readonly Dictionary<string, Type> typesByName = new Dictionary<string, Type>();
        static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();

        internal static readonly List<string> sceneNames = new List<string>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, Func<Object>> resourceFactories = new Dictionary<string, Func<Object>>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();

        static int constructing;
        static int assetMode;
        static bool inEndOfFrame;
        static string pendingLevel;
        static AsyncOperation pendingLevelOperation;
        static float fixedAccumulator;

        sealed class InvokeEntry
        {
            public MonoBehaviour owner;
            public string method;
            public float due;
            public float repeat;
        }

        // ---- objects and components ----

        internal static void RegisterGameObject(GameObject go)
        {
            go.isAsset = assetMode > 0;
            Transform t = new Transform();
            t.m_GameObject = go;
            go.m_Transform = t;
            go.components.Add(t);
            if (go.isAsset) return;
            objects.Add(go);
            if (constructing > 0)
            {
                go.pending = true;
                pendingObjects.Add(go);
            }
            else
            {
                go.wasActive = go.activeInHierarchy;
            }
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            return objects.ToArray();
        }

        internal static IEnumerable<Object> FindActive(Type type)
        {
            foreach (Component c in components.ToArray())
                if (type.IsInstanceOfType(c) && !c.destroyed && c.gameObject.activeInHierarchy) yield return c;
            if (type == typeof(GameObject))
                foreach (GameObject go in objects.ToArray())
                    if (go.activeInHierarchy) yield return go;
        }

        internal static Type FindComponentType(string name)
        {
            Type found;
            if (typesByName.TryGetValue(name, out found)) return found;
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = assembly.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types; }
                foreach (Type t in types)
                {
                    if (t != null && t.Name == name && typeof(Component).IsAssignableFrom(t))
                    {
                        typesByName[name] = t;
                        return t;
                    }
                }
            }
            return null;
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type == typeof(Transform))
            {
                Debug.LogError("AddComponent: " + type.Name + " can't be added");
                return null;
            }
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (required.m_Type0 != null && go.GetComponent(required.m_Type0) == null) AddComponent(go, required.m_Type0);

            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = go;
            go.components.Add(c);
            if (go.isAsset) return c;
            components.Add(c);
            if (constructing > 0 || go.pending) pendingComponents.Add(c);
            else if (go.wasActive) ActivateComponent(c as MonoBehaviour);
            return c;
        }

        // ---- life cycle ----

        internal static void Construct(Action build)
        {
            constructing++;
            try
            {
                build();
            }
            finally
            {
                constructing--;
                if (constructing == 0) FinishConstruction();
            }
        }

        static void FinishConstruction()
        {
            List<GameObject> created = new List<GameObject>(pendingObjects);
            List<Component> added = new List<Component>(pendingComponents);
            pendingObjects.Clear();
            pendingComponents.Clear();
            foreach (GameObject go in created) go.pending = false;
            List<GameObject> owners = new List<GameObject>(created);
            foreach (Component c in added)
                if (!owners.Contains(c.gameObject)) owners.Add(c.gameObject);
            foreach (GameObject go in owners)
            {
                if (go.destroyed || go.isAsset) continue;
                bool active = go.activeInHierarchy;
                go.wasActive = active;
                if (active) ActivateObject(go);
            }
        }

        static void ActivateObject(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!go.wasActive || go.destroyed) return;
                ActivateComponent(c as MonoBehaviour);
            }
        }

        static void ActivateComponent(MonoBehaviour mb)
        {
            if (mb == null || mb.destroyed) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            if (!mb.destroyed && mb.m_Enabled && !mb.enableSent && mb.gameObject.wasActive)
            {
                mb.enableSent = true;
                Call(mb, "OnEnable");
            }
        }

        static void DeactivateObject(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null) continue;
                if (mb.enableSent)
                {
                    mb.enableSent = false;
                    Call(mb, "OnDisable");
                }
                StopCoroutines(mb, null, null);
            }
        }

        // Sends Awake/OnEnable or OnDisable to every object below root whose state in the hierarchy changed.
        internal static void RefreshActivation(GameObject root)
        {
            if (root == null || root.isAsset) return;
            List<GameObject> subtree = new List<GameObject>();
            Collect(root.transform, subtree);
            foreach (GameObject go in subtree)
            {
                if (go.pending || go.destroyed) continue;
                bool active = go.activeInHierarchy;
                if (active == go.wasActive) continue;
                go.wasActive = active;
                if (active) ActivateObject(go);
                else DeactivateObject(go);
            }
        }

        static void Collect(Transform t, List<GameObject> list)
        {
            list.Add(t.gameObject);
            foreach (Transform child in t.children.ToArray()) Collect(child, list);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb == null || mb.destroyed || !mb.awoken || !mb.gameObject.wasActive) return;
            if (mb.m_Enabled && !mb.enableSent)
            {
                mb.enableSent = true;
                Call(mb, "OnEnable");
            }
            else if (!mb.m_Enabled && mb.enableSent)
            {
                mb.enableSent = false;
                Call(mb, "OnDisable");
            }
        }

        static bool Runs(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.m_Enabled && mb.awoken && mb.gameObject.wasActive && !mb.gameObject.pending;
        }

        // ---- destroy ----

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                DestroyGameObject(go);
                return;
            }
            Component c = obj as Component;
            if (c != null)
            {
                // Destroying a Transform here destroys its whole GameObject, while Unity refuses
                // and logs an error instead.
                if (c is Transform)
                {
                    DestroyGameObject(c.gameObject);
                    return;
                }
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null)
                {
                    if (mb.enableSent)
                    {
                        mb.enableSent = false;
                        Call(mb, "OnDisable");
                    }
                    StopCoroutines(mb, null, null);
                    CancelInvoke(mb, null);
                    if (mb.awoken) Call(mb, "OnDestroy");
                }
                c.gameObject.components.Remove(c);
                components.Remove(c);
                c.destroyed = true;
                return;
            }
            obj.destroyed = true;
        }

        static void DestroyGameObject(GameObject go)
        {
            if (go.destroyed) return;
            List<GameObject> subtree = new List<GameObject>();
            Collect(go.transform, subtree);
            foreach (GameObject g in subtree)
                if (g.wasActive && !g.isAsset) DeactivateObject(g);
            foreach (GameObject g in subtree)
            {
                foreach (Component c in g.components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null)
                    {
                        CancelInvoke(mb, null);
                        if (mb.awoken && !g.isAsset) Call(mb, "OnDestroy");
                    }
                }
            }
            if (go.transform.m_Parent != null) go.transform.m_Parent.children.Remove(go.transform);
            go.transform.m_Parent = null;
            foreach (GameObject g in subtree)
            {
                g.destroyed = true;
                g.wasActive = false;
                foreach (Component c in g.components)
                {
                    c.destroyed = true;
                    components.Remove(c);
                }
                objects.Remove(g);
            }
        }

        // ---- instantiate ----

        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            if (ReferenceEquals(original, null) || original.destroyed)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject;
            if (source == null && original is Component) source = ((Component)original).gameObject;
            if (source == null) return CloneAsset(original);

            Dictionary<Object, Object> map = new Dictionary<Object, Object>(new ReferenceComparer());
            GameObject clone = null;
            int savedAssetMode = assetMode;
            assetMode = 0;
            try
            {
                Construct(() =>
                {
                    clone = CloneTree(source, null, map);
                    clone.name = source.name + "(Clone)";
                    clone.transform.m_LocalPosition = position ?? source.transform.position;
                    clone.transform.m_LocalRotation = rotation ?? source.transform.rotation;
                    clone.transform.m_LocalScale = source.transform.localScale;
                    foreach (KeyValuePair<Object, Object> pair in map)
                        if (pair.Key is Component && !(pair.Key is Transform))
                            CopyFields(pair.Key, pair.Value, map, 0);
                });
            }
            finally
            {
                assetMode = savedAssetMode;
            }
            Object result;
            map.TryGetValue(original, out result);
            return result;
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.m_ActiveSelf = source.m_ActiveSelf;
            map[source] = copy;
            map[source.transform] = copy.transform;
            if (parent != null)
            {
                copy.transform.m_Parent = parent;
                parent.children.Add(copy.transform);
            }
            copy.transform.m_LocalPosition = source.transform.m_LocalPosition;
            copy.transform.m_LocalRotation = source.transform.m_LocalRotation;
            copy.transform.m_LocalScale = source.transform.m_LocalScale;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                Component componentCopy = (Component)Activator.CreateInstance(c.GetType(), true);
                componentCopy.m_GameObject = copy;
                copy.components.Add(componentCopy);
                components.Add(componentCopy);
                pendingComponents.Add(componentCopy);
                map[c] = componentCopy;
            }
            foreach (Transform child in source.transform.children)
                CloneTree(child.gameObject, copy.transform, map);
            return copy;
        }

        static Object CloneAsset(Object original)
        {
            Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
            CopyFields(original, copy, new Dictionary<Object, Object>(new ReferenceComparer()), 0);
            copy.name = original.name + "(Clone)";
            return copy;
        }

        // Copies what Unity serializes: public fields and [SerializeField] fields, references inside the
        // copied tree pointing at the copies.
        static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            for (Type t = from.GetType(); t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsSerialized(f)) continue;
                    f.SetValue(to, CloneValue(f.GetValue(from), map, depth));
                }
            }
        }

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
            if (typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
        }

        static object CloneValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum) return value;
            Object unityObject = value as Object;
            if (!ReferenceEquals(unityObject, null))
            {
                Object mapped;
                return map.TryGetValue(unityObject, out mapped) ? mapped : value;
            }
            if (depth > 10) return value;
            Type type = value.GetType();
            if (type.IsArray)
            {
                Array source = (Array)value;
                Array copy = Array.CreateInstance(type.GetElementType(), source.Length);
                for (int i = 0; i < source.Length; i++) copy.SetValue(CloneValue(source.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList source = (IList)value;
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in source) copy.Add(CloneValue(item, map, depth + 1));
                return copy;
            }
            if (type.IsValueType || type.IsSerializable)
            {
                object copy = type.IsValueType ? value : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
                CopyFields(value, copy, map, depth + 1);
                return copy;
            }
            return value;
        }

        sealed class ReferenceComparer : IEqualityComparer<Object>
        {
            public bool Equals(Object x, Object y) { return ReferenceEquals(x, y); }
            public int GetHashCode(Object o) { return o.GetInstanceID(); }
        }

        // ---- messages ----

        static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + "::" + name;
            MethodInfo found;
            if (methodCache.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null) break;
            }
            methodCache[key] = found;
            return found;
        }

        internal static bool HasMethod(Component c, string name)
        {
            return FindMethod(c.GetType(), name) != null;
        }

        // Calls a method by name as Unity's messages do; a returned IEnumerator runs as a coroutine.
        internal static bool Call(Component target, string method, object arg = null, bool hasArg = false)
        {
            MethodInfo m = FindMethod(target.GetType(), method);
            if (m == null) return false;
            object result;
            try
            {
                ParameterInfo[] parameters = m.GetParameters();
                object[] args = parameters.Length == 0 ? null : new object[] { hasArg ? arg : DefaultOf(parameters[0].ParameterType) };
                result = m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException ?? e);
                return true;
            }
            catch (ArgumentException e)
            {
                Report(e);
                return true;
            }
            IEnumerator routine = result as IEnumerator;
            MonoBehaviour mb = target as MonoBehaviour;
            if (routine != null && mb != null && !mb.destroyed) StartCoroutine(mb, routine, method);
            return true;
        }

        static object DefaultOf(Type t)
        {
            return t.IsValueType ? Activator.CreateInstance(t) : null;
        }

        internal static void Report(Exception e)
        {
            EngineHost.Errors.Add(e);
            Debug.LogException(e);
        }

        internal static void SendMessage(GameObject go, string method, object arg, bool hasArg, SendMessageOptions options)
        {
            bool received = false;
            if (go.activeInHierarchy)
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour && !c.destroyed && Call(c, method, arg, hasArg)) received = true;
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + method + " has no receiver!");
        }

        internal static void BroadcastMessage(GameObject go, string method, object arg, bool hasArg, SendMessageOptions options)
        {
            List<GameObject> subtree = new List<GameObject>();
            Collect(go.transform, subtree);
            bool received = false;
            foreach (GameObject g in subtree)
            {
                if (!g.activeInHierarchy) continue;
                foreach (Component c in g.components.ToArray())
                    if (c is MonoBehaviour && !c.destroyed && Call(c, method, arg, hasArg)) received = true;
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + method + " has no receiver!");
        }

        internal static void SendToAll(string method, object arg, bool hasArg)
        {
            foreach (Component c in components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb.destroyed && mb.gameObject.wasActive) Call(mb, method, arg, hasArg);
            }
        }

        // ---- coroutines ----

        internal static IEnumerator CallForRoutine(MonoBehaviour owner, string method, object value)
        {
            MethodInfo m = FindMethod(owner.GetType(), method);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) return null;
            object[] args = m.GetParameters().Length == 0 ? null : new object[] { value };
            try
            {
                return (IEnumerator)m.Invoke(owner, args);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException ?? e);
                return null;
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (routine == null) return null;
            if (!owner.gameObject.wasActive)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(owner, routine, name);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, string name, IEnumerator routine)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.owner != owner) continue;
                // Unity's rule: a name only stops coroutines that were started by that name.
                if (name != null && co.methodName != name) continue;
                if (routine != null && !ReferenceEquals(co.routine, routine)) continue;
                co.done = true;
                coroutines.Remove(co);
            }
        }

        static void Step(Coroutine co)
        {
            bool more;
            try
            {
                more = co.routine.MoveNext();
            }
            catch (Exception e)
            {
                Report(e);
                more = false;
            }
            if (co.done) return;
            if (!more)
            {
                co.done = true;
                coroutines.Remove(co);
                return;
            }
            co.Wait(co.routine.Current, inEndOfFrame);
        }

        static void RunCoroutines(bool endOfFrame)
        {
            inEndOfFrame = endOfFrame;
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.gameObject.wasActive)
                {
                    co.done = true;
                    coroutines.Remove(co);
                    continue;
                }
                if (co.Ready(endOfFrame)) Step(co);
            }
            inEndOfFrame = false;
        }

        // ---- invoke ----

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            invokes.Add(new InvokeEntry { owner = owner, method = method, due = Time.time + time, repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(e => e.owner == owner && (method == null || e.method == method));
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry e in invokes.ToArray())
            {
                if (!invokes.Contains(e)) continue;
                if (e.owner.destroyed)
                {
                    invokes.Remove(e);
                    continue;
                }
                if (Time.time + 1e-4f < e.due) continue;
                if (e.repeat > 0f) e.due += e.repeat;
                else invokes.Remove(e);
                // A method name that isn't found is skipped without a message, while Unity logs
                // that the invoked method couldn't be called.
                Call(e.owner, e.method);
            }
        }

        // ---- the player loop ----

        internal static void Frame()
        {
            Time.BeginFrame();
            Input.BeginFrame();
            if (pendingLevelOperation != null)
            {
                AsyncOperation op = pendingLevelOperation;
                string level = pendingLevel;
                pendingLevelOperation = null;
                pendingLevel = null;
                LoadScene(level);
                op.m_IsDone = true;
            }
            if (Time.timeScale > 0f)
            {
                RunStarts();
                fixedAccumulator += Time.deltaTime;
                int steps = 0;
                // At most 20 fixed steps run per frame, and any time left over stays in the
                // accumulator for later frames; Unity limits the catch-up with
                // Time.maximumDeltaTime instead.
                while (fixedAccumulator + 1e-6f >= Time.fixedDeltaTime && steps < 20)
                {
                    fixedAccumulator -= Time.fixedDeltaTime;
                    steps++;
                    Time.inFixedStep = true;
                    try
                    {
                        ForEachRunning("FixedUpdate");
                        Physics.Step(Time.fixedDeltaTime);
                    }
                    finally
                    {
                        Time.inFixedStep = false;
                    }
                }
            }
            RunStarts();
            ForEachRunning("Update");
            RunInvokes();
            RunCoroutines(false);
            foreach (Component c in components.ToArray())
                if (!c.destroyed && c.gameObject.wasActive) c.EngineUpdate(Time.deltaTime, Time.unscaledDeltaTime);
            Renderer.UpdateVisibility();
            ForEachRunning("LateUpdate");
            RunGUI();
            RunCoroutines(true);
            RunDestroys();
            if (pendingLevel != null && pendingLevelOperation == null)
            {
                string level = pendingLevel;
                pendingLevel = null;
                LoadScene(level);
            }
            Input.EndFrame();
        }

        static void RunStarts()
        {
            foreach (Component c in components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.started || !Runs(mb) || DestroyedThisFrame(mb)) continue;
                mb.started = true;
                Call(mb, "Start");
            }
        }

        // Unity's rule: a component whose object (or a parent) was destroyed before it started never starts.
        static bool DestroyedThisFrame(MonoBehaviour mb)
        {
            foreach (KeyValuePair<Object, float> entry in destroyQueue)
            {
                if (Time.time + 1e-4f < entry.Value) continue;
                GameObject go = entry.Key as GameObject;
                if (ReferenceEquals(entry.Key, mb) || (go != null && mb.transform.IsChildOf(go.transform))) return true;
            }
            return false;
        }

        static void ForEachRunning(string method)
        {
            foreach (Component c in components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && mb.started && Runs(mb)) Call(mb, method);
            }
        }

        static void RunGUI()
        {
            List<MonoBehaviour> guis = new List<MonoBehaviour>();
            foreach (Component c in components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && mb.started && Runs(mb) && HasMethod(mb, "OnGUI")) guis.Add(mb);
            }
            if (guis.Count == 0) return;
            foreach (Event e in Event.FrameEvents())
            {
                Event.current = e;
                foreach (MonoBehaviour mb in guis)
                    if (Runs(mb)) Call(mb, "OnGUI");
            }
            Event.current = null;
        }

        static void RunDestroys()
        {
            foreach (KeyValuePair<Object, float> entry in destroyQueue.ToArray())
            {
                if (Time.time + 1e-4f < entry.Value) continue;
                destroyQueue.Remove(entry);
                DestroyNow(entry.Key);
            }
        }

        // ---- scenes and resources ----

        internal static void RequestLoad(string level)
        {
            pendingLevel = level;
            pendingLevelOperation = null;
        }

        internal static AsyncOperation RequestLoadAsync(string level)
        {
            pendingLevel = level;
            pendingLevelOperation = new AsyncOperation();
            return pendingLevelOperation;
        }

        internal static void LoadScene(string level)
        {
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.transform.m_Parent == null && !go.keepOnLoad) DestroyNow(go);
            Application.s_LoadedLevelName = level;
            Application.s_LoadedLevel = sceneNames.IndexOf(level);
            Action build;
            // A name with no registered scene, including the null from an out-of-range LoadLevel
            // index, still clears the current scene, builds nothing and sets loadedLevel to -1.
            // Unity instead logs that the level couldn't be loaded and keeps the current scene.
            if (level != null && scenes.TryGetValue(level, out build)) Construct(build);
            SendToAll("OnLevelWasLoaded", Application.s_LoadedLevel, true);
        }

        internal static Object LoadResource(string path, Type type)
        {
            Object found;
            if (resources.TryGetValue(path, out found) && found && (type == null || type.IsInstanceOfType(found))) return found;
            Func<Object> factory;
            if (resourceFactories.TryGetValue(path, out factory))
            {
                assetMode++;
                try { found = factory(); }
                finally { assetMode--; }
            }
            else if (type != null && (typeof(AudioClip).IsAssignableFrom(type) || typeof(Texture).IsAssignableFrom(type) || type == typeof(GameObject) || type == typeof(Material)))
            {
                // With no factory registered, these four kinds of asset are made empty and named
                // after the last path segment; for example, a path ending in "Sounds/hit" gives
                // "hit". For a path with no asset, Unity's Resources.Load returns null.
                assetMode++;
                try
                {
                    found = type == typeof(GameObject) ? new GameObject() : (Object)Activator.CreateInstance(type, true);
                }
                finally { assetMode--; }
                found.name = path.Substring(path.LastIndexOf('/') + 1);
            }
            else
            {
                return null;
            }
            resources[path] = found;
            return type == null || type.IsInstanceOfType(found) ? found : null;
        }

        internal static void Reset()
        {
            foreach (GameObject go in objects.ToArray()) DestroyNow(go);
            objects.Clear();
            components.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            pendingObjects.Clear();
            pendingComponents.Clear();
            sceneNames.Clear();
            scenes.Clear();
            resourceFactories.Clear();
            resources.Clear();
            pendingLevel = null;
            pendingLevelOperation = null;
            fixedAccumulator = 0f;
            constructing = 0;
            assetMode = 0;
        }
    }
}
