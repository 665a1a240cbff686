// Stand-in for the Unity engine (not Unity itself): objects, components, scenes and the frame loop
// that the host program drives. It draws nothing, plays no sound and detects no collisions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string _name = "";

        public virtual string name { get { return _name; } set { _name = value; } }

        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool an = !a, bn = !b;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && !this; }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name; }

        public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Clone(original); }
        /// <summary>
        /// Only GameObjects are destroyed when the queue is flushed. A component passed here is
        /// taken off the queue and left in place, whereas Unity removes that component from its
        /// object at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj) { if (obj) Engine.pendingDestroy.Add(obj); }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            go.transform.root.gameObject.dontDestroy = true;
        }
        public static Object[] FindObjectsOfType(Type type)
        {
            // Only components are searched, so asking for typeof(GameObject) gives an empty array
            // here, while Unity returns the active GameObjects.
            var found = Engine.ActiveObjects().SelectMany(g => g.components).Where(type.IsInstanceOfType).ToArray();
            Array result = Array.CreateInstance(type, found.Length);
            Array.Copy(found, result, found.Length);
            return (Object[])result;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true, dontDestroy, asset;
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; private set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
            transform.gameObject = this;
            this.components.Add(transform);
            Engine.roots.Add(this);
            foreach (Type t in components)
                if (t != typeof(RectTransform)) AddComponent(t);
        }

        public bool activeSelf { get { return activeSelfValue; } }
        public bool activeInHierarchy
        {
            get { return activeSelfValue && !destroyed && (transform.parent == null ? !asset : transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue != value) Engine.Change(this, () => activeSelfValue = value);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (!Engine.building && activeInHierarchy && c is MonoBehaviour b) Engine.Activate(b);
            return c;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }
        /// <summary>Here and in the active children.</summary>
        public T[] GetComponentsInChildren<T>()
        {
            return Engine.Tree(this).Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
        }

        /// <summary>Calls the named method on every MonoBehaviour here, as the host delivers contacts and native callbacks.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            // A name that no behaviour here declares is silently ignored, unlike Unity's default
            // RequireReceiver option, which logs an error.
            foreach (var b in components.OfType<MonoBehaviour>().ToList())
                Engine.Call(b, methodName, value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public virtual Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        public bool enabled
        {
            get { return _enabled; }
            set
            {
                _enabled = value;
                if (this is MonoBehaviour b && !Engine.building && gameObject.activeInHierarchy)
                {
                    if (value) Engine.Activate(b); else Engine.Deactivate(b);
                }
            }
        }
    }

    public class Coroutine
    {
        internal IEnumerator routine;
        internal object waitFor;
        internal MonoBehaviour owner;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, live, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { routine = routine, owner = this };
            // Only a yielded IEnumerator, such as a CustomYieldInstruction, is waited on. A
            // yielded Coroutine resumes the next frame, whereas Unity waits for that coroutine to
            // finish. A coroutine started on an inactive object is accepted here and dropped at
            // the next frame, where Unity refuses to start it and logs an error.
            if (Engine.Step(c)) Engine.coroutines.Add(c);
            return c;
        }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    /// <summary>The host's side of the stand-in: scenes, assets, input and the frame loop.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        internal static bool building;
        internal static int pendingScene = -1;
        /// <summary>Exceptions thrown by scripts; like Unity, the stand-in logs them and goes on.</summary>
        public static readonly List<Exception> errors = new List<Exception>();

        public static void RegisterScene(int buildIndex, Action build) { scenes[buildIndex] = build; }
        public static void RegisterResource(string path, Object asset) { resources[path] = asset; }

        /// <summary>Takes a GameObject out of the scene and keeps it as an asset (a prefab).</summary>
        public static GameObject Asset(GameObject go)
        {
            roots.Remove(go);
            go.asset = true;
            return go;
        }

        public static IEnumerable<GameObject> Tree(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform.children.ToList())
                foreach (GameObject g in Tree(child.gameObject))
                    yield return g;
        }

        /// <summary>Every active object of the loaded scenes, parents before children, in sibling order.</summary>
        public static List<GameObject> ActiveObjects()
        {
            return roots.ToList().SelectMany(Tree).Where(g => g.activeInHierarchy).ToList();
        }

        public static void LoadScene(int buildIndex)
        {
            pendingScene = -1;
            foreach (GameObject go in roots.Where(g => !g.dontDestroy).ToList()) DestroyNow(go);
            building = true;
            try { scenes[buildIndex](); }
            finally { building = false; }
            Notify(roots.ToList().SelectMany(Tree).ToList());
            FlushDestroys();
        }

        /// <summary>One frame: Start, FixedUpdate, the rigidbodies' motion, Update, LateUpdate, coroutines, destroys, then a scene load asked for.</summary>
        public static void Frame(float dt)
        {
            Time.deltaTime = dt * Time.timeScale;
            foreach (MonoBehaviour b in Live()) if (!b.started) Run(b, null);
            // FixedUpdate runs exactly once per frame with the frame's scaled delta. Unity runs it
            // on a fixed timestep, so it can run zero, one or several times in a frame.
            foreach (MonoBehaviour b in Live()) Run(b, "FixedUpdate");
            foreach (GameObject go in ActiveObjects())
            {
                Rigidbody rb = go.GetComponent<Rigidbody>();
                // Motion is only velocity times the scaled delta, with no gravity added, unlike a
                // Unity Rigidbody, whose useGravity is on by default.
                if (rb) go.transform.position += rb.velocity * Time.deltaTime;
            }
            foreach (MonoBehaviour b in Live()) Run(b, "Update");
            foreach (MonoBehaviour b in Live()) Run(b, "LateUpdate");
            // Coroutines resume after LateUpdate here. Unity resumes those that yielded null after
            // Update and before LateUpdate.
            foreach (Coroutine c in coroutines.ToList())
            {
                if (!c.owner || !c.owner.gameObject.activeInHierarchy || !Step(c)) coroutines.Remove(c);
            }
            FlushDestroys();
            Input.EndFrame();
            if (pendingScene >= 0) LoadScene(pendingScene);
        }

        static List<MonoBehaviour> Live()
        {
            return ActiveObjects().SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.awoken).ToList();
        }

        static void Run(MonoBehaviour b, string message)
        {
            if (!b || !b.enabled || !b.gameObject.activeInHierarchy) return;
            if (!b.started)
            {
                b.started = true;
                Call(b, "Start");
            }
            if (message != null) Call(b, message);
        }

        internal static bool Step(Coroutine c)
        {
            if (c.waitFor is IEnumerator e && e.MoveNext()) return true;
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception ex) { Report(ex); return false; }
            c.waitFor = more ? c.routine.Current : null;
            return more;
        }

        /// <summary>Makes a change, then sends OnEnable/OnDisable (and a first Awake) where activeInHierarchy flipped.</summary>
        internal static void Change(GameObject go, Action change)
        {
            List<GameObject> tree = Tree(go).ToList();
            var before = tree.Select(g => g.activeInHierarchy).ToList();
            change();
            if (!building) Notify(tree.Where((g, i) => g.activeInHierarchy != before[i]).ToList());
        }

        internal static void Notify(List<GameObject> changed)
        {
            foreach (GameObject go in changed)
                foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList())
                {
                    if (go.activeInHierarchy) Activate(b); else Deactivate(b);
                }
        }

        internal static void Activate(MonoBehaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            if (b.enabled && !b.live && b.gameObject.activeInHierarchy)
            {
                b.live = true;
                Call(b, "OnEnable");
            }
        }

        internal static void Deactivate(MonoBehaviour b)
        {
            if (!b.live) return;
            b.live = false;
            Call(b, "OnDisable");
        }

        static void FlushDestroys()
        {
            while (pendingDestroy.Count > 0)
            {
                Object o = pendingDestroy[0];
                pendingDestroy.RemoveAt(0);
                if (o is GameObject go) DestroyNow(go);
            }
        }

        static void DestroyNow(GameObject go)
        {
            if (!go) return;
            List<GameObject> tree = Tree(go).ToList();
            foreach (GameObject g in tree)
                foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList()) Deactivate(b);
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            roots.Remove(go);
            foreach (GameObject g in tree)
            {
                g.destroyed = true;
                foreach (Component c in g.components) c.destroyed = true;
            }
        }

        static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();

        /// <summary>Calls a script's message method by name, as Unity does, whatever its access.</summary>
        internal static void Call(object target, string name, object arg = null)
        {
            Type type = target.GetType();
            if (!methods.TryGetValue((type, name), out MethodInfo[] found))
            {
                var list = new List<MethodInfo>();
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name && m.GetParameters().Length <= 1));
                methods[(type, name)] = found = list.ToArray();
            }
            MethodInfo method = found.FirstOrDefault(m => m.GetParameters().Length == (arg == null ? 0 : 1)) ?? found.FirstOrDefault();
            if (method == null) return;
            try { method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException ex) { Report(ex.InnerException); }
        }

        public static void Report(Exception ex)
        {
            errors.Add(ex);
            Console.WriteLine(ex.GetType().Name + ": " + ex.Message + "\n" + ex.StackTrace);
        }

        internal static Object Clone(Object original)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(source, map);
            copy.name = source.name + "(Clone)";
            roots.Add(copy);
            foreach (var pair in map)
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
            if (!building) Notify(Tree(copy).ToList());
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            roots.Remove(go);
            go.tag = source.tag;
            go.layer = source.layer;
            go.activeSelfValue = source.activeSelfValue;
            Transform from = source.transform, to = go.transform;
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            if (from is RectTransform rf) ((RectTransform)to).sizeDelta = rf.sizeDelta;
            map[source] = go;
            map[from] = to;
            foreach (Component c in source.components.Skip(1))
            {
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.gameObject = go;
                go.components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in from.children)
            {
                Transform t = CloneTree(child.gameObject, map).transform;
                t.parentValue = to;
                to.children.Add(t);
            }
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
            {
                if (t == typeof(MonoBehaviour)) continue;
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Public fields of any type are copied by reference. A List or a plain class
                    // object ends up shared by the original and the copy, and a Dictionary is
                    // carried over, whereas Unity's serialization gives the copy its own
                    // serializable collections and leaves unserializable ones at their initial
                    // value.
                    if (engine || (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly)
                        f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object c) ? c : o;
            if (value is Events.UnityEventBase e) return e.Clone(map);
            // Arrays of primitives are returned as they are, so the clone shares the same int or
            // float array with the original, whereas Unity gives the clone its own copy.
            if (value is Array a && !a.GetType().GetElementType().IsPrimitive)
            {
                var copy = (Array)a.Clone();
                for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
                return copy;
            }
            return value;
        }
    }
}
