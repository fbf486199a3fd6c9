// Plain stand-in for Unity's object model: Object, GameObject, Component, Behaviour and MonoBehaviour.
// Objects live in one global world run by Engine; a destroyed object compares equal to null, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        [NonSerialized] internal int id = ++lastId;
        [NonSerialized] internal bool destroyed;
        [NonSerialized] string objectName;

        public Object() { Engine.objects.Add(this); Engine.changes++; }

        public virtual string name { get => objectName; set => objectName = value; }

        static bool IsNull(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => a is null || b is null ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        /// <summary>
        /// A destroyed object does not Equals null in this stub, unlike Unity, whose Equals
        /// override treats it the same way as the == operator.
        /// </summary>
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => id;

        public static T Instantiate<T>(T original) where T : Object => Engine.Instantiate(original, null, Quaternion.identity);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Engine.Instantiate(original, position, rotation);
        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) => Engine.destroys.Add((obj, Time.now + t));

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            // A target with a parent is skipped silently in this stub; Unity also leaves it but
            // logs a warning.
            if (go.transform.parent is null) go.kept = true;
        }

        /// <summary>
        /// Only components are searched, so FindObjectsOfType&lt;GameObject&gt;() gives an empty
        /// array here, while Unity returns the active GameObjects.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.objects.OfType<Component>().Where(c => !c.destroyed && !Engine.IsAsset(c.gameObject) && c.gameObject.activeInHierarchy).OfType<T>().ToArray();
    }

    public class GameObject : Object
    {
        [NonSerialized] internal List<Component> components = new List<Component>();
        [NonSerialized] internal bool activeSelfFlag = true, kept, asset;
        /// <summary>
        /// Any string is taken as a tag in this stub, while Unity throws when a tag not defined in
        /// the project is set.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name) : this(name, typeof(Transform)) { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Engine.gameObjects.Add(this);
            Add(components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
            foreach (Type t in components.Where(t => !typeof(Transform).IsAssignableFrom(t))) AddComponent(t);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => activeSelfFlag;
        public bool activeInHierarchy => activeSelfFlag && (transform.parentTransform is null || transform.parentTransform.gameObject.activeInHierarchy);
        /// <summary>
        /// An undefined tag just compares false here; Unity logs an error for it.
        /// </summary>
        public bool CompareTag(string tag) => this.tag == tag;

        internal Component Add(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.owner = this;
            components.Add(c);
            Engine.Register(c);
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            Component c = Add(type);
            if (!Engine.IsSilent(this) && activeInHierarchy) Engine.Wake(c);
            return c;
        }

        public void SetActive(bool value)
        {
            if (value == activeSelfFlag) return;
            if (value)
            {
                activeSelfFlag = true;
                if (!Engine.IsSilent(this) && activeInHierarchy) Engine.Activate(this);
                return;
            }
            List<Component> wereActive = !Engine.IsSilent(this) && activeInHierarchy ? Engine.Tree(this, false) : null;
            activeSelfFlag = false;
            if (wereActive != null) Engine.Deactivate(wereActive);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T found) return found;
            return default;
        }

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>() => Engine.Tree(this, false).OfType<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => Engine.Tree(this, false).OfType<T>().ToArray();
        public T GetComponentInParent<T>() => transform.GetComponentInParent<T>();

        /// <summary>
        /// The name is matched as one whole string, so a path with slashes is not walked as Unity's
        /// Find does.
        /// </summary>
        public static GameObject Find(string name) => Engine.SceneObjects().FirstOrDefault(g => g.name == name);
        public static GameObject FindGameObjectWithTag(string tag) => Engine.SceneObjects().FirstOrDefault(g => g.tag == tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.SceneObjects().Where(g => g.tag == tag).ToArray();
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject owner;

        public GameObject gameObject => owner;
        public Transform transform => owner.transform;
        public string tag => owner.tag;
        public override string name { get => owner.name; set => owner.name = value; }
        public bool CompareTag(string tag) => owner.tag == tag;

        public T GetComponent<T>() => owner.GetComponent<T>();
        public T[] GetComponents<T>() => owner.GetComponents<T>();
        public T GetComponentInChildren<T>() => owner.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => owner.GetComponentsInChildren<T>();

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t is not null; t = t.parentTransform)
                foreach (Component c in t.owner.components)
                    if (c is T found) return found;
            return default;
        }

        // engine components react to their GameObject turning active or inactive
        internal virtual void Activated() { }
        internal virtual void Deactivated() { }
    }

    public class Behaviour : Component
    {
        bool enabledFlag = true;

        public bool enabled
        {
            get => enabledFlag;
            set
            {
                if (value == enabledFlag) return;
                enabledFlag = value;
                if (this is MonoBehaviour mb && mb.awoken && !Engine.IsSilent(owner) && owner.activeInHierarchy)
                {
                    if (value) Engine.Enable(mb);
                    else Engine.Send(mb, "OnDisable");
                }
            }
        }

        public bool isActiveAndEnabled => enabledFlag && owner.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

        public Coroutine StartCoroutine(string methodName, object value)
        {
            if (!owner.activeInHierarchy) return null;
            object routine = Engine.Call(this, methodName, value);
            return routine is IEnumerator e ? Engine.StartCoroutine(this, e, methodName) : null;
        }

        public void StopCoroutine(string methodName) => Engine.StopCoroutines(this, methodName);
        public void StopAllCoroutines() => Engine.StopCoroutines(this, null);
        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.now + time, Time.frameCount + 1));
        public void CancelInvoke() => Engine.invokes.RemoveAll(i => i.owner == (object)this);
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal string name;
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done, endOfFrame;
        internal double until;
        internal int frame;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame { }
}
