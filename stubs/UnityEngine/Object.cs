// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component,
// MonoBehaviour, Transform): only what the game's scripts call. Host runs the frames.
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
        public string name;
        internal bool destroyed;

        // Like Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || (a is null || a.destroyed) && (b is null || b.destroyed);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();

        // Clones the whole hierarchy; fields, arrays and lists that point inside the original
        // point at the clone's counterparts.
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            var clone = Copy(original, null, map);
            // Every instance field declared below MonoBehaviour or Component is copied, private
            // and public alike, unlike Unity, which copies only serialized fields, so
            // non-serialized state carries over to the clone here.
            foreach (var pair in map)
                if (pair.Key is Component c && !(c is Transform))
                    for (var type = c.GetType(); type != typeof(MonoBehaviour) && type != typeof(Component); type = type.BaseType)
                        foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                            f.SetValue(pair.Value, Remap(f.GetValue(c), map));
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            if (clone.activeSelf)
                clone.Propagate(true);
            return clone;
        }

        static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name) { layer = original.layer, activeSelf = original.activeSelf };
            Transform from = original.transform, to = copy.transform;
            to.localPosition = from.localPosition;
            to.localEulerAngles = from.localEulerAngles;
            to.localScale = from.localScale;
            to.parentT = parent;
            parent?.children.Add(to);
            map[original] = copy;
            map[from] = to;
            foreach (var c in original.components.Where(c => !(c is Transform)))
                map[c] = copy.Attach((Component)Activator.CreateInstance(c.GetType()));
            foreach (var child in from.children)
                Copy(child.gameObject, to, map);
            return copy;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o:
                    return map.TryGetValue(o, out var mapped) ? mapped : o;
                case Array array:
                    var newArray = (Array)array.Clone();
                    for (int i = 0; i < array.Length; i++)
                        newArray.SetValue(Remap(array.GetValue(i), map), i);
                    return newArray;
                case IList list when value.GetType().IsGenericType:
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list)
                        newList.Add(Remap(item, map));
                    return newList;
            }
            return value;
        }

        /// <summary>
        /// The object is torn down at once and must be a GameObject, since the cast throws for a
        /// component, unlike Unity, which destroys after the current update loop and also accepts
        /// components.
        /// </summary>
        public static void Destroy(Object obj)
        {
            var go = (GameObject)obj;
            if (go.destroyed)
                return;
            go.transform.parentT?.children.Remove(go.transform);
            go.Propagate(false);
            go.MarkDestroyed();
            Host.all.RemoveAll(c => c.destroyed);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            ((GameObject)target).keep = true;
        }
    }

    public class GameObject : Object
    {
        public Transform transform;
        public int layer;
        public bool activeSelf = true;
        internal bool keep;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = Attach(new Transform());
        }

        public bool activeInHierarchy => activeSelf && (transform.parentT == null || transform.parentT.gameObject.activeInHierarchy);

        internal T Attach<T>(T c) where T : Component
        {
            c.gameObject = this;
            components.Add(c);
            Host.all.Add(c);
            return c;
        }

        // While a scene is being built, Awake and OnEnable wait until all of it stands.
        public T AddComponent<T>() where T : Component, new()
        {
            var c = Attach(new T());
            if (SceneManager.loading)
                SceneManager.pending.Add(c);
            else if (activeInHierarchy)
                c.Enabled();
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public void SetActive(bool value)
        {
            if (activeSelf == value)
                return;
            activeSelf = value;
            if (transform.parentT == null || transform.parentT.gameObject.activeInHierarchy)
                Propagate(value);
        }

        internal void Propagate(bool on)
        {
            foreach (var c in components.ToArray())
                if (on) c.Enabled(); else c.Disabled();
            foreach (var child in transform.children.ToArray())
                if (child.gameObject.activeSelf)
                    child.gameObject.Propagate(on);
        }

        internal void MarkDestroyed()
        {
            destroyed = true;
            components.ForEach(c => c.destroyed = true);
            transform.children.ForEach(t => t.gameObject.MarkDestroyed());
        }

        /// <summary>
        /// A name that no behaviour defines is skipped silently here, unlike Unity, whose default
        /// option logs an error when nothing receives the message.
        /// </summary>
        public void SendMessage(string methodName)
        {
            foreach (var b in components.OfType<MonoBehaviour>().ToArray())
                b.Call(methodName);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        internal virtual void Enabled() { }
        internal virtual void Disabled() { }
    }

    public class MonoBehaviour : Component
    {
        bool awoken;
        internal bool started;
        int generation;
        readonly List<(IEnumerator routine, Func<bool> ready)> routines = new List<(IEnumerator, Func<bool>)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal override void Enabled()
        {
            if (!awoken)
            {
                awoken = true;
                Call("Awake");
            }
            Call("OnEnable");
        }

        /// <summary>
        /// Only coroutines stop; OnDisable and OnDestroy are never called here, unlike Unity, which
        /// calls them on disable and on destroy.
        /// </summary>
        internal override void Disabled() => StopAllCoroutines();

        internal void Call(string name)
        {
            var key = (GetType(), name);
            if (!methods.TryGetValue(key, out var m))
                methods[key] = m = GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            // As in Unity, an exception in a script's message is logged and the frame goes on.
            try
            {
                m?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
            }
            catch (Exception e)
            {
                Console.WriteLine($"exception in {GetType().Name}.{name}: {e.Message}");
            }
        }

        public void StartCoroutine(string methodName) =>
            StartCoroutine((IEnumerator)GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(this, null));

        public void StartCoroutine(IEnumerator routine)
        {
            int started = generation;
            if (routine.MoveNext() && started == generation)
                routines.Add((routine, Ready(routine.Current)));
        }

        static Func<bool> Ready(object instruction)
        {
            switch (instruction)
            {
                case WaitForSeconds w:
                    float end = Time.time + w.seconds;
                    return () => Time.time >= end;
                case WaitForSecondsRealtime w:
                    float realEnd = Time.realtimeSinceStartup + w.seconds;
                    return () => Time.realtimeSinceStartup >= realEnd;
                case AsyncOperation op:
                    return () => op.isDone;
            }
            // Any other yield, a nested IEnumerator included, waits one frame here; Unity runs a
            // yielded IEnumerator as a nested coroutine and resumes only when it ends.
            int frame = Host.frameCount;
            return () => Host.frameCount > frame;
        }

        internal void RunCoroutines()
        {
            foreach (var r in routines.ToArray())
            {
                if (!routines.Contains(r) || !r.ready())
                    continue;
                routines.Remove(r);
                StartCoroutine(r.routine);
            }
        }

        public void StopAllCoroutines()
        {
            generation++;
            routines.Clear();
        }
    }

    public class Transform : Component
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition, localEulerAngles, localScale = Vector3.one;

        public Transform parent
        {
            get => parentT;
            set
            {
                var p = position;
                parentT?.children.Remove(this);
                parentT = value;
                value?.children.Add(this);
                position = p;
            }
        }

        public Vector3 position
        {
            get => parentT == null ? localPosition : parentT.TransformPoint(localPosition);
            set => localPosition = parentT == null ? value : parentT.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => Quaternion.Euler(localEulerAngles + (parentT == null ? Vector3.zero : parentT.rotation.eulerAngles));
            set => localEulerAngles = value.eulerAngles - (parentT == null ? Vector3.zero : parentT.rotation.eulerAngles);
        }

        /// <summary>
        /// Only this transform's own localScale applies, not its ancestors' scales, unlike Unity,
        /// which scales by the whole parent chain.
        /// </summary>
        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(localScale, p);

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var d = Quaternion.Euler(-rotation.eulerAngles) * (p - position);
            return new Vector3(d.x / localScale.x, d.y / localScale.y, localScale.z == 0 ? 0 : d.z / localScale.z);
        }

        public Transform Find(string n) => children.FirstOrDefault(c => c.gameObject.name == n);

        public void Translate(Vector3 translation) => position += rotation * translation;

        public void Rotate(Vector3 eulers) => localEulerAngles += eulers;
    }
}
