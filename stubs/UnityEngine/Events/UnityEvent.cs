// Stand-in for UnityEngine.Events (no Unity here): UnityEvent/UnityAction with real multicast of runtime listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        protected List<Delegate> m_Listeners = new List<Delegate>();

        protected void Add(Delegate call)
        {
            if (call != null) m_Listeners.Add(call);
        }

        protected void Remove(Delegate call)
        {
            m_Listeners.RemoveAll(d => d.Equals(call));
        }

        public void RemoveAllListeners()
        {
            m_Listeners.Clear();
        }

        // Runs every listener on a copy of the list; one throwing listener is logged and the others still run.
        protected void Each<TDelegate>(Action<TDelegate> run) where TDelegate : Delegate
        {
            foreach (Delegate d in m_Listeners.ToArray())
            {
                try { run((TDelegate)d); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);
        public void Invoke() => Each<UnityAction>(a => a());
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void RemoveListener(UnityAction<T0> call) => Remove(call);
        public void Invoke(T0 arg0) => Each<UnityAction<T0>>(a => a(arg0));
    }
}
