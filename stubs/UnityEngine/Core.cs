// Stand-in for the Unity engine: objects, components, transforms, the frame loop, time, input,
// saved preferences, scene loading and the entry points a host program uses to play the engine's part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public readonly float min, max;
        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }

    public class Object
    {
        string _name;
        internal bool _destroyed;

        public virtual string name { get { return _name; } set { _name = value; } }
        internal virtual bool IsDestroyed { get { return _destroyed; } }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.IsDestroyed, bNull = ReferenceEquals(b, null) || b.IsDestroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }
        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name; }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject clone = Runtime.Clone(source, null, map);
            clone.name = source.name + "(Clone)";
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            Runtime.Wake(clone);
            return map[original];
        }

        /// <summary>
        /// Destroy acts at once in this stub: the object leaves Runtime.Objects and compares equal
        /// to null right away, and no OnDestroy is sent. Unity waits until after the current
        /// frame's update loop and calls OnDestroy. Destroying a Transform is silently ignored
        /// here, where Unity logs an error.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go)
            {
                go.transform.SetParent(null);
                Runtime.DestroyTree(go);
            }
            else if (obj is Component c && !(c is Transform))
            {
                c.gameObject._components.Remove(c);
                c._destroyed = true;
            }
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true, _isAsset;
        /// <summary>
        /// Any string can be set as a tag in this stub, unlike Unity, which throws when the tag is
        /// not defined in the tag manager.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Runtime.Objects.Add(this);
        }

        public Transform transform { get { return (Transform)_components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return _activeSelf; } }
        public bool activeInHierarchy
        {
            get
            {
                Transform parent = transform.parent;
                return !_destroyed && !_isAsset && _activeSelf && (parent == null || parent.gameObject.activeInHierarchy);
            }
        }

        /// <summary>
        /// SetActive sends no OnEnable or OnDisable in this stub, unlike Unity. Activating only
        /// runs Awake for behaviours that are not yet awake.
        /// </summary>
        public void SetActive(bool value)
        {
            _activeSelf = value;
            if (value && !Runtime.Loading)
            {
                Runtime.Wake(this);
            }
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component._gameObject = this;
            _components.Add(component);
            if (!Runtime.Loading && _components.Count > 1 && activeInHierarchy)
            {
                Runtime.Wake(this);
            }
            return component;
        }

        public T GetComponent<T>() { return _components.OfType<T>().FirstOrDefault(); }
        public Component GetComponent(Type type) { return _components.FirstOrDefault(type.IsInstanceOfType); }
        public T[] GetComponents<T>() { return _components.OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            if (activeInHierarchy)
            {
                found.AddRange(_components.OfType<T>());
                foreach (Transform child in transform._children)
                {
                    found.AddRange(child.gameObject.GetComponentsInChildren<T>());
                }
            }
            return found.ToArray();
        }

        public static GameObject Find(string name)
        {
            return Runtime.Objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }

        /// <summary>
        /// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Runtime.Objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();
        }
    }

    public class Component : Object
    {
        internal GameObject _gameObject;

        public GameObject gameObject { get { return _gameObject; } }
        public Transform transform { get { return _gameObject.transform; } }
        public string tag { get { return _gameObject.tag; } set { _gameObject.tag = value; } }
        public override string name { get { return _gameObject.name; } set { _gameObject.name = value; } }
        internal override bool IsDestroyed { get { return _destroyed || _gameObject._destroyed; } }

        public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return _gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return _gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return _gameObject.GetComponentsInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// enabled is a plain field here, so changing it sends no OnEnable or OnDisable, unlike
        /// Unity's property.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool _awoken, _started;

        public void Invoke(string methodName, float time) { Runtime.AddInvoke(this, methodName, time, 0f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Runtime.AddInvoke(this, methodName, time, repeatRate); }
        public bool IsInvoking(string methodName) { return Runtime.IsInvoking(this, methodName); }
        public Coroutine StartCoroutine(IEnumerator routine) { return Runtime.StartCoroutine(this, routine); }
        public static void print(object message) { Debug.Log(message); }
    }

    public sealed class Coroutine
    {
        internal IEnumerator _routine;
        internal MonoBehaviour _owner;
        internal Coroutine _waitingFor, _waiter;
        internal bool _done;
        internal int _lastFrame;
    }

    public class Transform : Component
    {
        Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent { get { return _parent; } set { SetParent(value); } }

        // Keeps the world pose, as Unity's SetParent does by default.
        public void SetParent(Transform newParent)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            if (_parent != null)
            {
                _parent._children.Remove(this);
            }
            _parent = newParent;
            if (newParent != null)
            {
                newParent._children.Add(this);
            }
            position = worldPosition;
            rotation = worldRotation;
        }

        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.position + _parent.rotation * localPosition; }
            set { localPosition = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * (value - _parent.position); }
        }

        public Quaternion rotation
        {
            get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
            set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 up { get { return rotation * Vector3.up; } }
        public Vector3 right { get { return rotation * Vector3.right; } }

        public void Rotate(Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers); }
        public void Rotate(float xAngle, float yAngle, float zAngle) { Rotate(new Vector3(xAngle, yAngle, zAngle)); }
        public void Translate(Vector3 translation) { position += rotation * translation; }
        public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
        public void LookAt(Vector3 worldPosition, Vector3 worldUp) { rotation = Quaternion.LookRotation(worldPosition - position, worldUp); }
        public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }

        public Transform FindChild(string name) { return _children.FirstOrDefault(c => c.name == name); }
    }

    public static class Time
    {
        internal static double _time;
        public static float timeScale = 1f;
        /// <summary>
        /// deltaTime is fixed at timeScale / 60 rather than measured as in Unity. At a scale of 1
        /// each step advances Time.time by about 0.0167 s, so 60 RunFrames steps make exactly one
        /// second.
        /// </summary>
        public static float deltaTime { get { return timeScale / 60f; } }
        public static float time { get { return (float)_time; } }
    }

    public static class Input
    {
        internal static readonly bool[] _held = new bool[3], _wasHeld = new bool[3];
        public static Vector3 mousePosition { get; internal set; }
        public static bool GetMouseButton(int button) { return _held[button]; }
        public static bool GetMouseButtonDown(int button) { return _held[button] && !_wasHeld[button]; }
        public static bool GetMouseButtonUp(int button) { return !_held[button] && _wasHeld[button]; }
    }

    public static class Debug
    {
        public static void Log(object message) { EngineHost.Out.WriteLine("[log] " + message); }
    }

    public static class Screen
    {
        /// <summary>
        /// These are fixed, writable fields in this stub, while Unity's Screen.width and height are
        /// read-only properties that follow the actual window.
        /// </summary>
        public static int width = 800, height = 600;
    }

    public static class LayerMask
    {
        public static int NameToLayer(string layerName) { return Array.IndexOf(EngineHost.Layers, layerName); }
    }

    public static class Application
    {
        public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }
    }

    // Kept in a key=value file; the path comes from PLAYERPREFS_FILE, read again when it changes.
    public static class PlayerPrefs
    {
        static string _path;
        static Dictionary<string, int> _values;

        internal static Dictionary<string, int> Values
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".unity-standin", "playerprefs.txt");
                }
                if (path != _path)
                {
                    _path = path;
                    _values = new Dictionary<string, int>();
                    if (File.Exists(path))
                    {
                        foreach (string line in File.ReadAllLines(path))
                        {
                            string[] pair = line.Split('=');
                            if (pair.Length == 2 && int.TryParse(pair[1], out int value))
                            {
                                _values[pair[0]] = value;
                            }
                        }
                    }
                }
                return _values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out int value) ? value : defaultValue; }
        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void Save()
        {
            Dictionary<string, int> values = Values;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_path)));
            File.WriteAllLines(_path, values.OrderBy(p => p.Key, StringComparer.Ordinal).Select(p => p.Key + "=" + p.Value));
        }
    }

    // What a host program calls to play the engine's part.
    public static class EngineHost
    {
        public static TextWriter Out = Console.Out;
        public static int Errors;
        public static readonly string[] Layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "" };

        public static string CurrentScene { get { return Runtime.SceneName; } }
        public static IReadOnlyList<GameObject> Objects { get { return Runtime.Objects; } }
        public static IReadOnlyDictionary<string, int> PlayerPrefsValues { get { return PlayerPrefs.Values; } }

        // A script's exception is printed and counted, and the run goes on, as in Unity.
        public static void ReportException(Exception e)
        {
            Errors++;
            Out.WriteLine("[exception] " + e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n').FirstOrDefault()?.Trim());
        }

        public static void RegisterScene(string name, Action build) { Runtime.Scenes[name] = build; }
        public static void LoadScene(string name)
        {
            Runtime.PendingScene = null;
            Runtime.Load(name);
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Runtime.Step();
            }
        }

        public static GameObject CreatePrefab(string name)
        {
            var prefab = new GameObject(name);
            Runtime.Objects.Remove(prefab);
            prefab._isAsset = true;
            return prefab;
        }

        public static void SetMouse(Vector3 position, bool left, bool right)
        {
            Input.mousePosition = position;
            Input._held[0] = left;
            Input._held[1] = right;
        }
    }

    internal static class Runtime
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        internal static bool Loading;
        internal static string SceneName, PendingScene;
        static int _frame;
        static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour target, string method, double due, float repeat)> _invokes = new List<(MonoBehaviour, string, double, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();

        // Messages are found by name, public or private, on the type or its bases.
        static MethodInfo Method(Type type, string name)
        {
            if (!_methods.TryGetValue((type, name), out MethodInfo method))
            {
                for (Type t = type; method == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
                }
                _methods[(type, name)] = method;
            }
            return method;
        }

        internal static object Call(MonoBehaviour target, string name, object arg = null)
        {
            MethodInfo method = Method(target.GetType(), name);
            if (method == null)
            {
                return null;
            }
            try
            {
                return method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                EngineHost.ReportException(e.InnerException);
                return null;
            }
        }

        internal static void Send(GameObject go, string message, object arg)
        {
            foreach (MonoBehaviour behaviour in go.GetComponents<MonoBehaviour>())
            {
                Call(behaviour, message, arg);
            }
        }

        static MonoBehaviour[] Behaviours()
        {
            return Objects.ToArray().SelectMany(o => o.GetComponents<MonoBehaviour>()).ToArray();
        }

        // Awake for every behaviour under go that is active and not yet awake.
        internal static void Wake(GameObject go)
        {
            if (!go.activeInHierarchy)
            {
                return;
            }
            foreach (MonoBehaviour behaviour in go.GetComponents<MonoBehaviour>())
            {
                if (!behaviour._awoken && !behaviour.IsDestroyed)
                {
                    behaviour._awoken = true;
                    Call(behaviour, "Awake");
                }
            }
            foreach (Transform child in go.transform._children.ToArray())
            {
                Wake(child.gameObject);
            }
        }

        internal static GameObject Clone(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(source.name) { tag = source.tag, layer = source.layer, _activeSelf = source._activeSelf };
            map[source] = clone;
            map[source.transform] = clone.transform;
            clone.transform.SetParent(parent);
            clone.transform.localPosition = source.transform.localPosition;
            clone.transform.localRotation = source.transform.localRotation;
            foreach (Component component in source._components.Skip(1))
            {
                var copy = (Component)Activator.CreateInstance(component.GetType(), true);
                copy._gameObject = clone;
                clone._components.Add(copy);
                map[component] = copy;
            }
            foreach (Transform child in source.transform._children)
            {
                Clone(child.gameObject, clone.transform, map);
            }
            if (parent == null)
            {
                foreach (KeyValuePair<Object, Object> pair in map.ToArray())
                {
                    if (pair.Key is Component original && !(original is Transform))
                    {
                        CopyFields(original, (Component)pair.Value, map);
                    }
                }
            }
            return clone;
        }

        // Copies the serialized state; references into the cloned hierarchy point at the copies.
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
            {
                // Every instance field is copied, private and non-serialized ones too, unlike
                // Unity's Instantiate, which copies only serialized fields. List and array fields
                // end up shared between original and clone here, whereas Unity gives the clone its
                // own copies of serialized ones.
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = field.GetValue(from);
                    if (value is Object reference && map.TryGetValue(reference, out Object mapped))
                    {
                        value = mapped;
                    }
                    field.SetValue(to, value);
                }
            }
            if (to is MonoBehaviour behaviour)
            {
                behaviour._awoken = behaviour._started = false;
            }
        }

        internal static void DestroyTree(GameObject go)
        {
            go._destroyed = true;
            Objects.Remove(go);
            foreach (Transform child in go.transform._children.ToArray())
            {
                DestroyTree(child.gameObject);
            }
        }

        internal static void Load(string name)
        {
            if (!Scenes.TryGetValue(name, out Action build))
            {
                Debug.Log("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            foreach (GameObject go in Objects.ToArray())
            {
                DestroyTree(go);
            }
            _coroutines.Clear();
            _invokes.Clear();
            SceneName = name;
            Loading = true;
            try
            {
                build();
            }
            finally
            {
                Loading = false;
            }
            foreach (GameObject go in Objects.ToArray())
            {
                if (go.transform.parent == null)
                {
                    Wake(go);
                }
            }
        }

        internal static void RequestLoad(string name)
        {
            if (Scenes.ContainsKey(name))
            {
                PendingScene = name;
            }
            else
            {
                Load(name);
            }
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float delay, float repeat)
        {
            _invokes.Add((target, method, Time._time + delay, repeat));
        }

        internal static bool IsInvoking(MonoBehaviour target, string method)
        {
            return _invokes.Any(i => i.target == target && i.method == method);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine { _routine = routine, _owner = owner };
            _coroutines.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        /// <summary>
        /// Only a yielded Coroutine that has not finished makes the routine wait. Any other yielded
        /// value resumes it on the next frame, unlike Unity, which honours WaitForSeconds and
        /// similar yield instructions.
        /// </summary>
        static void Advance(Coroutine coroutine)
        {
            coroutine._lastFrame = _frame;
            bool more;
            try
            {
                more = coroutine._routine.MoveNext();
            }
            catch (Exception e)
            {
                EngineHost.ReportException(e);
                more = false;
            }
            if (!more)
            {
                coroutine._done = true;
                Coroutine waiter = coroutine._waiter;
                if (waiter != null && !waiter._done)
                {
                    waiter._waitingFor = null;
                    Advance(waiter);
                }
            }
            else if (coroutine._routine.Current is Coroutine inner && !inner._done)
            {
                coroutine._waitingFor = inner;
                inner._waiter = coroutine;
            }
        }

        // One frame: Start, physics, Update, coroutines, Invokes, then a requested scene load.
        internal static void Step()
        {
            _frame++;
            Time._time += Time.deltaTime;
            // This loop calls only Start and then, further down, Update. No LateUpdate follows
            // Update as it would in Unity.
            foreach (MonoBehaviour behaviour in Behaviours())
            {
                if (!behaviour._started && behaviour._awoken && behaviour.enabled && behaviour.gameObject.activeInHierarchy)
                {
                    behaviour._started = true;
                    if (Call(behaviour, "Start") is IEnumerator routine)
                    {
                        StartCoroutine(behaviour, routine);
                    }
                }
            }
            Physics.Step();
            foreach (MonoBehaviour behaviour in Behaviours())
            {
                if (behaviour._started && behaviour.enabled && behaviour.gameObject.activeInHierarchy)
                {
                    Call(behaviour, "Update");
                }
            }
            foreach (Coroutine coroutine in _coroutines.ToArray())
            {
                // Unity stops the coroutines of an object that is deactivated or destroyed.
                if (coroutine._owner.IsDestroyed || !coroutine._owner.gameObject.activeInHierarchy)
                {
                    coroutine._done = true;
                }
                else if (!coroutine._done && coroutine._waitingFor == null && coroutine._lastFrame != _frame)
                {
                    Advance(coroutine);
                }
            }
            _coroutines.RemoveAll(c => c._done);
            var due = _invokes.Where(i => i.due <= Time._time + 1e-6).ToList();
            _invokes.RemoveAll(i => i.due <= Time._time + 1e-6);
            foreach (var invoke in due)
            {
                if (invoke.target.IsDestroyed)
                {
                    continue;
                }
                Call(invoke.target, invoke.method);
                if (invoke.repeat > 0f)
                {
                    _invokes.Add((invoke.target, invoke.method, invoke.due + invoke.repeat, invoke.repeat));
                }
            }
            Array.Copy(Input._held, Input._wasHeld, 3);
            if (PendingScene != null)
            {
                string scene = PendingScene;
                PendingScene = null;
                Load(scene);
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Runtime.RequestLoad(sceneName); }
    }
}
