// Stand-in for Unity's UnityEngine.Animator (nothing animates): the triggers set are kept as state.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        HashSet<string> m_Triggers;

        public void SetTrigger(string name) { (m_Triggers ??= new HashSet<string>()).Add(name); }

        public void ResetTrigger(string name) { m_Triggers?.Remove(name); }
    }
}
