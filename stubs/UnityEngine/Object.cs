// Stand-in for the Unity engine's object model (UnityEngine.Object, ScriptableObject): not the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private static int _nextId;
        [NonSerialized] private readonly int _id = ++_nextId;
        [NonSerialized] internal bool _destroyed;
        [NonSerialized] private string _name = "";

        public string name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Gives the short type name, as in "Player (GameObject)", where Unity's own ToString gives
        /// the namespaced one, as in "Player (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() { return _name + " (" + GetType().Name + ")"; }

        internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o._destroyed; }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }

        public override int GetHashCode() { return _id; }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            Engine.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) Engine.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject._scene = Engine.DontDestroyScene;
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null, null, null, true); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Cloner.Clone(original, null, position, rotation, true); }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }

        /// <summary>
        /// Only active live GameObjects and their components that are not destroyed are searched,
        /// so a ScriptableObject type never finds anything in this stub, unlike Unity, which also
        /// returns loaded ScriptableObject instances.
        /// </summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            if (type == typeof(GameObject)) return Engine.LiveObjects().Where(g => g.activeInHierarchy).ToArray();
            return Engine.LiveObjects().Where(g => g.activeInHierarchy)
                .SelectMany(g => g._components).Where(c => !c._destroyed && type.IsInstanceOfType(c)).ToArray();
        }
    }

    public class ScriptableObject : Object { }

    /// <summary>
    /// Instantiate: clones a GameObject tree (or an asset) and copies the fields that Unity
    /// serializes; references into the cloned tree are pointed at the clone.
    /// </summary>
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation, bool worldPositionStays)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject sourceGo = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceGo == null)
            {
                var map0 = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
                var copy = (Object)CloneInstance(original, map0, 0);
                copy.name = original.name + "(Clone)";
                return copy;
            }

            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject clone = CloneTree(sourceGo, map, pairs);
            clone.name = sourceGo.name + "(Clone)";
            foreach (var pair in pairs) CopyFields(pair.Key, pair.Value, map, 0);

            clone._scene = Engine.ActiveSceneHandle;
            if (parent != null) clone.transform.SetParent(parent, worldPositionStays);
            if (position.HasValue) clone.transform.position = position.Value;
            if (rotation.HasValue) clone.transform.rotation = rotation.Value;
            clone._building = false;
            foreach (var g in clone.transform.SelfAndDescendants()) g.gameObject._building = false;
            Engine.Activate(clone);
            return original is GameObject ? clone : (Object)map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var go = new GameObject(source.name, true);
            map[source] = go;
            go._activeSelf = source._activeSelf;
            go.tag = source.tag;
            go.layer = source.layer;
            foreach (var c in source._components)
            {
                if (c._destroyed) continue;
                Component copy;
                if (c is Transform)
                {
                    if (c is RectTransform && !(go.transform is RectTransform)) go.ReplaceTransform(new RectTransform());
                    copy = go.transform;
                }
                else copy = go.AddComponentInternal(c.GetType());
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (Transform child in source.transform)
            {
                var childClone = CloneTree(child.gameObject, map, pairs);
                childClone.transform.SetParentInternal(go.transform);
            }
            return go;
        }

        private static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute))) return false;
            // The stand-in's own components keep their state in plain fields: all of them are copied.
            bool engineType = f.DeclaringType.Assembly == typeof(Object).Assembly;
            if (!f.IsPublic && !engineType && !f.IsDefined(typeof(SerializeField))) return false;
            return IsSerializableType(f.FieldType);
        }

        private static bool IsSerializableType(Type t)
        {
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.IsArray) return IsSerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
            if (t.IsGenericType && !typeof(UnityEngine.Events.UnityEventBase).IsAssignableFrom(t)) return false;
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsInterface || t.IsAbstract) return false;
            return t.IsValueType || t.IsDefined(typeof(SerializableAttribute)) || typeof(UnityEngine.Events.UnityEventBase).IsAssignableFrom(t);
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type t)
        {
            for (; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (IsSerialized(f)) yield return f;
        }

        private static void CopyFields(object source, object target, Dictionary<object, object> map, int depth)
        {
            if (source is Transform st) ((Transform)target).CopyLocal(st);
            if (source is Behaviour sb) ((Behaviour)target)._enabled = sb._enabled;
            foreach (var f in SerializedFields(source.GetType()))
                f.SetValue(target, CopyValue(f.GetValue(source), f.FieldType, map, depth));
        }

        private static object CopyValue(object value, Type type, Dictionary<object, object> map, int depth)
        {
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            if (value is string || value.GetType().IsValueType) return value;
            if (value is UnityEngine.Events.UnityEventBase ev) return ev.CloneForInstantiate();
            if (value is Array arr)
            {
                var et = arr.GetType().GetElementType();
                var copy = Array.CreateInstance(et, arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), et, map, depth), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var et = value.GetType().GetGenericArguments()[0];
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list) copy.Add(CopyValue(item, et, map, depth));
                return copy;
            }
            if (depth > 10) return null;
            return CloneInstance(value, map, depth + 1);
        }

        private static object CloneInstance(object value, Dictionary<object, object> map, int depth)
        {
            var t = value.GetType();
            object copy;
            try { copy = Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t); }
            if (value is Object) map[value] = copy;
            CopyFields(value, copy, map, depth);
            return copy;
        }
    }
}
