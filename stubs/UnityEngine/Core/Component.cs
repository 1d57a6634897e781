// Stand-in for UnityEngine's Component, Behaviour and MonoBehaviour (no Unity here): lookups, enable state, coroutines.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, enabledCalled, started;
        internal EngineLoop.Messages msgs;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go == null ? null : go.tr; } }
        public override string name
        {
            get { return go == null ? "" : go.name; }
            set { if (go != null) go.name = value; }
        }
        public string tag { get { return go.tag; } set { go.tag = value; } }
        public bool CompareTag(string t) { return go.CompareTag(t); }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return go.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
        /// <summary>
        /// Only the (name, value) form of SendMessage exists here, unlike Unity, which also has
        /// name-only and SendMessageOptions overloads.
        /// </summary>
        public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }

        // Components without an enabled switch count as enabled.
        internal virtual bool IsEnabledFlag { get { return true; } }
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;
        internal override bool IsEnabledFlag { get { return enabledFlag; } }

        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (enabledFlag == value) return;
                enabledFlag = value;
                if (!destroyed && go != null) EngineLoop.SyncComponent(this);
            }
        }
        public bool isActiveAndEnabled { get { return !destroyed && enabledFlag && go != null && go.activeInHierarchy; } }
    }

    /// <summary>
    /// Coroutines start only from an IEnumerator here; Unity's string-named StartCoroutine and
    /// StopCoroutine and its Invoke methods are not present.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        public static void print(object message) { Debug.Log(message); }

        public Coroutine StartCoroutine(IEnumerator routine) { return EngineLoop.StartCoroutine(this, routine); }
        public void StopCoroutine(Coroutine routine) { EngineLoop.StopCoroutine(this, routine, null); }
        public void StopCoroutine(IEnumerator routine) { EngineLoop.StopCoroutine(this, null, routine); }
        public void StopAllCoroutines() { EngineLoop.StopAllCoroutines(this); }
    }
}
