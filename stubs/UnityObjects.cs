// Stand-in for the engine's core (UnityEngine): objects, the hierarchy, behaviours and their messages,
// coroutines, Instantiate and Destroy, and the frame loop that the host drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public string name { get; set; }

        static bool IsNull(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object o) => o is Object u && this == u;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => $"{name} ({GetType().Name})";

        /// <summary>The active objects of the loaded scenes, and their components, of type T.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object => SceneManager.loaded.SelectMany(s => s.objects).Where(g => g.activeInHierarchy)
            .SelectMany(g => g.components.Prepend<Object>(g)).OfType<T>().ToArray();

        /// <summary>Takes effect at the end of the frame, children included.</summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go) Engine.toDestroy.Add(go);
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent = null)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(original, map);
            foreach (Component c in map.Values.OfType<Component>())
                for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.GetValue(c) is Object o && map.TryGetValue(o, out Object mapped)) f.SetValue(c, mapped);
            copy.transform.localPosition = position;
            copy.transform.localRotation = rotation;
            copy.SetScene(SceneManager.activeScene);
            if (parent != null) copy.transform.SetParent(parent, true);
            copy.Wake();
            return copy;
        }

        static GameObject CloneTree(GameObject original, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name) { tag = original.tag, layer = original.layer, activeSelf = original.activeSelf };
            map[original] = copy;
            map[original.transform] = copy.transform;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            foreach (Component c in original.components.Skip(1))
            {
                var clone = (Component)c.MemberwiseClone();
                clone.gameObject = copy;
                if (clone is MonoBehaviour mb) mb.coroutines = new List<Coroutine>();
                if (clone is Behaviour b) b.awoken = b.started = false;
                copy.components.Add(clone);
                map[c] = clone;
            }
            foreach (Transform child in original.transform.children)
                CloneTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Scene scene;
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf { get; internal set; } = true;
        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;

        public GameObject() : this("New Game Object") { }

        /// <summary>With RectTransform among the types, that is its transform.</summary>
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            components.Add(types.Contains(typeof(RectTransform)) ? new RectTransform { gameObject = this } : new Transform { gameObject = this });
            scene = SceneManager.activeScene;
            scene?.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public bool CompareTag(string t) => tag == t;

        internal void SetScene(Scene s)
        {
            scene?.objects.Remove(this);
            scene = s;
            s?.objects.Add(this);
            foreach (Transform child in transform.children) child.gameObject.SetScene(s);
        }

        internal IEnumerable<GameObject> Tree(bool includeInactive)
        {
            if (!includeInactive && !activeSelf) yield break;
            yield return this;
            foreach (Transform child in transform.children.ToList())
                foreach (GameObject g in child.gameObject.Tree(includeInactive)) yield return g;
        }

        /// <summary>Awake and OnEnable for each behaviour of the active part of this tree, once its scene
        /// exists; with all set, OnEnable for the ones already awake too.</summary>
        internal void Wake(bool all = false)
        {
            if (scene == null || !scene.built || !activeInHierarchy) return;
            foreach (GameObject g in Tree(false).ToList())
                foreach (Behaviour b in g.components.OfType<Behaviour>().ToList())
                {
                    if (!g.activeInHierarchy || b.destroyed) break;
                    if (!b.awoken)
                    {
                        b.awoken = true;
                        Engine.live.Add(b);
                        b.Send("Awake");
                        if (b.enabled && g.activeInHierarchy) b.Send("OnEnable");
                    }
                    else if (all && b.enabled) b.Send("OnEnable");
                }
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            if (value)
            {
                activeSelf = true;
                Wake(true);
                return;
            }
            if (activeInHierarchy)
                foreach (GameObject g in Tree(false).ToList())
                    foreach (Behaviour b in g.components.OfType<Behaviour>())
                    {
                        if (b is MonoBehaviour mb) mb.StopAllCoroutines();
                        if (b.awoken && b.enabled) b.Send("OnDisable");
                    }
            activeSelf = false;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            Wake();
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Tree(includeInactive).SelectMany(g => g.components.OfType<T>()).ToArray();

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
                if (t.gameObject.GetComponent<T>() is T c) return c;
            return default;
        }

        public static void FindGameObjectsWithTag(string tag, List<GameObject> results)
        {
            results.Clear();
            results.AddRange(SceneManager.loaded.SelectMany(s => s.objects).Where(g => g.activeInHierarchy && g.CompareTag(tag)));
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public new string name => gameObject.name;
        public bool CompareTag(string t) => gameObject.CompareTag(t);
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
        public override string ToString() => $"{gameObject.name} ({GetType().Name})";
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; internal set; }
        public Vector3 localPosition = Vector3.zero;
        public Quaternion localRotation = Quaternion.identity;

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 forward => rotation * Vector3.forward;
        public void LookAt(Vector3 worldPosition) => rotation = Quaternion.LookRotation(worldPosition - position);
        public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 p = position;
            Quaternion r = rotation;
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            if (newParent != null && newParent.gameObject.scene != gameObject.scene) gameObject.SetScene(newParent.gameObject.scene);
            if (worldPositionStays) { position = p; rotation = r; }
        }
    }

    public class Behaviour : Component
    {
        internal bool awoken, started;
        bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (awoken && gameObject.activeInHierarchy) Send(value ? "OnEnable" : "OnDisable");
            }
        }

        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;

        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Calls the message method of that name, private ones included, if the script has one.</summary>
        internal void Send(string message)
        {
            if (!messages.TryGetValue((GetType(), message), out MethodInfo m))
            {
                for (Type t = GetType(); m == null && t != typeof(Behaviour); t = t.BaseType)
                    m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                messages[(GetType(), message)] = m;
            }
            try { m?.Invoke(this, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal List<Coroutine> coroutines = new List<Coroutine>();

        /// <summary>Runs the routine at once up to its first yield.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{name}' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            coroutines.Add(c);
            Engine.coroutines.Add(c);
            c.Step();
            return c;
        }

        public void StopCoroutine(Coroutine c)
        {
            if (c == null) return;
            c.done = true;
            coroutines.Remove(c);
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in coroutines.ToList()) StopCoroutine(c);
        }
    }

    public class ScriptableObject : Object { }

    public class YieldInstruction { }
    public class WaitForEndOfFrame : YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>Scenes load and unload at once, so a yielded operation is always done.</summary>
    public class AsyncOperation : YieldInstruction { }

    /// <summary>A running routine: a stack of enumerators, since a yielded IEnumerator runs to its end first.</summary>
    public class Coroutine : YieldInstruction
    {
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        readonly MonoBehaviour owner;
        internal bool done;
        internal object waitingFor;
        internal float resumeAt;
        internal int frame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal void Step()
        {
            waitingFor = null;
            while (!done && stack.Count > 0)
            {
                bool more;
                try { more = stack.Peek().MoveNext(); }
                catch (Exception e) { Debug.LogException(e); break; }
                if (!more) { stack.Pop(); continue; }
                if (done) return;
                object y = stack.Peek().Current;
                if (y is IEnumerator inner) { stack.Push(inner); continue; }
                if (y is AsyncOperation) continue;
                if (y is WaitForSeconds w) resumeAt = Time.time + w.seconds;
                waitingFor = y ?? this;
                frame = Engine.frameCount;
                return;
            }
            owner.StopCoroutine(this);
        }
    }

    /// <summary>The host's side of the engine: the frame loop and the state it keeps.</summary>
    public static class Engine
    {
        public const float FrameTime = 0.02f;
        internal static readonly List<Behaviour> live = new List<Behaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<GameObject> toDestroy = new List<GameObject>();
        internal static int frameCount;

        /// <summary>Keeps a GameObject out of every scene, as a prefab, never woken.</summary>
        public static GameObject Prefab(GameObject go)
        {
            go.SetScene(null);
            return go;
        }

        /// <summary>Forgets every scene and object, for a fresh start.</summary>
        public static void Reset()
        {
            live.Clear();
            coroutines.Clear();
            toDestroy.Clear();
            SceneManager.loaded.Clear();
            SceneManager.activeScene = null;
            Time.time = 0;
            Random.generator = new System.Random(0);
            Input.Clear();
            Application.quitRequested = false;
        }

        public static void Frame()
        {
            frameCount++;
            Time.time += FrameTime;
            foreach (Behaviour b in live.ToList())
                if (!b.started && b.isActiveAndEnabled && !b.destroyed) { b.started = true; b.Send("Start"); }
            Send("Update");
            foreach (Coroutine c in coroutines.ToList())
                if (!c.done && (c.waitingFor == c && c.frame < frameCount || c.waitingFor is WaitForSeconds && Time.time >= c.resumeAt)) c.Step();
            Send("LateUpdate");
            foreach (Coroutine c in coroutines.ToList())
                if (!c.done && c.waitingFor is WaitForEndOfFrame) c.Step();
            coroutines.RemoveAll(c => c.done);
            foreach (GameObject g in toDestroy.ToList()) DestroyNow(g);
            toDestroy.Clear();
            Input.EndFrame();
        }

        static void Send(string message)
        {
            foreach (Behaviour b in live.ToList())
                if (b.started && b.isActiveAndEnabled && !b.destroyed) b.Send(message);
        }

        internal static void DestroyNow(GameObject go)
        {
            if (go.destroyed) return;
            List<GameObject> tree = go.Tree(true).ToList();
            foreach (GameObject g in tree)
                foreach (Behaviour b in g.components.OfType<Behaviour>())
                {
                    if (b is MonoBehaviour mb) mb.StopAllCoroutines();
                    if (b.awoken && b.isActiveAndEnabled) b.Send("OnDisable");
                }
            foreach (GameObject g in tree)
            {
                foreach (Behaviour b in g.components.OfType<Behaviour>())
                    if (b.awoken) b.Send("OnDestroy");
                foreach (Component c in g.components) c.destroyed = true;
                g.destroyed = true;
            }
            live.RemoveAll(b => b.destroyed);
            go.transform.parent?.children.Remove(go.transform);
            go.SetScene(null);
        }
    }
}
