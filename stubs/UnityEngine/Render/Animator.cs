// Stand-in for UnityEngine's Animator (no Unity here): bools and triggers kept (integers set but never read back), no state machine; host-declared events call SendMessage after a delay.
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object { }

    public class Animator : Behaviour
    {
        sealed class State
        {
            public Animator owner;
            public Dictionary<string, bool> bools = new Dictionary<string, bool>();
            public HashSet<string> triggers = new HashSet<string>();
            public List<string> declared = new List<string>();
            public List<(string key, float delay, string method)> events = new List<(string, float, string)>();
            public List<(float left, string method)> pending = new List<(float, string)>();

            // A cloned Animator (memberwise copy) gets its own copy of the parameters and the declared events.
            public State CopyFor(Animator a) => new State
            {
                owner = a, bools = new Dictionary<string, bool>(bools),
                declared = new List<string>(declared),
                events = new List<(string, float, string)>(events),
            };
        }

        State state;
        bool initialized;

        State S
        {
            get
            {
                if (state == null) state = new State { owner = this };
                else if (!ReferenceEquals(state.owner, this)) state = state.CopyFor(this);
                return state;
            }
        }

        public float speed { get; set; } = 1f;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public string LastTrigger { get; private set; }
        public string CurrentState { get; private set; }

        public bool isInitialized
        {
            get
            {
                if (!initialized && gameObject != null && gameObject.activeInHierarchy) initialized = true;
                return initialized;
            }
        }

        public int parameterCount => S.declared.Count;

        // Host hooks: declare the controller's parameters, and animation events keyed by trigger or state name.
        public void DeclareParameters(params string[] names)
        {
            foreach (var n in names) if (!S.declared.Contains(n)) S.declared.Add(n);
        }

        public void AddEvent(string trigger, float delay, string method) => S.events.Add((trigger, delay, method));

        public void SetBool(string name, bool value) => S.bools[name] = value;
        public bool GetBool(string name) => S.bools.TryGetValue(name, out bool v) ? v : S.triggers.Contains(name);
        public void SetInteger(string name, int value) { }   // nothing here reads an integer parameter back

        public void SetTrigger(string name)
        {
            LastTrigger = name;
            if (S.triggers.Add(name)) Schedule(name);   // a trigger already set makes no second transition
        }

        public void ResetTrigger(string name) => S.triggers.Remove(name);

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            CurrentState = stateName;
            Schedule(stateName);
        }

        public void CrossFade(string stateName, float transitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity)
            => Play(stateName, layer);

        void Schedule(string key)
        {
            foreach (var e in S.events)
                if (e.key == key) S.pending.Add((e.delay, e.method));
        }

        void Update()
        {
            State s = S;
            s.triggers.Clear();   // no state machine: a trigger is consumed on the next frame
            if (s.pending.Count == 0) return;
            float dt = Time.deltaTime * speed;
            var due = new List<string>();
            for (int i = 0; i < s.pending.Count; i++)
            {
                var p = s.pending[i];
                p.left -= dt;
                if (p.left <= 0f) { due.Add(p.method); s.pending.RemoveAt(i--); }
                else s.pending[i] = p;
            }
            foreach (var m in due) gameObject.SendMessage(m);
        }

        void OnDisable()
        {
            if (state == null) return;
            S.pending.Clear();
            S.triggers.Clear();
        }
    }
}
