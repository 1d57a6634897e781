// Stand-in for UnityEngine's GameObject (no Unity here): component list, active state, tags, layers, scene membership.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum PrimitiveType { Sphere = 0, Capsule = 1, Cylinder = 2, Cube = 3, Plane = 4, Quad = 5 }
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform tr;
        internal bool active = true;
        internal bool assetFlag;
        internal SceneData sceneData;
        string tagValue = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, null) { }
        public GameObject(string name, params Type[] components)
        {
            objName = name;
            bool rect = false;
            if (components != null) foreach (var t in components) if (t == typeof(RectTransform)) rect = true;
            tr = rect ? new RectTransform() : new Transform();
            tr.go = this;
            this.components.Add(tr);
            EngineLoop.RegisterObject(this);
            if (components != null)
                foreach (var t in components)
                    if (t != typeof(Transform) && t != typeof(RectTransform)) AddComponent(t);
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return tr; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get
            {
                if (destroyed) return false;
                for (var t = tr; t != null; t = t.parentTr)
                {
                    if (!t.go.active) return false;
                    if (t.parentTr == null && t.go.assetFlag) return false;
                }
                return true;
            }
        }
        public bool isStatic { get; set; }
        public int layer { get; set; }
        public string tag
        {
            get { return tagValue; }
            // Any string is stored, and null or empty becomes Untagged. Unity throws for a tag
            // that is not defined in the project, while CompareTag below just compares strings
            // with no such check.
            set { tagValue = string.IsNullOrEmpty(value) ? "Untagged" : value; }
        }

        internal bool IsAsset { get { return tr.Root.go.assetFlag; } }

        public bool CompareTag(string t) { return tagValue == t; }

        public void SetActive(bool value)
        {
            if (destroyed || active == value) return;
            active = value;
            EngineLoop.SyncTree(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (destroyed) return null;
            if (type == typeof(Transform)) return tr;
            if (type == typeof(RectTransform))
            {
                if (tr is RectTransform) return tr;
                var rt = new RectTransform();
                rt.ReplaceFrom(tr);
                return rt;
            }
            if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type))
            {
                Debug.LogError("AddComponent: cannot add " + type.Name + " to " + name);
                return null;
            }
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (req != null && GetComponent(req) == null) AddComponent(req);
            Component c;
            try { c = (Component)Activator.CreateInstance(type, true); }
            catch (Exception e) { Debug.LogException(e.InnerException ?? e); return null; }
            c.go = this;
            components.Add(c);
            Cloner.InitSerializedFields(c);
            EngineLoop.OnComponentAdded(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>() { var l = new List<T>(); CollectOwn(typeof(T), l); return l.ToArray(); }

        internal void CollectOwn<T>(Type type, List<T> into)
        {
            foreach (var c in components) if (!c.destroyed && type.IsInstanceOfType(c)) into.Add((T)(object)c);
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy && !IsAsset) return null;
            var c = GetComponent(type);
            if (c != null) return c;
            foreach (var ch in tr.children.ToArray())
            {
                if (!includeInactive && !ch.go.active) continue;
                c = ch.go.GetComponentInChildren(type, includeInactive);
                if (c != null) return c;
            }
            return null;
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var l = new List<T>();
            CollectChildren(typeof(T), includeInactive, l, true);
            return l.ToArray();
        }
        internal void CollectChildren<T>(Type type, bool includeInactive, List<T> into, bool top)
        {
            if (!includeInactive && (top ? !activeInHierarchy && !IsAsset : !active)) return;
            CollectOwn(type, into);
            foreach (var ch in tr.children.ToArray()) ch.go.CollectChildren(type, includeInactive, into, false);
        }
        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
        public Component GetComponentInParent(Type type, bool includeInactive = false)
        {
            for (var t = tr; t != null; t = t.parentTr)
            {
                if (!includeInactive && !t.go.activeInHierarchy && !t.go.IsAsset) continue;
                var c = t.go.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!EngineLoop.SendMessageTo(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            // Only an exact object name matches, so a path such as Parent/Child finds nothing
            // here. Unity treats a name that contains a slash as a hierarchy path.
            foreach (var g in EngineLoop.LiveObjects()) if (g.objName == name && g.activeInHierarchy) return g;
            return null;
        }
        public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }
        public static GameObject FindWithTag(string tag)
        {
            // A tag that is not defined just finds nothing and gives null; Unity throws for it.
            foreach (var g in EngineLoop.LiveObjects()) if (g.tagValue == tag && g.activeInHierarchy) return g;
            return null;
        }

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            // Only a MeshRenderer and a collider are added, with no MeshFilter or mesh, unlike
            // Unity.
            var g = new GameObject(type.ToString());
            g.AddComponent<MeshRenderer>();
            switch (type)
            {
                case PrimitiveType.Sphere: g.AddComponent<SphereCollider>(); break;
                case PrimitiveType.Capsule: g.AddComponent<CapsuleCollider>(); break;
                case PrimitiveType.Plane: g.AddComponent<MeshCollider>().planeSize = new Vector3(10f, 0f, 10f); break;
                case PrimitiveType.Quad: g.AddComponent<MeshCollider>().planeSize = new Vector3(1f, 1f, 0f); break;
                // Cube and Cylinder both reach this case and get a BoxCollider, whereas Unity
                // gives a cylinder primitive a CapsuleCollider.
                default: g.AddComponent<BoxCollider>(); break;
            }
            return g;
        }
    }
}
