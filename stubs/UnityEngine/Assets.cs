// Stand-in for the Unity engine's assets, Resources, scenes, attributes and the Animator, AudioSource and Camera components: not the engine.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>Blank placeholder art: a size and nothing to draw.</summary>
    public class Texture : Object
    {
        public virtual int width { get; set; } = 4;
        public virtual int height { get; set; } = 4;
    }

    public enum TextureFormat { RGBA32 }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
        public bool LoadImage(byte[] data) { return data != null && data.Length > 0; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
        public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f)); } }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, name = texture != null ? texture.name : "" };
        }
    }

    /// <summary>A text asset: the host part gives its text.</summary>
    public class TextAsset : Object
    {
        private readonly string _text;
        public TextAsset() : this("") { }
        public TextAsset(string text) { _text = text ?? ""; }
        public string text { get { return _text; } }
    }

    /// <summary>A blank clip that lasts the length the host part gives it.</summary>
    public class AudioClip : Object
    {
        public float length { get; set; } = 1f;
        public static AudioClip Create(string name, float length) { return new AudioClip { name = name, length = length }; }
    }

    public class Material : Object { }

    /// <summary>A downloaded bundle: the server stand-in serves every bundle blank, so it holds no assets.</summary>
    public class AssetBundle : Object
    {
        public T LoadAsset<T>(string assetName) where T : Object { return null; }
    }

    /// <summary>Resources.Load returns what the host part put under that path, else null.</summary>
    public static class Resources
    {
        private static readonly Dictionary<string, Object> _assets = new Dictionary<string, Object>();

        /// <summary>Host part: puts an asset (a prefab from Engine.Prefab, a TextAsset, a Sprite...) under a path.</summary>
        public static void Add(string path, Object asset) { _assets[path] = asset; }

        internal static void ResetForHost() { _assets.Clear(); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type type)
        {
            if (!_assets.TryGetValue(path, out var asset) || Object.IsNull(asset)) return null;
            return AsType(asset, type);
        }

        private static Object AsType(Object asset, Type type)
        {
            if (type.IsInstanceOfType(asset)) return asset;
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return null;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    public class PropertyAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class SpaceAttribute : PropertyAttribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TextAreaAttribute : PropertyAttribute { public TextAreaAttribute() { } public TextAreaAttribute(int minLines, int maxLines) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class MultilineAttribute : PropertyAttribute { public MultilineAttribute() { } }
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)] public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute { public RequireComponent(Type type) { } public RequireComponent(Type type, Type type2) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }

    /// <summary>
    /// Keeps its parameters and the state that Play or SetTrigger asked for; nothing is animated.
    /// The state's time runs on the scaled frame clock over the length of the controller's clip
    /// of the state's name (or its only clip; a state without a clip lasts 1 s).
    /// </summary>
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();
        private float _stateStartedAt;

        public float speed { get; set; } = 1f;
        public string CurrentState { get; private set; } = "";
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public void SetBool(string name, bool value) { _parameters[name] = value; }
        public bool GetBool(string name) { return _parameters.TryGetValue(name, out var v) && v is bool b && b; }
        public void SetInteger(string name, int value) { _parameters[name] = value; }
        public void SetTrigger(string name) { _parameters[name] = true; Play(name); }
        public void Play(string stateName) { Play(stateName, 0); }

        public void Play(string stateName, int layer, float normalizedTime = 0f)
        {
            CurrentState = stateName;
            _stateStartedAt = Time.time - normalizedTime * StateLength() / speed;
        }

        /// <summary>Enabling starts again from the entry state, as Unity resets an animator when its object is re-enabled.</summary>
        private void OnEnable() { Play(""); }

        /// <summary>A state change is immediate here, so no transition is ever under way.</summary>
        public bool IsInTransition(int layerIndex) { return false; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(CurrentState, (Time.time - _stateStartedAt) * speed / StateLength(), StateLength());
        }

        private float StateLength()
        {
            var clips = runtimeAnimatorController?.animationClips ?? new AnimationClip[0];
            var clip = clips.Length == 1 ? clips[0] : Array.Find(clips, c => c.name == CurrentState);
            return clip != null && clip.length > 0 ? clip.length : 1f;
        }
    }

    /// <summary>The state the Animator was asked for, by name, how far it has played and how long its clip lasts.</summary>
    public struct AnimatorStateInfo
    {
        private readonly string _name;
        internal AnimatorStateInfo(string name, float normalizedTime, float length) { _name = name; this.normalizedTime = normalizedTime; this.length = length; }
        public bool IsName(string name) { return _name == name; }
        public int fullPathHash { get { return (_name ?? "").GetHashCode(); } }
        public float normalizedTime { get; }
        public float length { get; }
    }

    public class RuntimeAnimatorController : Object { public AnimationClip[] animationClips { get; set; } = new AnimationClip[0]; }

    public class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
        public AnimationEvent[] events { get; set; } = new AnimationEvent[0];
    }

    /// <summary>A clip's event: at <c>time</c> seconds the engine calls <c>functionName</c> on the animator's object.</summary>
    public class AnimationEvent
    {
        public string functionName { get; set; }
        public int intParameter { get; set; }
        public float time { get; set; }
    }

    /// <summary>The legacy animation component; src only holds a reference to it.</summary>
    public class Animation : Behaviour { }

    /// <summary>Keeps its clip and plays for the clip's length on the frame clock; nothing is heard.</summary>
    public class AudioSource : Behaviour
    {
        private float _startedAt = float.NaN;
        private bool _paused;
        private float _pausedAt;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }

        public bool isPlaying
        {
            get
            {
                if (float.IsNaN(_startedAt) || _paused || clip == null) return false;
                return loop || Time.unscaledTime - _startedAt < clip.length;
            }
        }

        public float time
        {
            get { return float.IsNaN(_startedAt) ? 0 : (_paused ? _pausedAt : Time.unscaledTime) - _startedAt; }
            set { _startedAt = Time.unscaledTime - value; }
        }

        public void Play() { _startedAt = Time.unscaledTime; _paused = false; }
        public void Stop() { _startedAt = float.NaN; _paused = false; }
        public void Pause() { if (!float.IsNaN(_startedAt) && !_paused) { _paused = true; _pausedAt = Time.unscaledTime; } }

        public void UnPause()
        {
            if (!_paused) return;
            _startedAt += Time.unscaledTime - _pausedAt;
            _paused = false;
        }
    }

    public class Camera : Behaviour
    {
        public static Camera main { get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera")); } }
        public float orthographicSize { get; set; } = 5f;
        public float aspect { get { return (float)Screen.width / Screen.height; } }

        /// <summary>An orthographic camera: world units map to pixels through orthographicSize.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float unitsPerPixel = orthographicSize * 2f / Screen.height;
            var c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * unitsPerPixel, c.y + (p.y - Screen.height / 2f) * unitsPerPixel, p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            float pixelsPerUnit = Screen.height / (orthographicSize * 2f);
            var c = transform.position;
            return new Vector3(Screen.width / 2f + (p.x - c.x) * pixelsPerUnit, Screen.height / 2f + (p.y - c.y) * pixelsPerUnit, p.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 p) { return ScreenToWorldPoint(new Vector3(p.x * Screen.width, p.y * Screen.height, p.z)); }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public Material material { get; set; } = new Material();

        private MaterialPropertyBlock _properties = new MaterialPropertyBlock();
        public void GetPropertyBlock(MaterialPropertyBlock properties) { properties.CopyFrom(_properties); }
        public void SetPropertyBlock(MaterialPropertyBlock properties) { _properties = new MaterialPropertyBlock(); _properties.CopyFrom(properties); }

        /// <summary>Whether its object stands within the main camera's view (the camera is orthographic).</summary>
        public bool isVisible
        {
            get
            {
                var camera = Camera.main;
                if (camera == null) return false;
                var p = camera.WorldToScreenPoint(transform.position);
                return p.x >= 0 && p.x <= Screen.width && p.y >= 0 && p.y <= Screen.height;
            }
        }
    }

    /// <summary>Per-renderer values of its material's properties.</summary>
    public class MaterialPropertyBlock
    {
        private readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();
        public void SetColor(string name, Color value) { _colors[name] = value; }
        internal void CopyFrom(MaterialPropertyBlock other) { foreach (var kv in other._colors) _colors[kv.Key] = kv.Value; }
    }

    public class ParticleSystemRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] private Sprite _sprite;
        [SerializeField] private Color _color = Color.white;
        public Sprite sprite { get { return _sprite; } set { _sprite = value; } }
        public Color color { get { return _color; } set { _color = value; } }
        public bool flipX { get; set; }
    }

    /// <summary>A line through the points it is given; nothing is drawn.</summary>
    public class LineRenderer : Renderer
    {
        private readonly List<Vector3> _positions = new List<Vector3>();

        public void SetPosition(int index, Vector3 position)
        {
            while (_positions.Count <= index) _positions.Add(Vector3.zero);
            _positions[index] = position;
        }
    }

    /// <summary>Text in the world: keeps its text and color; nothing is drawn.</summary>
    public class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        internal Scene(int handle, string name) { this.handle = handle; this.name = name; }
        public int handle { get; }
        public string name { get; }
        public static bool operator ==(Scene a, Scene b) { return a.handle == b.handle; }
        public static bool operator !=(Scene a, Scene b) { return a.handle != b.handle; }
        public override bool Equals(object o) { return o is Scene s && s == this; }
        public override int GetHashCode() { return handle; }
    }

    /// <summary>
    /// Loading a scene ends the current scene's objects (not DontDestroyOnLoad ones) at the end of
    /// the frame, makes the new scene active and raises sceneLoaded, where the host part puts that
    /// scene's objects.
    /// </summary>
    public static class SceneManager
    {
        private static readonly List<KeyValuePair<string, AsyncOperation>> _pending = new List<KeyValuePair<string, AsyncOperation>>();

        public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>The scenes loaded since the engine's reset, in order.</summary>
        public static readonly List<string> LoadedScenes = new List<string>();

        public static Scene GetActiveScene() { return Engine.SceneOf(Engine.ActiveSceneHandle); }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }

        public static void LoadScene(string sceneName, LoadSceneMode mode) { LoadSceneAsync(sceneName, mode); }

        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            _pending.Add(new KeyValuePair<string, AsyncOperation>(sceneName, op));
            return op;
        }

        internal static void RunPendingLoads()
        {
            foreach (var p in _pending.ToArray())
            {
                _pending.Remove(p);
                Load(p.Key);
                p.Value.Complete();
            }
        }

        private static void Load(string sceneName)
        {
            Engine.EndSceneObjects();
            Engine.ActiveSceneHandle = Engine.NewScene(sceneName);
            LoadedScenes.Add(sceneName);
            sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single);
        }

        internal static void ResetForHost()
        {
            _pending.Clear();
            LoadedScenes.Clear();
            sceneLoaded = null;
        }
    }
}

// Named by usings in src; nothing in them is called.
namespace UnityEngine.Serialization { internal static class NamespaceMarker { } }
namespace UnityEngine.Playables { internal static class NamespaceMarker { } }
