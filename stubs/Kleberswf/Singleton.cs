// Stand-in for the com.kleberswf.lib singleton (written from its callers in src): not the library.
using System;
using System.Reflection;
using UnityEngine;

namespace com.kleberswf.lib.core
{
    /// <summary>Names the Resources path of the prefab a singleton is made from.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class PrefabAttribute : Attribute
    {
        public string Name { get; }
        public PrefabAttribute(string name) { Name = name; }
    }

    /// <summary>
    /// Instance finds the live T or creates it: from its [Prefab] path through Resources, else on a
    /// new GameObject (not while a scene's objects end: then it is null). One it creates is kept across scenes; one placed in a scene ends with it.
    /// Touch() only makes it exist.
    /// </summary>
    public abstract class Singleton<T> : MonoBehaviour where T : Singleton<T>
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null) _instance = FindObjectOfType<T>();
                // One asked for from OnDestroy while its scene ends is not made: it would not be cleaned up.
                if (_instance == null && Engine.EndingScene) return null;
                if (_instance == null) Create();
                return _instance;
            }
        }

        private static void Create()
        {
            var prefab = typeof(T).GetCustomAttribute<PrefabAttribute>(true);
            GameObject source = prefab != null ? Resources.Load<GameObject>(prefab.Name) : null;
            if (source != null)
            {
                var go = Instantiate(source);
                go.name = source.name;
                DontDestroyOnLoad(go);
                // Awake of the clone has set the instance already.
                if (_instance == null) _instance = go.GetComponent<T>();
            }
            else
            {
                var go = new GameObject(typeof(T).Name);
                DontDestroyOnLoad(go);
                // AddComponent runs Awake, which registers the instance.
                var added = go.AddComponent<T>();
                if (_instance == null) _instance = added;
            }
        }

        protected virtual void Awake()
        {
            if (_instance != null && _instance != this)
            {
                Destroy(gameObject);
                return;
            }
            _instance = (T)this;
        }

        protected virtual void OnDestroy()
        {
            if (ReferenceEquals(_instance, this)) _instance = null;
        }

        public virtual void Touch() { }
    }
}

// Named by usings in src; nothing in them is called.
namespace Com.Kleberswf.Lib.Core { internal static class NamespaceMarker { } }
namespace com.kleberswf.lib.pattern.factory { internal static class NamespaceMarker { } }
namespace com.kleberswf.lib.ultility { internal static class NamespaceMarker { } }
