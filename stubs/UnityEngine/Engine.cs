// Stand-in for the Unity engine's player loop: the host's part (example, tests) calls Engine.Frame. Not the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// The host's entry into the engine stand-in: runs frames, resets the world, holds the live
    /// objects, their lifecycle messages, coroutines, invokes and pending destroys.
    /// </summary>
    public static class Engine
    {
        internal const int DontDestroyScene = -1;
        private static readonly List<GameObject> _objects = new List<GameObject>();
        private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        private static readonly List<InvokeCall> _invokes = new List<InvokeCall>();
        private static readonly List<KeyValuePair<Object, float>> _pendingDestroy = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();
        private static readonly Dictionary<int, string> _sceneNames = new Dictionary<int, string>();
        private static int _nextScene = 1;

        internal static int ActiveSceneHandle = 1;

        /// <summary>Ticked once a frame after Update, for the library stand-ins that run on the frame clock (tweens, animation).</summary>
        internal static event Action<float, float> Ticked;

        /// <summary>Counts the resets, so the library stand-ins know when their world has ended.</summary>
        internal static int World;

        static Engine() { Reset(); }

        /// <summary>Ends every object, scene, coroutine and pending load; PlayerPrefs is read back from its file.</summary>
        public static void Reset(string firstScene = "Boot")
        {
            foreach (var go in _objects.ToArray()) { go._destroyed = true; foreach (var c in go._components) c._destroyed = true; }
            _objects.Clear(); _coroutines.Clear(); _invokes.Clear(); _pendingDestroy.Clear();
            _sceneNames.Clear();
            Ticked = null;
            World++;
            SceneManager.ResetForHost();
            _sceneNames[DontDestroyScene] = "DontDestroyOnLoad";
            ActiveSceneHandle = NewScene(firstScene);
            Time.ResetForHost();
            Input.ResetForHost();
            Resources.ResetForHost();
            Application.ResetForHost();
            Screen.ResetForHost();
            PlayerPrefs.Reload();
            GameServerStandIn.GameServer.Reset();
            Stores.Store.Reset();
            UniAndroidPermission.ResetForHost();
        }

        internal static int NewScene(string name) { int h = _nextScene++; _sceneNames[h] = name; return h; }
        internal static Scene SceneOf(int handle) { return new Scene(handle, _sceneNames.TryGetValue(handle, out var n) ? n : ""); }

        /// <summary>Runs one frame of the given length in seconds (scaled by Time.timeScale for game time).</summary>
        public static void Frame(float deltaTime = 1f / 30f)
        {
            Time.Advance(deltaTime);
            foreach (var b in Behaviours().Where(b => !b._started && b._enabledState).ToArray())
            {
                if (b._destroyed || !b._enabledState) continue;
                b._started = true;
                CallMessage(b, "Start");
            }
            foreach (var b in Behaviours().Where(b => b._started && b._enabledState).ToArray()) if (b._enabledState) CallMessage(b, "FixedUpdate");
            foreach (var b in Behaviours().Where(b => b._started && b._enabledState).ToArray()) if (b._enabledState) CallMessage(b, "Update");
            StepCoroutines(false);
            RunInvokes();
            Ticked?.Invoke(Time.deltaTime, Time.unscaledDeltaTime);
            foreach (var b in Behaviours().Where(b => b._started && b._enabledState).ToArray()) if (b._enabledState) CallMessage(b, "LateUpdate");
            StepCoroutines(true);
            RunPendingDestroys();
            SceneManager.RunPendingLoads();
            Input.EndFrame();
        }

        /// <summary>Runs frames until the condition holds or the seconds of frame time run out; returns whether it holds.</summary>
        public static bool RunUntil(Func<bool> condition, float seconds = 30f, float deltaTime = 1f / 30f)
        {
            for (float t = 0; t <= seconds; t += deltaTime)
            {
                if (condition()) return true;
                Frame(deltaTime);
            }
            return condition();
        }

        /// <summary>Runs frames for the given seconds of frame time.</summary>
        public static void Run(float seconds, float deltaTime = 1f / 30f)
        {
            for (float t = 0; t < seconds - 1e-5f; t += deltaTime) Frame(deltaTime);
        }

        /// <summary>Makes a prefab: a GameObject that lives in no scene, never runs and is only cloned by Instantiate.</summary>
        public static GameObject Prefab(string name)
        {
            var go = new GameObject(name, true) { _isAsset = true };
            go._building = false;
            return go;
        }

        internal static void Register(GameObject go) { _objects.Add(go); }

        internal static IEnumerable<GameObject> LiveObjects() { return _objects.Where(g => g.IsLive).ToArray(); }

        private static IEnumerable<Behaviour> Behaviours()
        {
            return _objects.Where(g => g.IsLive && g.activeInHierarchy).SelectMany(g => g._components.OfType<Behaviour>()).Where(b => !b._destroyed);
        }

        // ---------------------------------------------------------------- lifecycle

        /// <summary>Awake and OnEnable for what has become active in the tree under go.</summary>
        internal static void Activate(GameObject go)
        {
            foreach (var t in go.transform.SelfAndDescendants().ToArray())
            {
                var g = t.gameObject;
                if (!g.activeInHierarchy || !g.IsLive) continue;
                foreach (var c in g._components.ToArray())
                {
                    if (!(c is Behaviour b) || b._destroyed || !g.activeInHierarchy) continue;
                    if (!b._awoken) { b._awoken = true; CallMessage(b, "Awake"); }
                    if (b._enabled && !b._enabledState && !b._destroyed && g.activeInHierarchy) { b._enabledState = true; CallMessage(b, "OnEnable"); }
                }
            }
        }

        /// <summary>OnDisable, and the end of coroutines, for what is no longer active under go.</summary>
        internal static void Deactivate(GameObject go)
        {
            foreach (var t in go.transform.SelfAndDescendants().ToArray())
            {
                if (t.gameObject.activeInHierarchy) continue;
                foreach (var b in t.gameObject._components.OfType<Behaviour>().ToArray())
                {
                    if (b._enabledState) DisableBehaviour(b);
                    if (b is MonoBehaviour mb) StopCoroutines(mb, c => true);
                }
            }
        }

        internal static void DisableBehaviour(Behaviour b)
        {
            if (!b._enabledState) return;
            b._enabledState = false;
            CallMessage(b, "OnDisable");
        }

        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            string key = type.FullName + "." + name + "/" + argCount;
            if (_methods.TryGetValue(key, out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argCount);
            return _methods[key] = m;
        }

        /// <summary>Calls a message method (Awake, Update, an animation event's function...) if the object has it.</summary>
        internal static bool CallMessage(object target, string name, object arg = null)
        {
            var m = FindMethod(target.GetType(), name, arg == null ? 0 : 1) ?? (arg == null ? FindMethod(target.GetType(), name, 1) : null);
            if (m == null) return false;
            object[] args = m.GetParameters().Length == 0 ? null : new[] { arg ?? DefaultArg(m.GetParameters()[0].ParameterType) };
            try
            {
                var result = m.Invoke(target, args);
                if (result is IEnumerator routine && target is MonoBehaviour mb && mb.gameObject.activeInHierarchy) StartCoroutine(mb, routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                if (ThrowExceptions) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
            return true;
        }

        /// <summary>An exception from a game script ends the frame's call and is logged, as Unity does; tests set this to see it thrown.</summary>
        public static bool ThrowExceptions = true;

        private static object DefaultArg(Type t) { return t.IsValueType ? Activator.CreateInstance(t) : null; }

        // ---------------------------------------------------------------- destroy

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (obj is GameObject || obj is Component) _pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
            else obj._destroyed = true;
        }

        private static void RunPendingDestroys()
        {
            var due = _pendingDestroy.Where(p => p.Value <= Time.time + 1e-6f).ToList();
            foreach (var p in due) _pendingDestroy.Remove(p);
            foreach (var p in due) if (!p.Key._destroyed) DestroyNow(p.Key);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                foreach (var t in go.transform.SelfAndDescendants().Reverse().ToArray()) DestroyGameObject(t.gameObject);
                go.transform.SetParentInternal(null);
            }
            else if (obj is Component c)
            {
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                EndComponent(c);
                c.gameObject._components.Remove(c);
            }
            else obj._destroyed = true;
        }

        private static void DestroyGameObject(GameObject go)
        {
            if (go._destroyed) return;
            foreach (var c in go._components.ToArray()) EndComponent(c);
            go._destroyed = true;
            _objects.Remove(go);
        }

        private static void EndComponent(Component c)
        {
            if (c._destroyed) return;
            if (c is Behaviour b)
            {
                if (b._enabledState) DisableBehaviour(b);
                if (b is MonoBehaviour mb) { StopCoroutines(mb, x => true); CancelInvokes(mb); }
                if (b._awoken) CallMessage(b, "OnDestroy");
            }
            c._destroyed = true;
        }

        /// <summary>Ends the objects of every scene but DontDestroyOnLoad's, for a scene load.</summary>
        /// <summary>True while a scene's objects end, when Unity lets no new object outlive the scene.</summary>
        internal static bool EndingScene { get; private set; }

        internal static void EndSceneObjects()
        {
            EndingScene = true;
            try
            {
                foreach (var go in _objects.Where(g => g.transform.parent == null && g._scene != DontDestroyScene && !g._isAsset && !g._building).ToArray())
                    DestroyNow(go);
            }
            finally { EndingScene = false; }
        }

        // ---------------------------------------------------------------- coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine(owner, routine);
            _coroutines.Add(co);
            co.Step(false);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var c in _coroutines.Where(c => c.Owner == owner && which(c)).ToArray()) c.Stop();
        }

        internal static void RemoveCoroutine(Coroutine co) { _coroutines.Remove(co); }

        private static void StepCoroutines(bool endOfFrame)
        {
            foreach (var co in _coroutines.ToArray()) if (!co.IsDone) co.Step(endOfFrame);
        }

        // ---------------------------------------------------------------- invoke

        private class InvokeCall
        {
            public MonoBehaviour Owner; public string Method; public float Due;
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time)
        {
            _invokes.Add(new InvokeCall { Owner = owner, Method = method, Due = Time.time + time });
        }

        internal static void CancelInvokes(MonoBehaviour owner) { _invokes.RemoveAll(i => i.Owner == owner); }

        private static void RunInvokes()
        {
            foreach (var call in _invokes.Where(i => i.Due <= Time.time + 1e-6f).ToArray())
            {
                _invokes.Remove(call);
                if (call.Owner._destroyed) continue;
                if (call.Owner.gameObject.activeInHierarchy) CallMessage(call.Owner, call.Method);
            }
        }
    }
}
