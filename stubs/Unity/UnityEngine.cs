// Stand-in for the Unity engine (namespace UnityEngine), written from the calls that the game's
// scripts make: the GameObject/Component/Transform tree, the MonoBehaviour lifecycle, coroutines,
// a virtual clock, logging and random numbers. Nothing is drawn and nothing runs on its own: the
// host drives every frame through UnityLoop.Step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Unity declares HeaderAttribute with AllowMultiple = true and derives it from
    /// PropertyAttribute. This stub does neither, so putting two [Header] attributes on one field
    /// fails to compile here.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        public readonly string header;

        public HeaderAttribute(string header)
        {
            this.header = header;
        }
    }

    /// <summary>Marks a non-public field as inspector data, which Object.Instantiate copies.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    public class Object
    {
        private string m_name = "";
        internal bool destroyed;

        /// <summary>A component's name is its GameObject's name, as in Unity.</summary>
        public string name
        {
            get { return this is Component c ? c.gameObject.name : m_name; }
            set
            {
                if (this is Component c)
                {
                    c.gameObject.name = value;
                }
                else
                {
                    m_name = value;
                }
            }
        }

        /// <summary>A destroyed object compares equal to null, as in Unity.</summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => o != null;

        /// <summary>
        /// This is reference equality only. In Unity, Equals goes through the same null-aware
        /// comparison as ==, so a destroyed object's Equals(null) gives true in Unity but false
        /// here.
        /// </summary>
        public override bool Equals(object other) => ReferenceEquals(this, other);

        public override int GetHashCode() => base.GetHashCode();

        public override string ToString() => name + " (" + GetType().Name + ")";

        /// <summary>Destroys the object at the end of the current frame (of the next Step when
        /// called between frames).</summary>
        public static void Destroy(Object obj)
        {
            if (obj != null)
            {
                UnityLoop.pendingDestroy.Add(obj);
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj != null)
            {
                obj.DestroyNow();
            }
        }

        internal virtual void DestroyNow() => destroyed = true;

        /// <summary>There is one scene and it is never unloaded, so this changes nothing.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        /// <summary>The first component of the type on an active scene object, in creation order.</summary>
        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in UnityLoop.objects)
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.components)
                {
                    if (type.IsInstanceOfType(c))
                    {
                        return c;
                    }
                }
            }
            return null;
        }

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);

        /// <summary>
        /// A GameObject or component is cloned with its whole tree: every component is created anew
        /// and gets the public and [SerializeField] fields of its original (arrays and lists copied,
        /// references into the cloned tree pointed at the clones); then Awake and OnEnable run.
        /// Any other object is copied member by member.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                Object clone = (Object)((Object)original).MemberwiseClone();
                clone.m_name = original.name + "(Clone)";
                return (T)clone;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(source, map);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component c && !(c is Transform))
                {
                    CopyFields(c, (Component)pair.Value, map);
                }
            }
            copy.transform.SetParent(parent, false);
            UnityLoop.SyncTree(copy);
            return (T)map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name);
            go.SetActiveRaw(source.activeSelf);
            Transform from = source.transform;
            Transform to = go.transform;
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            map[source] = go;
            map[from] = to;
            foreach (Component c in source.components)
            {
                if (!(c is Transform))
                {
                    Component k = (Component)Activator.CreateInstance(c.GetType(), true);
                    go.Attach(k);
                    map[c] = k;
                }
            }
            foreach (Transform child in from.children)
            {
                CloneTree(child.gameObject, map).transform.AttachTo(to);
            }
            return go;
        }

        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(flags))
                {
                    Type ft = f.FieldType;
                    bool serialized = f.IsPublic ? !f.IsDefined(typeof(NonSerializedAttribute)) : f.IsDefined(typeof(SerializeField));
                    bool generic = ft.IsGenericType && ft.GetGenericTypeDefinition() != typeof(List<>);
                    if (serialized && !f.IsInitOnly && !generic && !typeof(Delegate).IsAssignableFrom(ft))
                    {
                        f.SetValue(to, CopyValue(f.GetValue(from), map));
                    }
                }
            }
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            }
            if (value is Array array && array.Rank == 1)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(CopyValue(copy.GetValue(i), map), i);
                }
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(CopyValue(item, map));
                }
                return copy;
            }
            // Any other reference, including an instance of a [Serializable] class, is returned as
            // it is, so the original and the clone share it. Unity serializes such a field by
            // value and gives the clone its own copy.
            return value;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private bool m_active = true;
        internal bool isAsset;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            UnityLoop.objects.Add(this);
            Attach(new Transform());
        }

        public Transform transform => (Transform)components[0];

        public GameObject gameObject => this;

        public bool activeSelf => m_active;

        public bool activeInHierarchy => m_active && !isAsset && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>Active in its own tree, whether or not that tree is a prefab.</summary>
        internal bool activeForSearch => m_active && (transform.parent == null || transform.parent.gameObject.activeForSearch);

        public void SetActive(bool value)
        {
            if (m_active != value)
            {
                m_active = value;
                UnityLoop.SyncTree(this);
            }
        }

        internal void SetActiveRaw(bool value) => m_active = value;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            Component c = (Component)Activator.CreateInstance(componentType, true);
            Attach(c);
            c.Added();
            c.Sync();
            return c;
        }

        internal void Attach(Component c)
        {
            c.owner = this;
            components.Add(c);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T found)
                {
                    return found;
                }
            }
            return default(T);
        }

        /// <summary>Depth first over this object and its children; only active objects unless
        /// includeInactive.</summary>
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            if (includeInactive || activeForSearch)
            {
                Collect(found, includeInactive, true);
            }
            return found.Count > 0 ? found[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            if (includeInactive || activeForSearch)
            {
                Collect(found, includeInactive, false);
            }
            return found.ToArray();
        }

        private void Collect<T>(List<T> found, bool includeInactive, bool firstOnly)
        {
            foreach (Component c in components)
            {
                if (c is T item)
                {
                    found.Add(item);
                    if (firstOnly)
                    {
                        return;
                    }
                }
            }
            foreach (Transform child in transform.children)
            {
                if (includeInactive || child.gameObject.m_active)
                {
                    child.gameObject.Collect(found, includeInactive, firstOnly);
                    if (firstOnly && found.Count > 0)
                    {
                        return;
                    }
                }
            }
        }

        internal override void DestroyNow()
        {
            if (destroyed)
            {
                return;
            }
            foreach (Transform child in transform.children.ToArray())
            {
                child.gameObject.DestroyNow();
            }
            foreach (Component c in components.ToArray())
            {
                if (!(c is Transform))
                {
                    c.DestroyNow();
                }
            }
            transform.AttachTo(null);
            transform.destroyed = true;
            destroyed = true;
            UnityLoop.objects.Remove(this);
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject => owner;

        public Transform transform => owner.transform;

        public T GetComponent<T>() => owner.GetComponent<T>();

        public T GetComponentInChildren<T>(bool includeInactive = false) => owner.GetComponentInChildren<T>(includeInactive);

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => owner.GetComponentsInChildren<T>(includeInactive);

        /// <summary>Adds a component that this one needs, as [RequireComponent] does.</summary>
        internal void Require<T>() where T : Component
        {
            if (GetComponent<T>() == null)
            {
                owner.AddComponent<T>();
            }
        }

        /// <summary>Runs once when AddComponent adds this component, before Awake.</summary>
        internal virtual void Added()
        {
        }

        /// <summary>Brings the lifecycle in line with the object's active state.</summary>
        internal virtual void Sync()
        {
        }

        internal override void DestroyNow()
        {
            if (destroyed)
            {
                return;
            }
            if (this is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted; destroy the GameObject instead.");
                return;
            }
            owner.components.Remove(this);
            destroyed = true;
        }
    }

    public class Transform : Component, IEnumerable
    {
        private Transform m_parent;
        internal readonly List<Transform> children = new List<Transform>();

        internal Transform()
        {
        }

        public Vector3 localPosition { get; set; }

        public Quaternion localRotation { get; set; } = Quaternion.identity;

        public Vector3 localScale { get; set; } = Vector3.one;

        /// <summary>Setting the parent keeps the world position, rotation and scale, as in Unity.</summary>
        public Transform parent
        {
            get { return m_parent; }
            set { SetParent(value, true); }
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        public Vector3 position
        {
            get { return m_parent == null ? localPosition : m_parent.TransformPoint(localPosition); }
            set { localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return m_parent == null ? localRotation : m_parent.rotation * localRotation; }
            set { localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }

        public Vector3 lossyScale => m_parent == null ? localScale : Vector3.Scale(m_parent.lossyScale, localScale);

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 p = localPosition + localRotation * Vector3.Scale(localScale, point);
            return m_parent == null ? p : m_parent.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = m_parent == null ? point : m_parent.InverseTransformPoint(point);
            p = Quaternion.Inverse(localRotation) * (p - localPosition);
            return new Vector3(Divide(p.x, localScale.x), Divide(p.y, localScale.y), Divide(p.z, localScale.z));
        }

        private static float Divide(float a, float b) => b == 0 ? 0 : a / b;

        public void SetParent(Transform parent) => SetParent(parent, true);

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(parent, m_parent))
            {
                return;
            }
            for (Transform t = parent; t != null; t = t.m_parent)
            {
                if (ReferenceEquals(t, this))
                {
                    Debug.LogError("Cannot make " + name + " a child of its own descendant.");
                    return;
                }
            }
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            AttachTo(parent);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                Vector3 s = parent == null ? Vector3.one : parent.lossyScale;
                localScale = new Vector3(Divide(worldScale.x, s.x), Divide(worldScale.y, s.y), Divide(worldScale.z, s.z));
            }
            UnityLoop.SyncTree(gameObject);
        }

        internal void AttachTo(Transform parent)
        {
            if (m_parent != null)
            {
                m_parent.children.Remove(this);
            }
            m_parent = parent;
            if (parent != null)
            {
                parent.children.Add(this);
            }
        }
    }

    public class Behaviour : Component
    {
        [SerializeField]
        private bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled != value)
                {
                    m_Enabled = value;
                    Sync();
                }
            }
        }

        public bool isActiveAndEnabled => m_Enabled && !destroyed && gameObject.activeInHierarchy;
    }

    /// <summary>
    /// Awake, OnEnable, Start, Update, LateUpdate, OnDisable and OnDestroy are found by name at any
    /// access level and called as Unity calls them.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool live;
        internal bool started;
        private bool wasActive;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                throw new ArgumentNullException(nameof(routine));
            }
            if (destroyed || !gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return UnityLoop.StartCoroutine(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.done = true;
            }
        }

        public void StopCoroutine(IEnumerator routine) => UnityLoop.StopCoroutines(this, routine);

        public void StopAllCoroutines() => UnityLoop.StopCoroutines(this, null);

        internal override void Sync()
        {
            bool active = !destroyed && gameObject.activeInHierarchy;
            if (active && !awoken)
            {
                awoken = true;
                UnityLoop.Call(this, "Awake");
                active = !destroyed && gameObject.activeInHierarchy;
            }
            bool on = active && enabled;
            if (on != live)
            {
                live = on;
                UnityLoop.Call(this, on ? "OnEnable" : "OnDisable");
            }
            if (wasActive && !active)
            {
                StopAllCoroutines();
            }
            wasActive = active;
        }

        internal override void DestroyNow()
        {
            if (destroyed)
            {
                return;
            }
            if (live)
            {
                live = false;
                UnityLoop.Call(this, "OnDisable");
            }
            if (awoken)
            {
                UnityLoop.Call(this, "OnDestroy");
            }
            StopAllCoroutines();
            base.DestroyNow();
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>Waits, one frame at a time, until the predicate is true.</summary>
    public sealed class WaitUntil : IEnumerator
    {
        private readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        object IEnumerator.Current => null;

        bool IEnumerator.MoveNext() => !predicate();

        void IEnumerator.Reset()
        {
        }
    }

    /// <summary>
    /// A running coroutine: a stack of enumerators, so that a yielded IEnumerator runs to its end
    /// before its caller goes on. It waits a frame on null (and anything unknown), on the virtual
    /// clock for WaitForSeconds, and until done for a yielded Coroutine or WWW.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        private object waitingFor;
        private double resumeAt;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
            stack.Push(routine);
        }

        internal void Advance()
        {
            if (owner == null)
            {
                done = true;
            }
            if (done || !Ready())
            {
                return;
            }
            waitingFor = null;
            try
            {
                while (!done && stack.Count > 0)
                {
                    IEnumerator top = stack.Peek();
                    if (!top.MoveNext())
                    {
                        stack.Pop();
                        continue;
                    }
                    object yielded = top.Current;
                    if (yielded is IEnumerator nested)
                    {
                        stack.Push(nested);
                        continue;
                    }
                    waitingFor = yielded;
                    if (yielded is WaitForSeconds wait)
                    {
                        resumeAt = Time.clock + wait.seconds;
                    }
                    return;
                }
            }
            catch (Exception e)
            {
                UnityLoop.Report(e);
            }
            done = true;
        }

        private bool Ready()
        {
            if (waitingFor is WaitForSeconds)
            {
                return Time.clock + 1e-6 >= resumeAt;
            }
            if (waitingFor is Coroutine other)
            {
                return other.done;
            }
            if (waitingFor is WWW www)
            {
                return www.isDone;
            }
            return true;
        }
    }

    /// <summary>The virtual clock: it moves only when the host calls UnityLoop.Step.</summary>
    public static class Time
    {
        internal static double clock;

        public static float time => (float)clock;

        public static float deltaTime { get; internal set; }

        public static int frameCount { get; internal set; }
    }

    /// <summary>
    /// The host's side of the engine: the frame loop that Unity would run, and a reset for tests.
    /// </summary>
    public static class UnityLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Exceptions thrown by script callbacks, coroutines and tween callbacks; Unity
        /// logs them and goes on, and so does the loop.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        /// <summary>
        /// One frame: advances the clock, runs pending Starts, every live behaviour's Update, the
        /// coroutines, the tweens, LateUpdate, and then the destroys asked for.
        /// </summary>
        public static void Step(float deltaTime)
        {
            Time.clock += deltaTime;
            Time.deltaTime = deltaTime;
            Time.frameCount++;
            List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
            {
                foreach (Component c in go.components)
                {
                    if (c is MonoBehaviour b && b.live)
                    {
                        behaviours.Add(b);
                    }
                }
            }
            foreach (MonoBehaviour b in behaviours)
            {
                if (b.live && !b.started)
                {
                    b.started = true;
                    if (Call(b, "Start") is IEnumerator routine)
                    {
                        b.StartCoroutine(routine);
                    }
                }
            }
            RunAll(behaviours, "Update");
            foreach (Coroutine co in coroutines.ToArray())
            {
                co.Advance();
            }
            coroutines.RemoveAll(co => co.done);
            Holoville.HOTween.HOTween.Step(deltaTime);
            RunAll(behaviours, "LateUpdate");
            while (pendingDestroy.Count > 0)
            {
                Object[] doomed = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object o in doomed)
                {
                    o.DestroyNow();
                }
            }
        }

        /// <summary>Drops every object, coroutine and tween without callbacks; the clock goes back
        /// to 0.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components)
                {
                    c.destroyed = true;
                }
            }
            objects.Clear();
            pendingDestroy.Clear();
            coroutines.Clear();
            Holoville.HOTween.HOTween.Clear();
            Exceptions.Clear();
            Time.clock = 0;
            Time.deltaTime = 0;
            Time.frameCount = 0;
        }

        /// <summary>
        /// Makes a tree a prefab asset, as a loaded asset is in Unity: it is not in the scene (no
        /// lifecycle, not found by FindObjectOfType) and Instantiate makes scene copies of it.
        /// </summary>
        public static GameObject MakePrefab(GameObject root)
        {
            root.isAsset = true;
            SyncTree(root);
            return root;
        }

        internal static void SyncTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                c.Sync();
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                SyncTree(child.gameObject);
            }
        }

        private static void RunAll(List<MonoBehaviour> behaviours, string method)
        {
            foreach (MonoBehaviour b in behaviours)
            {
                if (b.live && b.started)
                {
                    Call(b, method);
                }
            }
        }

        internal static object Call(MonoBehaviour b, string name)
        {
            (Type, string) key = (b.GetType(), name);
            if (!methods.TryGetValue(key, out MethodInfo method))
            {
                BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                for (Type t = key.Item1; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethod(name, flags, null, Type.EmptyTypes, null);
                }
                methods[key] = method;
            }
            try
            {
                return method?.Invoke(b, null);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
                return null;
            }
        }

        internal static void Report(Exception e)
        {
            Exceptions.Add(e);
            Debug.LogException(e);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine(owner, routine);
            co.Advance();
            if (!co.done)
            {
                coroutines.Add(co);
            }
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine co in coroutines)
            {
                if (ReferenceEquals(co.owner, owner) && (routine == null || ReferenceEquals(co.routine, routine)))
                {
                    co.done = true;
                }
            }
        }
    }

    /// <summary>Writes to standard error.</summary>
    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);

        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);

        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);

        public static void LogException(Exception exception) => Console.Error.WriteLine("Exception: " + exception);
    }

    public static class Random
    {
        private static System.Random generator = new System.Random();

        /// <summary>Seeds the generator, so that a run can be repeated.</summary>
        public static void InitState(int seed) => generator = new System.Random(seed);

        /// <summary>From min up to but not including max.</summary>
        public static int Range(int min, int max) => max > min ? generator.Next(min, max) : min;

        /// <summary>
        /// NextDouble stays below 1, so max itself is never returned apart from float rounding.
        /// Unity documents its float Range as inclusive of max.
        /// </summary>
        public static float Range(float min, float max) => min + (float)generator.NextDouble() * (max - min);

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (v.x * v.x + v.y * v.y + v.z * v.z <= 1)
                    {
                        return v;
                    }
                }
            }
        }
    }

    public static class Mathf
    {
        public static int Min(int a, int b) => a < b ? a : b;

        public static float Max(float a, float b) => a > b ? a : b;

        public static float Clamp01(float value) => value < 0 ? 0 : value > 1 ? 1 : value;
    }
}
