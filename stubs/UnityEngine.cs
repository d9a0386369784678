// Stand-in for the Unity engine (namespace UnityEngine): a plain replacement written from the
// game's scripts, with only the members they and the example host call, and Unity's rules where
// the scripts depend on them. The host's side (frames, scenes, prefabs) is UnityHost.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public class Object
    {
        internal bool _Destroyed;

        public virtual string name { get; set; }

        // A destroyed object compares equal to null and converts to false, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a._Destroyed, bNull = b is null || b._Destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }
        public override bool Equals(object o) { return o is Object other ? this == other : o == null && _Destroyed; }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return string.Format("{0} ({1})", name, GetType().FullName); }

        internal Object Copy() { return (Object)MemberwiseClone(); }

        public static void Destroy(Object obj) { UnityHost.Destroy(obj); }
        /// <summary>
        /// Any object is marked kept here, even a child, whereas Unity keeps only root objects and
        /// components on roots, and only warns for others. A kept child is still destroyed with its
        /// root when a scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            ((target as Component)?.gameObject ?? (GameObject)target)._Kept = true;
        }
        public static T Instantiate<T>(T original) where T : Object { return (T)UnityHost.Clone(original); }
        public static Object FindObjectOfType(Type type) { return UnityHost.Live(type).FirstOrDefault(); }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static T[] FindObjectsOfType<T>() where T : Object { return UnityHost.Live(typeof(T)).Cast<T>().ToArray(); }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> _Components = new List<Component>();
        internal bool _Active = true, _Kept, _Live;

        public string tag = "Untagged";

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            _Components.Add(new RectTransform { _Owner = this });
            UnityHost.Created(this);
        }

        public Transform transform { get { return (Transform)_Components[0]; } }
        public bool activeSelf { get { return _Active; } }
        public bool activeInHierarchy
        {
            get { return _Active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// Deactivating calls no OnDisable, and reactivating calls no OnEnable: only components not
        /// yet awoken get Awake and OnEnable. Unity calls OnDisable and OnEnable on every such
        /// change.
        /// </summary>
        public void SetActive(bool value)
        {
            _Active = value;
            if (value) UnityHost.Wake(this);
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public T[] GetComponents<T>() { return _Components.OfType<T>().ToArray(); }
        public Component GetComponent(Type type) { return _Components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c._Destroyed); }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component._Owner = this;
            _Components.Add(component);
            UnityHost.WakeSelf(this);
            return component;
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            UnityHost.Send(new[] { this }, methodName, value, options);
        }
        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            UnityHost.Send(UnityHost.Tree(this).Where(g => g.activeInHierarchy), methodName, value, options);
        }

        /// <summary>
        /// The name is matched whole, so a path with '/' finds nothing unless an object bears that
        /// exact name. Unity's GameObject.Find walks such a path through the hierarchy.
        /// </summary>
        public static GameObject Find(string name) { return UnityHost.LiveObjects().FirstOrDefault(g => g.name == name); }
        public static GameObject FindWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
        public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }
        /// <summary>
        /// A tag that is not defined gives an empty array here, and null from FindWithTag, unlike
        /// Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) { return UnityHost.LiveObjects().Where(g => g.tag == tag).ToArray(); }
    }

    public class Component : Object
    {
        internal GameObject _Owner;
        internal bool _Awoken, _Started;

        public GameObject gameObject { get { return _Owner; } }
        public Transform transform { get { return _Owner.transform; } }
        public string tag { get { return _Owner.tag; } }
        public override string name { get { return _Owner.name; } set { _Owner.name = value; } }

        public T GetComponent<T>() { return _Owner.GetComponent<T>(); }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain property: switching it calls neither OnEnable nor OnDisable, unlike Unity. The
        /// host still reads it, so a disabled behaviour gets no Start, Update or LateUpdate.
        /// </summary>
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return UnityHost.StartCoroutine(this, routine); }
        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            return StartCoroutine((IEnumerator)UnityHost.Call(this, methodName, value));
        }
    }

    public class Transform : Component
    {
        private Transform _Parent;
        internal readonly List<Transform> _Children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localEulerAngles;

        /// <summary>
        /// Only the parent's position is added, and parent rotation and scale are ignored, unlike
        /// Unity, which applies the full parent transform. For example, a parent at (10, 0) with a
        /// child at local (1, 2) puts the child at (11, 2), whatever the parent's rotation.
        /// </summary>
        public Vector3 position
        {
            get { return _Parent == null ? localPosition : _Parent.position + localPosition; }
            set { localPosition = _Parent == null ? value : value - _Parent.position; }
        }
        public Transform parent { get { return _Parent; } }
        public int childCount { get { return _Children.Count; } }
        public Transform GetChild(int index) { return _Children[index]; }

        public void SetParent(Transform parent, bool worldPositionStays = true)
        {
            var world = position;
            _Parent?._Children.Remove(this);
            _Parent = parent;
            parent?._Children.Add(this);
            if (worldPositionStays) position = world;
        }

        /// <summary>Finds a descendant by a path of child names, inactive ones included.</summary>
        public Transform Find(string path)
        {
            Transform found = this;
            foreach (var part in path.Split('/'))
            {
                found = found._Children.FirstOrDefault(c => c.name == part);
                if (found == null) return null;
            }
            return found;
        }

        public void Rotate(float x, float y, float z) { localEulerAngles = localEulerAngles + new Vector3(x, y, z); }
    }

    /// <summary>Every GameObject's transform. The anchored position is the local position.</summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Coroutine { }

    public class WaitForSeconds
    {
        internal readonly float _Seconds;
        public WaitForSeconds(float seconds) { _Seconds = seconds; }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero { get { return new Vector2(0, 0); } }
        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
        public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
        public override string ToString() { return string.Format("({0:0.##}, {1:0.##})", x, y); }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public static class Mathf
    {
        public static float Abs(float f) { return Math.Abs(f); }
        public static int Max(int a, int b) { return Math.Max(a, b); }
        public static float Max(float a, float b) { return Math.Max(a, b); }
        public static int Min(int a, int b) { return Math.Min(a, b); }
        public static float Clamp01(float value) { return Math.Clamp(value, 0f, 1f); }
        public static float Log10(float f) { return (float)Math.Log10(f); }
        public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
        public static float InverseLerp(float a, float b, float value) { return a != b ? Clamp01((value - a) / (b - a)) : 0f; }
        public static float Repeat(float t, float length) { return Math.Clamp(t - (float)Math.Floor(t / length) * length, 0f, length); }
        public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
        public static int FloorToInt(float f) { return (int)Math.Floor(f); }
        public static int RoundToInt(float f) { return (int)Math.Round(f); }
    }

    public static class Random
    {
        // Seeded, so that an example session plays the same each time.
        internal static System.Random _Generator = new System.Random(0);
        public static int Range(int min, int max) { return _Generator.Next(min, Math.Max(min, max)); }
    }

    /// <summary>Each frame is 1/60 s of real time; scaled time follows timeScale.</summary>
    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime { get { return timeScale / 60f; } }
        public static float time { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) { UnityHost.Out.WriteLine(message); }
        public static void LogError(object message) { UnityHost.Out.WriteLine("Error: " + message); }
    }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static NetworkReachability internetReachability { get; internal set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        /// <summary>
        /// Only logs the address, whereas Unity opens it in the device's browser or handler.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed sizes, whereas Unity reports the device's screen or window.
        /// </summary>
        public static int width { get { return 640; } }
        public static int height { get { return 1136; } }
        public static float dpi { get { return 326f; } }
    }

    public static class Input
    {
        internal static bool _Down;
        /// <summary>
        /// Only button 0 is ever down here, and only in the frame after UnityHost.Tap; Unity
        /// reports every button.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && _Down; }
    }

    /// <summary>Saved settings, kept in memory. Missing keys and other types give Unity's defaults.</summary>
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> _Values = new Dictionary<string, object>();

        public static bool HasKey(string key) { return _Values.ContainsKey(key); }
        public static void DeleteAll() { _Values.Clear(); }
        public static void SetInt(string key, int value) { _Values[key] = value; }
        public static void SetFloat(string key, float value) { _Values[key] = value; }
        public static void SetString(string key, string value) { _Values[key] = value; }
        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
        private static T Get<T>(string key, T defaultValue) { return _Values.TryGetValue(key, out var v) && v is T t ? t : defaultValue; }
    }

    public class ResourceRequest
    {
        public bool isDone { get { return true; } }
        public Object asset { get; internal set; }
    }

    /// <summary>
    /// Prefabs come from the host's prefab table, text assets from Resources/NAME.txt and
    /// ScriptableObjects from Resources/NAME.json beside the program. Loading is done at once.
    /// </summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(GameObject)) return (T)(Object)UnityHost.Prefab(path);
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            if (typeof(T) == typeof(TextAsset))
                return File.Exists(file + ".txt") ? (T)(Object)new TextAsset { name = path, text = File.ReadAllText(file + ".txt") } : null;
            if (!File.Exists(file + ".json")) return null;
            var asset = (T)JsonSerializer.Deserialize(File.ReadAllText(file + ".json"), typeof(T), new JsonSerializerOptions { IncludeFields = true });
            asset.name = path;
            return asset;
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            return new ResourceRequest { asset = Load<T>(path) };
        }
    }

    public class TextAsset : Object { public string text; }
    public class ScriptableObject : Object { }
    public class Sprite : Object { }
    public class Texture : Object { }

    public class AudioClip : Object { public float length; }

    /// <summary>Plays until Stop, or unless looping until its clip's length has passed.</summary>
    public class AudioSource : Behaviour
    {
        private bool _Playing, _Paused;
        private float _StartTime, _PauseTime;

        public AudioClip clip;
        public float volume = 1f;
        /// <summary>
        /// playOnAwake is kept only as a value, and nothing here starts playback on awake, while
        /// Unity plays the clip on awake when it is set.
        /// </summary>
        public bool loop, mute, playOnAwake = true;

        public bool isPlaying
        {
            get { return _Playing && !_Paused && (loop || clip == null || Time.realtimeSinceStartup - _StartTime < clip.length); }
        }

        public void Play()
        {
            _Playing = true;
            _Paused = false;
            _StartTime = Time.realtimeSinceStartup;
            Debug.Log(string.Format("Audio {0} play {1}", name, clip?.name));
        }
        public void Stop() { _Playing = false; }
        public void Pause() { if (!_Paused) _PauseTime = Time.realtimeSinceStartup; _Paused = true; }
        public void UnPause()
        {
            if (_Paused) _StartTime += Time.realtimeSinceStartup - _PauseTime;
            _Paused = false;
        }
    }

    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    /// <summary>Interpolates linearly between its keys.</summary>
    public class AnimationCurve
    {
        private readonly Keyframe[] _Keys;
        public AnimationCurve(params Keyframe[] keys) { _Keys = keys.OrderBy(k => k.time).ToArray(); }

        public float Evaluate(float time)
        {
            if (time <= _Keys[0].time) return _Keys[0].value;
            for (var i = 1; i < _Keys.Length; ++i)
            {
                if (time <= _Keys[i].time)
                    return Mathf.Lerp(_Keys[i - 1].value, _Keys[i].value, Mathf.InverseLerp(_Keys[i - 1].time, _Keys[i].time, time));
            }
            return _Keys[_Keys.Length - 1].value;
        }
    }

    public enum CameraType { Game = 1 }

    public class Camera : Behaviour
    {
        public CameraType cameraType = CameraType.Game;
        /// <summary>
        /// This is the Camera of the first live object tagged MainCamera, enabled or not, or null
        /// if that object has none. Unity picks the first enabled Camera so tagged.
        /// </summary>
        public static Camera main { get { return GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>(); } }
        public static Camera current { get; internal set; }
    }

    public class SpriteRenderer : Behaviour { }
    public class Animator : Behaviour { }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1f;
    }

    public class Collider2D : Behaviour { }
    public class BoxCollider2D : Collider2D { }
    public class Collider : Component { }

    public struct ContactPoint2D { public Vector2 point; }

    public class Collision2D
    {
        public GameObject gameObject { get; internal set; }
        public Collider2D collider { get; internal set; }
        public ContactPoint2D[] contacts { get; internal set; }
    }

    // Android bridges: compile-only, as no Android device is here (the one method using them is
    // never called).
    public static class AndroidJNI
    {
        public static int AttachCurrentThread() { return 0; }
        public static int PushLocalFrame(int capacity) { return 0; }
        public static IntPtr PopLocalFrame(IntPtr ptr) { return IntPtr.Zero; }
    }

    public class AndroidJavaObject : IDisposable
    {
        public T Call<T>(string methodName, params object[] args) { throw new NotSupportedException(); }
        public T Get<T>(string fieldName) { throw new NotSupportedException(); }
        public T GetStatic<T>(string fieldName) { throw new NotSupportedException(); }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { }
    }
}
