// Stand-in for Unity's serializer as used by AddComponent and Instantiate (no Unity here): fills null serialized fields, deep-clones object trees.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        /// <summary>
        /// Unity's serializer stops at 10 levels of nested serializable classes, this stub at 7, so
        /// deeper objects are left null or uncopied.
        /// </summary>
        const int MaxDepth = 7;

        static bool IsEngineBase(Type t)
        {
            return t == null || t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
                || t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(GameObject) || t == typeof(ScriptableObject);
        }

        static bool IsPlainSerializable(Type t)
        {
            if (!t.IsClass || t.IsAbstract || typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.Assembly == typeof(object).Assembly || (t.Namespace != null && t.Namespace.StartsWith("System"))) return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        static readonly Dictionary<Type, bool> refFields = new Dictionary<Type, bool>();

        // Structs holding references (to objects of the cloned tree, say) are copied field by field.
        static bool HasRefFields(Type t)
        {
            bool r;
            if (refFields.TryGetValue(t, out r)) return r;
            refFields[t] = false;
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                var ft = f.FieldType;
                if (ft.IsPrimitive || ft.IsEnum || ft.IsPointer || ft == typeof(string)) continue;
                if (!ft.IsValueType || HasRefFields(ft)) { r = true; break; }
            }
            refFields[t] = r;
            return r;
        }

        static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        static object New(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
        }

        // ---- AddComponent: what Unity's deserializer would have filled in ----
        internal static void InitSerializedFields(object obj) { InitFields(obj, 0); }

        static void InitFields(object obj, int depth)
        {
            for (var t = obj.GetType(); !IsEngineBase(t); t = t.BaseType)
                foreach (var f in t.GetFields(Fields))
                {
                    if (f.IsInitOnly || f.IsNotSerialized) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                    if (f.GetValue(obj) != null) continue;
                    var v = DefaultFor(f.FieldType, depth);
                    if (v != null) f.SetValue(obj, v);
                }
        }

        static object DefaultFor(Type t, int depth)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return t.GetArrayRank() == 1 ? Array.CreateInstance(t.GetElementType(), 0) : null;
            if (IsList(t)) return Activator.CreateInstance(t);
            if (typeof(UnityEventBase).IsAssignableFrom(t)) return t.IsAbstract ? null : New(t);
            if (depth < MaxDepth && IsPlainSerializable(t) && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                var o = New(t);
                InitFields(o, depth + 1);
                return o;
            }
            return null;
        }

        // ---- Instantiate ----
        internal static Object Instantiate(Object original, Transform parent, bool hasParent, Vector3 pos, Quaternion rot, bool hasPosRot, bool worldStays = false)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original is Component ? ((Component)original).go : null);
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (srcGo == null)
            {
                var copy = (Object)New(original.GetType());
                map[original] = copy;
                CopyFields(original, copy, map, 0, true);
                copy.objName = original.name + "(Clone)";
                return copy;
            }
            if (Object.IsNull(parent)) parent = null;
            EngineLoop.BeginDefer();
            GameObject root;
            try
            {
                var pairs = new List<KeyValuePair<Component, Component>>();
                root = CloneTree(srcGo, map, pairs);
                foreach (var kv in pairs)
                {
                    CopyFields(kv.Key, kv.Value, map, 0, false);
                    InitSerializedFields(kv.Value);
                }
                root.objName = srcGo.name + "(Clone)";
                var rt = root.tr;
                if (parent != null)
                {
                    if (hasPosRot) { rt.SetParent(parent, false); rt.position = pos; rt.rotation = rot; }
                    else if (worldStays) { rt.SetParent(parent, false); rt.position = srcGo.tr.position; rt.rotation = srcGo.tr.rotation; }
                    else rt.SetParent(parent, false);
                }
                else if (hasPosRot) { rt.lpos = pos; rt.localRotation = rot; }
                else { rt.lpos = srcGo.tr.position; rt.lrot = srcGo.tr.rotation; }
            }
            finally { EngineLoop.EndDefer(); }
            EngineLoop.SyncTree(root);
            return original is GameObject ? root : (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var g = src.tr is RectTransform ? new GameObject(src.objName, typeof(RectTransform)) : new GameObject(src.objName);
            g.active = src.active;
            g.tag = src.tag;
            g.layer = src.layer;
            g.isStatic = src.isStatic;
            map[src] = g;
            map[src.tr] = g.tr;
            g.tr.lpos = src.tr.lpos; g.tr.lrot = src.tr.lrot; g.tr.lscale = src.tr.lscale;
            if (src.tr is RectTransform) pairs.Add(new KeyValuePair<Component, Component>(src.tr, g.tr));
            foreach (var c in src.components)
            {
                if (c.destroyed || c is Transform) continue;
                var nc = (Component)New(c.GetType());
                nc.go = g;
                var b = c as Behaviour;
                if (b != null) ((Behaviour)nc).enabledFlag = b.enabledFlag;
                g.components.Add(nc);
                map[c] = nc;
                pairs.Add(new KeyValuePair<Component, Component>(c, nc));
                EngineLoop.Register(nc);
            }
            foreach (var ch in src.tr.children)
            {
                if (ch.go.destroyed) continue;
                var cg = CloneTree(ch.go, map, pairs);
                cg.tr.parentTr = g.tr;
                g.tr.children.Add(cg.tr);
                cg.sceneData = g.sceneData;
            }
            return g;
        }

        /// <summary>
        /// Visits every instance field along the type chain, including private fields without
        /// SerializeField and NonSerialized ones, whereas Unity's Instantiate copies only
        /// serialized fields and leaves the rest as the constructor set them.
        /// </summary>
        static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth, bool includeObjectName)
        {
            for (var t = src.GetType(); !IsEngineBase(t); t = t.BaseType)
                foreach (var f in t.GetFields(Fields))
                {
                    object nv;
                    if (TryClone(f.GetValue(src), map, depth, out nv)) f.SetValue(dst, nv);
                }
        }

        // false: leave the destination's own (constructor) value, as Unity does for what it does not serialize.
        static bool TryClone(object v, Dictionary<object, object> map, int depth, out object nv)
        {
            nv = v;
            if (v == null) return true;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is decimal) return true;
            var o = v as Object;
            if (!ReferenceEquals(o, null)) { object m; if (map.TryGetValue(o, out m)) nv = m; return true; }
            if (t.IsValueType)
            {
                if (depth < MaxDepth && HasRefFields(t)) CopyFields(v, v, map, depth + 1, false);
                return true;
            }
            if (v is YieldInstruction) { nv = null; return true; }
            object seen;
            if (map.TryGetValue(v, out seen)) { nv = seen; return true; }
            var d = v as Delegate;
            // Delegates are copied, with each target re-pointed to its clone; Unity does not
            // serialize delegates, so its clone keeps the constructor's value.
            if (d != null) { nv = Repoint(d, map); return true; }
            var arr = v as Array;
            if (arr != null)
            {
                if (arr.Rank != 1) return true;
                var et = t.GetElementType();
                if (et.IsPrimitive || et.IsEnum || (et.IsValueType && !HasRefFields(et))) { nv = arr.Clone(); return true; }
                var na = Array.CreateInstance(t.GetElementType(), arr.Length);
                map[v] = na;
                for (int i = 0; i < arr.Length; i++)
                {
                    object e, ov = arr.GetValue(i);
                    na.SetValue(TryClone(ov, map, depth + 1, out e) ? e : ov, i);
                }
                nv = na;
                return true;
            }
            if (IsList(t))
            {
                var src = (IList)v;
                var nl = (IList)Activator.CreateInstance(t, src.Count);
                map[v] = nl;
                foreach (var ov in src) { object e; nl.Add(TryClone(ov, map, depth + 1, out e) ? e : ov); }
                nv = nl;
                return true;
            }
            if (v is UnityEventBase || (depth < MaxDepth && IsPlainSerializable(t)))
            {
                var copy = New(t);
                map[v] = copy;
                CopyFields(v, copy, map, depth + 1, false);
                nv = copy;
                return true;
            }
            // Objects of other non-serializable classes are shared by reference here, as are
            // non-enumerable System objects, where Unity would leave the clone's own value.
            if (t.Assembly == typeof(object).Assembly || (t.Namespace != null && t.Namespace.StartsWith("System")))
                return !(v is IEnumerable);
            return true;
        }

        static Delegate Repoint(Delegate d, Dictionary<object, object> map)
        {
            Delegate result = null;
            foreach (var part in d.GetInvocationList())
            {
                var np = part;
                object nt;
                if (part.Target != null && map.TryGetValue(part.Target, out nt) && nt != part.Target)
                    np = Delegate.CreateDelegate(part.GetType(), nt, part.Method, false) ?? part;
                result = Delegate.Combine(result, np);
            }
            return result;
        }
    }
}
