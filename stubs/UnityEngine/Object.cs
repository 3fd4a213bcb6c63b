// Stand-in for the Unity engine (not Unity's code): the object model. Objects with Unity's null
// rules, game objects with their components and hierarchy, behaviours with their life cycle.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Equality here compares references only, while Unity's Equals follows the same rule as ==, so
    /// a destroyed object equals null there.
    /// </summary>
    public class Object
    {
        static int lastId;
        [NonSerialized] readonly int instanceId = ++lastId;
        [NonSerialized] internal bool destroyed;
        [NonSerialized] string objectName = "";

        public virtual string name { get => objectName; set => objectName = value; }

        public int GetInstanceID() => instanceId;

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static implicit operator bool(Object o) => !IsNull(o);

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => ReferenceEquals(this, other);

        public override int GetHashCode() => instanceId;

        /// <summary>
        /// This stub returns only the name, while Unity's ToString adds the type in parentheses
        /// after the name.
        /// </summary>
        public override string ToString() => name;

        public static Object Instantiate(Object original) => Cloner.Clone(original, null, null);

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) =>
            Cloner.Clone(original, position, rotation);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Cloner.Clone(original, position, rotation);

        /// <summary>Takes effect at the end of the frame; until then the object is still usable.</summary>
        public static void Destroy(Object obj)
        {
            if (!IsNull(obj)) World.destroyQueue.Add(obj);
        }

        public static void DestroyObject(Object obj) => Destroy(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go) go.transform.root.gameObject.keepOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in World.live.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                    if (c is T t && !c.destroyed) return t;
            }
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool asset, keepOnLoad;
        [NonSerialized] bool active = true;

        public string tag = "Untagged";
        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            Attach(new Transform());
            World.live.Add(this);
        }

        public Transform transform => (Transform)components[0];

        public bool activeSelf => active;

        internal void SetActiveQuietly(bool value) => active = value;

        public bool activeInHierarchy =>
            active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (!asset && was != activeInHierarchy) World.ActivationChanged(this, !was);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t && !c.destroyed) return t;
            return default;
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in components)
                if (c is T t && !c.destroyed) found.Add(t);
            return found.ToArray();
        }

        public T AddComponent<T>() where T : Component, new() => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            Attach(c);
            if (!asset && !World.loading && activeInHierarchy) World.Awaken(c);
            return c;
        }

        internal void Attach(Component c)
        {
            c.owner = this;
            components.Add(c);
        }

        public bool CompareTag(string tag) => this.tag == tag;

        /// <summary>The first active object with that name.</summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in World.live)
                if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }

        /// <summary>The first active object with that tag, in the order the objects were made.</summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            // In this stub a tag that is not defined just gives null, while Unity throws a
            // UnityException for a tag missing from its tag list.
            foreach (GameObject go in World.live)
                if (go.tag == tag && go.activeInHierarchy) return go;
            return null;
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject owner;

        public GameObject gameObject => owner;
        public Transform transform => owner.transform;
        public string tag { get => owner.tag; set => owner.tag = value; }
        public override string name { get => owner.name; set => owner.name = value; }

        public T GetComponent<T>() => owner.GetComponent<T>();

        public bool CompareTag(string tag) => owner.CompareTag(tag);

        /// <summary>Calls the method by name on every behaviour of this object.</summary>
        public void SendMessage(string methodName)
        {
            // A method that no behaviour has is skipped silently here, while Unity's SendMessage
            // logs an error about a missing receiver by default.
            foreach (MonoBehaviour mb in owner.GetComponents<MonoBehaviour>()) World.Send(mb, methodName);
        }
    }

    public class Behaviour : Component
    {
        bool enabledState = true;

        public bool enabled
        {
            get => enabledState;
            set
            {
                if (enabledState == value) return;
                enabledState = value;
                EnabledChanged(value);
                if (this is MonoBehaviour mb && mb.awoken && gameObject.activeInHierarchy)
                    World.Send(mb, value ? "OnEnable" : "OnDisable");
            }
        }

        internal virtual void EnabledChanged(bool value) { }

        /// <summary>Per-frame work of an engine component while it is enabled and active.</summary>
        internal virtual void EngineUpdate() { }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) => World.StartCoroutine(this, routine, null);

        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = World.FindMethod(GetType(), methodName, 0);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            return World.StartCoroutine(this, (IEnumerator)m.Invoke(this, null), methodName);
        }

        public void StopCoroutine(string methodName) =>
            World.coroutines.RemoveAll(c => c.owner == (object)this && c.methodName == methodName);

        public void StopAllCoroutines() => World.coroutines.RemoveAll(c => c.owner == (object)this);

        /// <summary>
        /// An unknown method name is dropped silently when the time comes, while Unity logs that
        /// the invoked method couldn't be called.
        /// </summary>
        public void Invoke(string methodName, float time) => World.invokes.Add(new World.Invocation
            { owner = this, method = methodName, time = Time.time + time, repeat = -1f });

        /// <summary>
        /// A repeat rate of zero or less makes this a single call here, while Unity throws a
        /// UnityException for such a rate.
        /// </summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate) => World.invokes.Add(
            new World.Invocation { owner = this, method = methodName, time = Time.time + time, repeat = repeatRate });

        public void CancelInvoke(string methodName) =>
            World.invokes.RemoveAll(i => i.owner == (object)this && i.method == methodName);
    }

    public sealed class Coroutine
    {
        internal bool done;
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }
}
