// Stand-in for NGUI 3.5's EventDelegate (a callback or a target's method by name, kept in lists), written from the game's calls.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    // What a scene or prefab holds: the target and the name of its method.
    [SerializeField] MonoBehaviour mTarget;
    [SerializeField] string mMethodName;

    // Set when the delegate was made from a callback, or once the method has been looked up.
    [NonSerialized] Callback mCallback;
    [NonSerialized] MethodInfo mMethod;

    public EventDelegate(Callback call)
    {
        mCallback = call;
        if (call != null && call.Target is MonoBehaviour)
        {
            mTarget = (MonoBehaviour)call.Target;
            mMethodName = call.Method.Name;
        }
    }

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        mTarget = target;
        mMethodName = methodName;
    }

    // Calls the callback or the target's method; does nothing when the target has been destroyed.
    // Returns whether something was called.
    public bool Execute()
    {
        if (!ReferenceEquals(mTarget, null) && mTarget == null) return false;
        if (mCallback != null)
        {
            mCallback();
            return true;
        }
        if (mTarget == null || string.IsNullOrEmpty(mMethodName)) return false;
        if (mMethod == null || !mMethod.DeclaringType.IsInstanceOfType(mTarget)) mMethod = FindMethod(mTarget.GetType(), mMethodName);
        if (mMethod == null)
        {
            Debug.LogError("EventDelegate: " + mTarget.GetType().Name + " has no method " + mMethodName + "()");
            return false;
        }
        try
        {
            mMethod.Invoke(mTarget, null);
        }
        catch (TargetInvocationException e)
        {
            ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw();
        }
        return true;
    }

    static MethodInfo FindMethod(Type type, string name)
    {
        for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
        {
            foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (m.Name == name && m.GetParameters().Length == 0 && !m.IsGenericMethodDefinition) return m;
        }
        return null;
    }

    bool SameAs(EventDelegate other)
    {
        if (other == null) return false;
        if (mCallback != null || other.mCallback != null)
            return mCallback != null && other.mCallback != null && mCallback.Equals(other.mCallback);
        return ReferenceEquals(mTarget, other.mTarget) && mMethodName == other.mMethodName;
    }

    // Adds the delegate unless the list already holds an equal one.
    public static void Add(List<EventDelegate> list, EventDelegate ev)
    {
        if (list == null || ev == null) return;
        foreach (EventDelegate existing in list)
            if (ev.SameAs(existing)) return;
        list.Add(ev);
    }

    public static void Add(List<EventDelegate> list, Callback callback)
    {
        if (callback == null) return;
        Add(list, new EventDelegate(callback));
    }

    // Runs every delegate in the list; the list may change while it runs.
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        foreach (EventDelegate ev in list.ToArray())
            if (ev != null) ev.Execute();
    }
}
