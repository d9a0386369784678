// The host's side of the engine stand-in: what the Unity player does around the scripts (scene
// and prefab tables, frames, coroutines, plain physics, touches, collisions). The example program
// drives it. It is not Unity API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class UnityHost
    {
        public const float FixedStep = 0.02f;
        private static readonly Vector2 Gravity = new Vector2(0, -9.81f);

        private class Routine
        {
            public MonoBehaviour Owner;
            public readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
            public int Frame;
            public float Until;
        }

        /// <summary>Where Debug.Log and the stand-ins print.</summary>
        public static TextWriter Out = Console.Out;

        internal static Scene ActiveScene;

        private static readonly List<KeyValuePair<string, Action>> _Scenes = new List<KeyValuePair<string, Action>>();
        private static readonly Dictionary<string, Func<GameObject>> _PrefabBuilders = new Dictionary<string, Func<GameObject>>();
        private static readonly Dictionary<string, GameObject> _Prefabs = new Dictionary<string, GameObject>();
        private static readonly List<GameObject> _Objects = new List<GameObject>();
        private static readonly List<Object> _ToDestroy = new List<Object>();
        private static readonly List<Routine> _Routines = new List<Routine>();
        private static readonly Dictionary<(Type, string), MethodInfo> _Methods = new Dictionary<(Type, string), MethodInfo>();
        private static bool _BuildingScene, _BuildingPrefab, _Tap;
        private static string _PendingScene;
        private static int _Frame;
        private static float _FixedTime;

        /// <summary>Adds a scene to the build table; its build index is its place in the table.</summary>
        public static void AddScene(string name, Action build) { _Scenes.Add(new KeyValuePair<string, Action>(name, build)); }
        public static void AddPrefab(string name, Func<GameObject> build) { _PrefabBuilders[name] = build; }

        /// <summary>A touch on the screen: Input.GetMouseButtonDown(0) is true in the next frame.</summary>
        public static void Tap() { _Tap = true; }

        /// <summary>Whether the device has a network; without one the backend's saves fail.</summary>
        public static bool Online { set { Application.internetReachability = value ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; } }

        /// <summary>The live root objects of the scene, inactive ones included.</summary>
        public static List<GameObject> Roots { get { return _Objects.Where(g => g.transform.parent == null).ToList(); } }

        public static void Frame()
        {
            if (_PendingScene != null)
            {
                var scene = _PendingScene;
                _PendingScene = null;
                Load(scene);
            }
            _Frame++;
            Input._Down = _Tap;
            _Tap = false;
            Time.time += Time.deltaTime;
            Time.realtimeSinceStartup += 1f / 60f;

            foreach (var behaviour in Behaviours())
            {
                if (behaviour._Started || !IsActive(behaviour)) continue;
                behaviour._Started = true;
                if (Call(behaviour, "Start") is IEnumerator routine) StartCoroutine(behaviour, routine);
            }
            for (_FixedTime += Time.deltaTime; _FixedTime >= FixedStep; _FixedTime -= FixedStep)
            {
                Each("FixedUpdate");
                foreach (var body in Live(typeof(Rigidbody2D)).Cast<Rigidbody2D>().ToList())
                {
                    // Each body falls with gravity and moves by its velocity, with no mass, drag
                    // or colliders, whereas Unity's 2D physics also finds and resolves collisions.
                    body.velocity = body.velocity + Gravity * (body.gravityScale * FixedStep);
                    body.transform.position = body.transform.position + (Vector3)(body.velocity * FixedStep);
                }
            }
            Each("Update");
            foreach (var routine in _Routines.ToList())
            {
                // A coroutine ends here only when its owner is destroyed or its body finishes, so
                // deactivating the owner's object leaves it running. Unity stops a MonoBehaviour's
                // coroutines when its GameObject is deactivated.
                if (routine.Owner == null || _Frame >= routine.Frame && Time.time >= routine.Until && !Resume(routine))
                    _Routines.Remove(routine);
            }
            Each("LateUpdate");
            // Everything on stage counts as drawn by the main camera.
            Camera.current = Camera.main;
            foreach (var renderer in Live(typeof(SpriteRenderer)).Cast<SpriteRenderer>().Where(r => r.enabled).ToList())
            {
                foreach (var component in renderer.gameObject._Components.ToList()) Call(component, "OnWillRenderObject");
            }
            // Destruction runs after the OnWillRenderObject calls, so an object destroyed this
            // frame still gets them; Unity finishes pending destruction before rendering.
            foreach (var obj in _ToDestroy.ToList()) DestroyNow(obj);
            _ToDestroy.Clear();
        }

        /// <summary>A physics contact: each side gets the collision (or stay) and trigger messages.</summary>
        public static void Collide(GameObject a, GameObject b, bool stay)
        {
            // The contact point is the midpoint of the two positions, and contacts happen only
            // when Collide is called. Unity's physics finds touching bodies and their contact
            // points itself.
            Vector2 point = (a.transform.position + b.transform.position) * 0.5f;
            Touch(a, b, point, stay);
            Touch(b, a, point, stay);
        }

        private static void Touch(GameObject self, GameObject other, Vector2 point, bool stay)
        {
            var collision = new Collision2D { gameObject = other, collider = other.GetComponent<Collider2D>(), contacts = new[] { new ContactPoint2D { point = point } } };
            foreach (var behaviour in self._Components.OfType<MonoBehaviour>().ToList())
            {
                Call(behaviour, stay ? "OnCollisionStay2D" : "OnCollisionEnter2D", collision);
                // Trigger messages go with every entering contact, beside the collision ones, and
                // no exit message is ever sent. Unity sends OnTriggerEnter2D only when a collider
                // is a trigger and OnCollisionEnter2D only when neither is, and it sends the Exit
                // messages too.
                if (!stay) Call(behaviour, "OnTriggerEnter2D", collision.collider);
            }
        }

        /// <summary>
        /// Calls a method by name, public or private, with no argument or one converted to its
        /// first parameter's type (a string one gets "" without); parameters left without a value
        /// take their defaults. Returns what it returns, or null when there is no such method.
        /// </summary>
        public static object Call(object target, string methodName, object value = null)
        {
            var method = Method(target.GetType(), methodName);
            if (method == null) return null;
            var parameters = method.GetParameters();
            var args = parameters.Select((p, i) => i == 0 && (value != null || !p.IsOptional) ? Convert(value, p.ParameterType) : p.DefaultValue).ToArray();
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        public static MethodInfo Method(Type type, string name)
        {
            if (!_Methods.TryGetValue((type, name), out var method))
            {
                for (var t = type; method == null && t != null; t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Skip(1).All(p => p.IsOptional));
                }
                _Methods[(type, name)] = method;
            }
            return method;
        }

        private static object Convert(object value, Type type)
        {
            if (value == null) return type.IsValueType ? Activator.CreateInstance(type) : type == typeof(string) ? "" : null;
            if (type.IsInstanceOfType(value)) return value;
            return type.IsEnum ? Enum.Parse(type, value.ToString()) : System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        internal static void Send(IEnumerable<GameObject> targets, string methodName, object value, SendMessageOptions options)
        {
            var found = false;
            foreach (var go in targets.ToList())
            {
                foreach (var behaviour in go._Components.OfType<MonoBehaviour>().Where(b => Method(b.GetType(), methodName) != null).ToList())
                {
                    found = true;
                    Call(behaviour, methodName, value);
                }
            }
            if (!found && options == SendMessageOptions.RequireReceiver)
                Debug.LogError(string.Format("SendMessage {0} has no receiver!", methodName));
        }

        internal static void LoadScene(string name)
        {
            if (_Scenes.Any(s => s.Key == name))
                _PendingScene = name;
            else
                Debug.LogError(string.Format("Scene '{0}' couldn't be loaded because it has not been added to the build settings", name));
        }

        private static void Load(string name)
        {
            foreach (var root in Roots.Where(r => !r._Kept)) DestroyNow(root);
            var index = _Scenes.FindIndex(s => s.Key == name);
            ActiveScene = new Scene { name = name, buildIndex = index };
            _BuildingScene = true;
            try { _Scenes[index].Value(); }
            finally { _BuildingScene = false; }
            foreach (var go in _Objects.ToList()) WakeSelf(go);
        }

        internal static GameObject Prefab(string name)
        {
            if (!_Prefabs.TryGetValue(name, out var prefab) && _PrefabBuilders.TryGetValue(name, out var build))
            {
                var outer = _BuildingPrefab;
                _BuildingPrefab = true;
                try { _Prefabs[name] = prefab = build(); }
                finally { _BuildingPrefab = outer; }
            }
            return prefab;
        }

        internal static void Created(GameObject go)
        {
            if (_BuildingPrefab) return;
            go._Live = true;
            _Objects.Add(go);
        }

        /// <summary>Awake (and OnEnable) once, when the object is first active in the scene.</summary>
        internal static void WakeSelf(GameObject go)
        {
            if (!go._Live || _BuildingScene || !go.activeInHierarchy) return;
            foreach (var component in go._Components.Where(c => !c._Awoken).ToList())
            {
                component._Awoken = true;
                Call(component, "Awake");
                if (component is Behaviour behaviour && behaviour.enabled) Call(component, "OnEnable");
            }
        }

        internal static void Wake(GameObject go)
        {
            foreach (var g in Tree(go).ToList()) WakeSelf(g);
        }

        internal static IEnumerable<GameObject> Tree(GameObject go)
        {
            yield return go;
            foreach (var child in go.transform._Children.ToList())
            {
                foreach (var g in Tree(child.gameObject)) yield return g;
            }
        }

        internal static IEnumerable<GameObject> LiveObjects() { return _Objects.Where(g => g.activeInHierarchy); }

        internal static IEnumerable<Component> Live(Type type)
        {
            return LiveObjects().SelectMany(g => g._Components).Where(c => type.IsInstanceOfType(c) && !c._Destroyed);
        }

        private static List<MonoBehaviour> Behaviours() { return Live(typeof(MonoBehaviour)).Cast<MonoBehaviour>().Where(b => b._Awoken).ToList(); }

        private static bool IsActive(Behaviour b) { return !b._Destroyed && b.enabled && b.gameObject.activeInHierarchy; }

        private static void Each(string message)
        {
            foreach (var behaviour in Behaviours())
            {
                if (behaviour._Started && IsActive(behaviour)) Call(behaviour, message);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            var routine = new Routine { Owner = owner };
            routine.Stack.Push(body);
            if (Resume(routine)) _Routines.Add(routine);
            return new Coroutine();
        }

        /// <summary>Runs a coroutine to its next yield; false once it has ended.</summary>
        private static bool Resume(Routine routine)
        {
            while (routine.Stack.Count > 0)
            {
                var top = routine.Stack.Peek();
                if (!top.MoveNext())
                {
                    routine.Stack.Pop();
                    continue;
                }
                if (top.Current is IEnumerator inner)
                {
                    routine.Stack.Push(inner);
                    continue;
                }
                // Any other yielded value, including a Coroutine from StartCoroutine, waits only
                // until the next frame; in Unity, yielding a Coroutine waits until that coroutine
                // has ended.
                routine.Frame = _Frame + 1;
                routine.Until = top.Current is WaitForSeconds wait ? Time.time + wait._Seconds : 0f;
                return true;
            }
            return false;
        }

        /// <summary>Destroy takes effect at the end of the frame.</summary>
        internal static void Destroy(Object obj)
        {
            if (obj != null && !_ToDestroy.Contains(obj)) _ToDestroy.Add(obj);
        }

        /// <summary>
        /// Neither OnDisable nor OnDestroy is called on what is destroyed, unlike Unity, which
        /// calls them on components that had been awoken.
        /// </summary>
        private static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                foreach (var g in Tree(go).ToList())
                {
                    g._Destroyed = true;
                    g._Components.ForEach(c => c._Destroyed = true);
                    _Objects.Remove(g);
                }
                go.transform.SetParent(null, false);
            }
            else if (obj is Component component)
            {
                component._Destroyed = true;
                component._Owner._Components.Remove(component);
            }
        }

        /// <summary>
        /// Instantiate: a deep copy of a GameObject (children, components with their serialized
        /// fields, references inside the copy pointing at the copy), woken at once; other assets
        /// are copied.
        /// </summary>
        internal static Object Clone(Object original)
        {
            // A component given alone is copied by itself, without a GameObject; Unity's
            // Instantiate on a component clones its whole GameObject and returns the matching
            // component of the copy.
            if (!(original is GameObject source))
            {
                var copy = original.Copy();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            var root = CloneTree(source, null, map);
            root.name = source.name + "(Clone)";
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
            {
                for (var type = pair.Key.GetType(); type != typeof(Component); type = type.BaseType)
                {
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (field.IsDefined(typeof(NonSerializedAttribute)) || !field.IsPublic && !field.IsDefined(typeof(SerializeField))) continue;
                        var value = field.GetValue(pair.Key);
                        field.SetValue(pair.Value, value is Object o && map.TryGetValue(o, out var inCopy) ? inCopy : value);
                    }
                }
            }
            Wake(root);
            return root;
        }

        private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { tag = source.tag, _Active = source._Active };
            var from = (RectTransform)source.transform;
            var to = (RectTransform)go.transform;
            to.SetParent(parent, false);
            to.localPosition = from.localPosition;
            to.localEulerAngles = from.localEulerAngles;
            to.sizeDelta = from.sizeDelta;
            map[source] = go;
            map[from] = to;
            foreach (var component in source._Components.Skip(1))
            {
                var copy = (Component)Activator.CreateInstance(component.GetType());
                copy._Owner = go;
                if (copy is Behaviour behaviour) behaviour.enabled = ((Behaviour)component).enabled;
                go._Components.Add(copy);
                map[component] = copy;
            }
            foreach (var child in source.transform._Children) CloneTree(child.gameObject, to, map);
            return go;
        }
    }
}
