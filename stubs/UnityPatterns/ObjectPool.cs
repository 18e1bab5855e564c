// Stand-in for the UnityPatterns object pool (written from its callers in src): not that library.
using System.Collections.Generic;
using UnityEngine;

namespace UnityPatterns
{
    /// <summary>Spawn takes a recycled copy of the prefab if there is one, else instantiates; Recycle puts a spawned object back.</summary>
    public static class ObjectPoolExtensions
    {
        private static readonly Dictionary<GameObject, Stack<GameObject>> _free = new Dictionary<GameObject, Stack<GameObject>>();
        private static readonly Dictionary<GameObject, GameObject> _prefabOf = new Dictionary<GameObject, GameObject>();

        public static GameObject Spawn(this GameObject prefab, Transform parent, Vector3 position, Quaternion rotation)
        {
            GameObject obj = null;
            if (_free.TryGetValue(prefab, out var stack))
                while (stack.Count > 0 && obj == null) obj = stack.Pop();
            if (obj == null)
            {
                obj = Object.Instantiate(prefab, position, rotation);
                _prefabOf[obj] = prefab;
            }
            obj.transform.SetParent(parent, true);
            obj.transform.position = position;
            obj.transform.rotation = rotation;
            obj.SetActive(true);
            return obj;
        }

        public static GameObject Spawn(this GameObject prefab) { return Spawn(prefab, null, prefab.transform.localPosition, prefab.transform.localRotation); }
        public static GameObject Spawn(this GameObject prefab, Vector3 position, Quaternion rotation) { return Spawn(prefab, null, position, rotation); }
        public static GameObject Spawn(this GameObject prefab, Transform parent) { return Spawn(prefab, parent, parent.position, parent.rotation); }

        public static void Recycle(this GameObject obj)
        {
            if (!_prefabOf.TryGetValue(obj, out var prefab))
            {
                Object.Destroy(obj);
                return;
            }
            if (!_free.TryGetValue(prefab, out var stack)) _free[prefab] = stack = new Stack<GameObject>();
            obj.transform.SetParent(null, true);
            obj.SetActive(false);
            stack.Push(obj);
        }

        public static void Recycle<T>(this T obj) where T : Component { Recycle(obj.gameObject); }
    }
}

// Named by a using in src; nothing in it is called.
namespace UnityPatterns.ObjectPool { internal static class NamespaceMarker { } }
