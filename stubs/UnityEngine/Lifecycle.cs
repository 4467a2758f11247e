// Stand-in for Unity's engine (UnityEngine core module): script messages, coroutines, Invoke and Destroy. Not Unity; see README.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Finds and runs the messages Unity sends to scripts, by reflection; the most derived declaration only.</summary>
    internal static class Lifecycle
    {
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        static readonly List<(MonoBehaviour target, string method, double due)> invokes = new List<(MonoBehaviour, string, double)>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly ConcurrentDictionary<(Type, string), MethodInfo> methods = new ConcurrentDictionary<(Type, string), MethodInfo>();

        internal static void Clear()
        {
            Behaviours.Clear();
            invokes.Clear();
            pendingDestroy.Clear();
        }

        internal static MethodInfo Find(Type type, string name)
            => methods.GetOrAdd((type, name), key =>
            {
                for (var t = key.Item1; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    var found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == key.Item2 && m.GetParameters().Length <= 1)
                        .OrderBy(m => m.GetParameters().Length).FirstOrDefault();
                    if (found != null) return found;
                }
                return null;
            });

        /// <summary>Runs a message if the script has it; an exception is logged, never thrown, as in Unity.</summary>
        internal static bool Call(MonoBehaviour target, string name, object argument = null) => Call(target, name, argument, out _);

        internal static bool Call(MonoBehaviour target, string name, object argument, out object result)
        {
            result = null;
            var method = Find(target.GetType(), name);
            if (method == null) return false;
            try
            {
                result = method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            return true;
        }

        /// <summary>Awake, then OnEnable when enabled, for a script whose GameObject is active.</summary>
        internal static void Wake(MonoBehaviour behaviour)
        {
            if (!behaviour.m_Awake)
            {
                behaviour.m_Awake = true;
                Behaviours.Add(behaviour);
                Call(behaviour, "Awake");
            }
            if (behaviour.enabled && behaviour.gameObject.activeInHierarchy && !behaviour.m_Destroyed && !behaviour.m_Live)
            {
                behaviour.m_Live = true;
                Call(behaviour, "OnEnable");
            }
        }

        internal static void Disable(MonoBehaviour behaviour)
        {
            if (!behaviour.m_Live) return;
            behaviour.m_Live = false;
            Call(behaviour, "OnDisable");
        }

        internal static void HierarchyChanged(GameObject go, bool wasActive)
        {
            var now = go.activeInHierarchy;
            if (now == wasActive) return;
            if (now) Activate(go); else Deactivate(go);
        }

        static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (var behaviour in go.GetComponents<MonoBehaviour>())
                if (!behaviour.m_Destroyed && go.activeInHierarchy)
                    Wake(behaviour);
            foreach (var child in go.transform.m_Children.ToArray())
                if (child.gameObject.m_ActiveSelf)
                    Activate(child.gameObject);
        }

        static void Deactivate(GameObject go)
        {
            foreach (var behaviour in go.GetComponents<MonoBehaviour>())
            {
                Coroutine.StopAll(behaviour);
                Disable(behaviour);
            }
            foreach (var child in go.transform.m_Children.ToArray())
                if (child.gameObject.m_ActiveSelf)
                    Deactivate(child.gameObject);
        }

        internal static void Invoke(MonoBehaviour target, string method, float delay)
            => invokes.Add((target, method, Time.m_Time + delay));

        internal static void RunInvokes()
        {
            var due = invokes.Where(i => i.due <= Time.m_Time + 1e-6).ToList();
            invokes.RemoveAll(i => due.Contains(i));
            foreach (var (target, method, _) in due)
                if (target)
                    Call(target, method);
        }

        internal static void DestroyLater(Object obj)
        {
            if (obj) pendingDestroy.Add(obj);
        }

        internal static void RunPendingDestroys()
        {
            var batch = pendingDestroy.ToArray();
            pendingDestroy.Clear();
            foreach (var obj in batch)
                DestroyNow(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            switch (obj)
            {
                case GameObject go:
                    if (go.activeInHierarchy) Deactivate(go);
                    var all = go.GetComponentsInChildren<Component>(true);
                    foreach (var t in go.GetComponentsInChildren<Transform>(true)) t.gameObject.m_Dying = true;
                    foreach (var behaviour in all.OfType<MonoBehaviour>())
                        if (behaviour.m_Awake) Call(behaviour, "OnDestroy");
                    foreach (var component in all) Forget(component);
                    foreach (var t in all.OfType<Transform>()) t.gameObject.m_Destroyed = true;
                    go.transform.SetParentRaw(null);
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not permitted.");
                    break;
                case Component component:
                    if (component is MonoBehaviour mb && mb.m_Awake)
                    {
                        Disable(mb);
                        Call(mb, "OnDestroy");
                    }
                    Forget(component);
                    component.gameObject.m_Components.Remove(component);
                    break;
                default:
                    obj.m_Destroyed = true;
                    break;
            }
        }

        static void Forget(Component component)
        {
            component.m_Destroyed = true;
            if (component is MonoBehaviour behaviour)
            {
                Coroutine.StopAll(behaviour);
                Behaviours.Remove(behaviour);
            }
        }

        internal static void RunStarts()
        {
            foreach (var behaviour in Behaviours.ToArray())
            {
                if (behaviour.m_Started || !behaviour.isActiveAndEnabled) continue;
                behaviour.m_Started = true;
                if (Call(behaviour, "Start", null, out var result) && result is IEnumerator routine)
                    behaviour.StartCoroutine(routine);
            }
        }

        internal static void RunMessage(string message)
        {
            foreach (var behaviour in Behaviours.ToArray())
                if (behaviour.m_Started && behaviour.isActiveAndEnabled)
                    Call(behaviour, message);
        }
    }

    /// <summary>A running coroutine: nested IEnumerators run first; yield null waits a frame.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        static readonly List<Coroutine> running = new List<Coroutine>();

        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        Coroutine waitingOn;
        bool endOfFrame;
        int steppedAt;
        internal bool done;

        Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine(owner, routine);
            running.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (var c in running.Where(c => c.owner == (object)owner).ToArray())
                c.Finish();
        }

        internal static void Clear() => running.Clear();

        void Finish()
        {
            done = true;
            running.Remove(this);
        }

        void Step()
        {
            steppedAt = Time.frameCount;
            while (!done)
            {
                var top = stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish();
                    return;
                }
                if (!moved)
                {
                    stack.Pop();
                    if (stack.Count == 0) Finish();
                    continue;
                }
                switch (top.Current)
                {
                    case IEnumerator nested: stack.Push(nested); continue;
                    case Coroutine other: waitingOn = other; return;
                    case WaitForEndOfFrame _: endOfFrame = true; return;
                    default: return;
                }
            }
        }

        /// <summary>The frame's coroutine step, or with endOfFrame the step after rendering.</summary>
        internal static void RunAll(bool atEndOfFrame)
        {
            foreach (var c in running.ToArray())
            {
                if (c.done || c.endOfFrame != atEndOfFrame) continue;
                if (!atEndOfFrame && (c.steppedAt == Time.frameCount || (c.waitingOn != null && !c.waitingOn.done))) continue;
                c.waitingOn = null;
                c.endOfFrame = false;
                c.Step();
            }
        }
    }
}
