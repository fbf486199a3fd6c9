// Plain stand-in for Unity's player loop, written from Unity's documented order of events: the host
// registers scene builders, loads a scene and runs frames of 1/60 s; Engine sends the scripts their
// messages, runs coroutines, invokes and deferred destroys, and copies prefabs on Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<Object> objects = new List<Object>();
        internal static readonly List<GameObject> gameObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Collider> colliders = new List<Collider>();
        internal static readonly List<Rigidbody> bodies = new List<Rigidbody>();
        internal static readonly List<NavMeshAgent> agents = new List<NavMeshAgent>();
        internal static readonly List<ParticleSystem> particleSystems = new List<ParticleSystem>();
        internal static readonly List<(Object obj, double at)> destroys = new List<(Object, double)>();
        internal static readonly List<(MonoBehaviour owner, string method, double at, int frame)> invokes = new List<(MonoBehaviour, string, double, int)>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static List<MonoBehaviour> pendingStarts = new List<MonoBehaviour>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static int changes;
        static bool loading, inFrame, endOfFramePhase;
        static string pendingScene;

        // Marks a GameObject built by the host as a prefab asset: it belongs to no scene and gets no messages.
        public static void MarkAsPrefab(GameObject go) => go.asset = true;

        internal static bool IsAsset(GameObject go)
        {
            Transform t = go.transform;
            while (t.parentTransform is not null) t = t.parentTransform;
            return t.owner.asset;
        }

        internal static bool IsSilent(GameObject go) => loading || IsAsset(go);

        internal static IEnumerable<GameObject> SceneObjects() =>
            gameObjects.Where(g => !g.destroyed && g.activeInHierarchy && !IsAsset(g));

        internal static void Register(Component c)
        {
            if (c is MonoBehaviour mb) behaviours.Add(mb);
            if (c is Collider col) colliders.Add(col);
            if (c is Rigidbody rb) bodies.Add(rb);
            if (c is NavMeshAgent agent) agents.Add(agent);
            if (c is ParticleSystem ps) particleSystems.Add(ps);
        }

        // Components of a GameObject and its children, depth first in child order, as GetComponentsInChildren sees them.
        internal static List<Component> Tree(GameObject go, bool includeInactive, List<Component> list = null)
        {
            list ??= new List<Component>();
            if (!includeInactive && list.Count == 0 && !go.activeInHierarchy) return list;
            list.AddRange(go.components);
            foreach (Transform child in go.transform.children)
                if (includeInactive || child.owner.activeSelfFlag) Tree(child.owner, includeInactive, list);
            return list;
        }

        // --- messages ---

        static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; m == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            return methods[(type, name)] = m;
        }

        internal static object Call(MonoBehaviour mb, string name, object arg)
        {
            MethodInfo m = Method(mb.GetType(), name);
            if (m == null) return null;
            ParameterInfo[] p = m.GetParameters();
            object[] args = p.Length == 0 ? null : new[] { arg is IConvertible && p[0].ParameterType.IsPrimitive ? Convert.ChangeType(arg, p[0].ParameterType) : arg };
            try { return m.Invoke(mb, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        internal static void Send(MonoBehaviour mb, string name, object arg = null) => Call(mb, name, arg);

        internal static void SendToObject(GameObject go, string name, object arg)
        {
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
                if (go.activeInHierarchy && !mb.destroyed) Send(mb, name, arg);
        }

        static void Broadcast(string name)
        {
            for (int i = 0; i < behaviours.Count; i++)
            {
                MonoBehaviour mb = behaviours[i];
                if (mb.started && !mb.destroyed && mb.isActiveAndEnabled && Method(mb.GetType(), name) != null) Send(mb, name);
            }
        }

        // --- life cycle ---

        internal static void Wake(Component c)
        {
            c.Activated();
            if (c is not MonoBehaviour mb) return;
            if (!mb.awoken) { mb.awoken = true; Send(mb, "Awake"); }
            if (mb.enabled && mb.owner.activeInHierarchy) Enable(mb);
        }

        internal static void Enable(MonoBehaviour mb)
        {
            Send(mb, "OnEnable");
            if (!mb.started) pendingStarts.Add(mb);
        }

        internal static void Activate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (go.activeInHierarchy && !c.destroyed) Wake(c);
            foreach (Transform child in go.transform.children.ToArray())
                if (child.owner.activeSelfFlag && go.activeInHierarchy) Activate(child.owner);
        }

        internal static void Deactivate(List<Component> wereActive)
        {
            foreach (Component c in wereActive)
            {
                c.Deactivated();
                if (c is not MonoBehaviour mb) continue;
                StopCoroutines(mb, null);
                if (mb.awoken && mb.enabled) Send(mb, "OnDisable");
            }
        }

        static void DestroyNow(GameObject go)
        {
            if (go.destroyed) return;
            List<Component> all = Tree(go, true);
            if (go.activeInHierarchy && !IsSilent(go)) Deactivate(Tree(go, false));
            foreach (MonoBehaviour mb in all.OfType<MonoBehaviour>())
                if (mb.awoken) Send(mb, "OnDestroy");
            go.transform.parentTransform?.children.Remove(go.transform);
            foreach (Component c in all) c.destroyed = c.owner.destroyed = true;
            changes++;
        }

        static void RunStarts()
        {
            for (int i = 0; i < pendingStarts.Count; i++)
            {
                MonoBehaviour mb = pendingStarts[i];
                if (mb.started || mb.destroyed || !mb.isActiveAndEnabled) continue;
                mb.started = true;
                Send(mb, "Start");
            }
            pendingStarts.Clear();
        }

        // --- Instantiate: copies the hierarchy and the serialized fields, pointing references inside it at the copies ---

        internal static T Instantiate<T>(T original, Vector3? position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = Copy(source, null, map);
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component c && pair.Key is not Transform) CopyFields(c, (Component)pair.Value, map);
            copy.name = source.name + "(Clone)";
            if (position.HasValue) { copy.transform.position = position.Value; copy.transform.rotation = rotation; }
            if (!IsSilent(copy) && copy.activeInHierarchy) Activate(copy);
            return (T)map[original];
        }

        static GameObject Copy(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name, source.transform.GetType()) { tag = source.tag, layer = source.layer };
            go.activeSelfFlag = source.activeSelfFlag;
            map[source] = go;
            Transform t = go.transform, st = source.transform;
            map[st] = t;
            t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
            if (parent != null) { t.parentTransform = parent; parent.children.Add(t); }
            foreach (Component c in source.components.Skip(1)) map[c] = go.Add(c.GetType());
            foreach (Transform child in st.children) Copy(child.owner, t, map);
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
            {
                bool engineType = t.Assembly == typeof(Engine).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Fields of script classes are copied only when public, so a private field
                    // marked SerializeField keeps its initial value in the clone, unlike Unity,
                    // which copies it; public fields of types Unity cannot serialize are still
                    // copied here, while Unity leaves them at their initial value.
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || !engineType && !f.IsPublic) continue;
                    object value = f.GetValue(from);
                    if (value is Object o && map.TryGetValue(o, out Object mapped)) value = mapped;
                    f.SetValue(to, value);
                }
            }
        }

        // --- coroutines and invokes ---

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            // Starting a coroutine on an inactive GameObject returns null without any message
            // here, while Unity also logs an error saying the coroutine couldn't be started.
            if (!owner.owner.activeInHierarchy) return null;
            Coroutine c = new Coroutine { owner = owner, name = name };
            c.stack.Push(routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, string name)
        {
            foreach (Coroutine c in coroutines)
                if (c.owner == (object)owner && (name == null || c.name == name)) c.done = true;
        }

        static void Advance(Coroutine c)
        {
            while (true)
            {
                IEnumerator e = c.stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); c.done = true; return; }
                if (c.done) return;
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) { c.done = true; return; }
                    continue;
                }
                c.endOfFrame = false;
                c.until = 0;
                c.frame = Time.frameCount + 1;
                switch (e.Current)
                {
                    case WaitForSeconds w: c.until = Time.now + w.seconds; break;
                    case WaitForEndOfFrame: c.endOfFrame = true; if (!endOfFramePhase) c.frame = Time.frameCount; break;
                    case IEnumerator nested: c.stack.Push(nested); continue;
                }
                return;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            endOfFramePhase = endOfFrame;
            int count = coroutines.Count;
            for (int i = 0; i < count; i++)
            {
                Coroutine c = coroutines[i];
                if (c.done || c.endOfFrame != endOfFrame || Time.frameCount < c.frame || Time.now + 1e-6 < c.until) continue;
                if (c.owner.destroyed || !c.owner.owner.activeInHierarchy) c.done = true;
                else Advance(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        static void RunInvokes()
        {
            var due = invokes.Where(i => i.frame <= Time.frameCount && i.at <= Time.now + 1e-6).ToList();
            invokes.RemoveAll(due.Contains);
            foreach (var i in due)
                if (!i.owner.destroyed) Send(i.owner, i.method);
        }

        static void RunDestroys()
        {
            var due = destroys.Where(d => d.at <= Time.now + 1e-6).ToList();
            destroys.RemoveAll(due.Contains);
            foreach (var (obj, _) in due)
            {
                if (obj is null || obj.destroyed) continue;
                if (obj is GameObject go) DestroyNow(go);
                else if (obj is Component c)
                {
                    if (c is MonoBehaviour mb && mb.awoken)
                    {
                        if (mb.isActiveAndEnabled) Send(mb, "OnDisable");
                        Send(mb, "OnDestroy");
                    }
                    c.owner.components.Remove(c);
                    c.destroyed = true;
                }
                else obj.destroyed = true;
                changes++;
            }
        }

        // --- scenes ---

        internal static void LoadScene(string name)
        {
            if (inFrame) { pendingScene = name; return; }
            foreach (GameObject go in gameObjects.ToArray())
                if (!go.destroyed && go.transform.parentTransform is null && !go.kept) DestroyNow(go);
            destroys.RemoveAll(d => d.obj is null || d.obj.destroyed);
            Resources.UnloadUnusedAssets();
            Compact();
            int first = gameObjects.Count;
            loading = true;
            // An unknown scene name throws KeyNotFoundException here, unlike Unity, which logs an
            // error and loads nothing.
            try { SceneManager.builders[name](); }
            finally { loading = false; }
            SceneManager.active = name;
            foreach (GameObject go in gameObjects.Skip(first).ToArray())
                if (!IsAsset(go))
                    foreach (Component c in go.components.ToArray())
                        if (go.activeInHierarchy && !c.destroyed) Wake(c);
            int index = SceneManager.builders.Keys.ToList().IndexOf(name);
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && mb.isActiveAndEnabled) Send(mb, "OnLevelWasLoaded", index);
            RunStarts();
        }

        static void Compact()
        {
            objects.RemoveAll(o => o.destroyed);
            gameObjects.RemoveAll(o => o.destroyed);
            behaviours.RemoveAll(o => o.destroyed);
            colliders.RemoveAll(o => o.destroyed);
            bodies.RemoveAll(o => o.destroyed);
            agents.RemoveAll(o => o.destroyed);
            particleSystems.RemoveAll(o => o.destroyed);
        }

        // --- the frame ---

        // Runs one frame of 1/60 s.
        public static void Frame()
        {
            inFrame = true;
            Time.Advance();
            Input.BeginFrame();
            RunStarts();
            // FixedUpdate and the physics step run exactly once per frame whenever timeScale is
            // above zero, unlike Unity, where they run zero or more times per frame according to
            // the scaled time that has passed.
            if (Time.timeScale > 0)
            {
                Broadcast("FixedUpdate");
                RunStarts();
                Physics.Step(Time.fixedDeltaTime);
                RunStarts();
            }
            // No LateUpdate message is sent in this stub, unlike Unity, which calls LateUpdate on
            // active, enabled behaviours after every Update of the frame has run.
            Broadcast("Update");
            NavMeshAgent.Step(Time.deltaTime);
            LeanTween.Step();
            RunCoroutines(false);
            RunInvokes();
            GUILayout.drawn.Clear();
            // OnGUI is sent once per frame here, unlike Unity, which calls it once for each GUI
            // event in a frame, so at least once for layout and once for repaint.
            Broadcast("OnGUI");
            RunCoroutines(true);
            RunDestroys();
            Input.EndFrame();
            inFrame = false;
            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                LoadScene(scene);
            }
            Compact();
        }
    }
}
