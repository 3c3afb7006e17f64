// Stand-in for Unity's UnityEditor.Events.UnityEventTools: wires a scene's listener as the inspector does (a persistent call).
using UnityEngine.Events;

namespace UnityEditor.Events
{
    public static class UnityEventTools
    {

        public static void AddPersistentListener<T0>(UnityEvent<T0> unityEvent, UnityAction<T0> call) { Add(unityEvent, call); }

        public static void AddVoidPersistentListener(UnityEventBase unityEvent, UnityAction call) { Add(unityEvent, call); }

        static void Add(UnityEventBase unityEvent, System.Delegate call)
        {
            if (!(call.Target is UnityEngine.Object target))
                throw new System.ArgumentException("a persistent listener's target must be a UnityEngine.Object");
            // Only the target and the method name are kept, not the argument mode that Unity
            // records.
            unityEvent.m_PersistentCalls.Add(new PersistentCall { target = target, methodName = call.Method.Name });
        }
    }
}
