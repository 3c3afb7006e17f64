// Stand-in for Unity's UnityEngine.Events: UnityAction delegates, UnityEvent with runtime and inspector-wired listeners.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    // A listener wired in a scene, as Unity serializes it: target object and method name (Instantiate remaps target).
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] internal List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        [NonSerialized] List<Delegate> m_Calls;

        protected void AddCall(Delegate call) { (m_Calls ??= new List<Delegate>()).Add(call); }

        protected void RemoveCall(Delegate call) { m_Calls?.RemoveAll(c => c.Equals(call)); }

        // Persistent calls first (skipping destroyed targets), then runtime ones, over a snapshot as Unity does.
        protected List<Delegate> Calls(Type argType)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            var calls = new List<Delegate>();
            foreach (PersistentCall p in m_PersistentCalls)
            {
                if (p.target == null) continue;
                Type t = p.target.GetType();
                // No argument mode is stored for a persistent call. A method of that name with one
                // parameter of the event's type is therefore preferred over a parameterless one,
                // even when the listener was wired as void. Unity calls the form the listener was
                // wired with.
                MethodInfo m = argType == null ? null : t.GetMethod(p.methodName, flags, null, new[] { argType }, null);
                calls.Add(m != null
                    ? Delegate.CreateDelegate(typeof(UnityAction<>).MakeGenericType(argType), p.target, m)
                    : Delegate.CreateDelegate(typeof(UnityAction), p.target,
                        t.GetMethod(p.methodName, flags, null, Type.EmptyTypes, null) ?? throw new MissingMethodException(t.Name, p.methodName)));
            }
            if (m_Calls != null) calls.AddRange(m_Calls);
            return calls;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddCall(call); }

        public void RemoveListener(UnityAction call) { RemoveCall(call); }

        public void Invoke()
        {
            foreach (Delegate d in Calls(null)) ((UnityAction)d)();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddCall(call); }

        public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate d in Calls(typeof(T0)))
                if (d is UnityAction<T0> a) a(arg0);
                else ((UnityAction)d)();
        }
    }
}
