// Stand-in for Unity's player loop: messages, coroutines, Invoke, deferred Destroy, Instantiate, scenes and frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitFor;
        internal float waitUntil;
        internal int resumeFrame;
        internal bool done;
    }

    /// <summary>The frame loop and object bookkeeping behind the engine stand-in.</summary>
    static class Runtime
    {
        internal class PendingInvoke { public MonoBehaviour owner; public string method; public float at; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<KeyValuePair<Object, float>> timedDestroy = new List<KeyValuePair<Object, float>>();
        internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Component> deferred = new List<Component>();
        internal static int deferDepth;
        internal static int frame;
        static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();

        internal static List<GameObject> LiveObjects()
        {
            List<GameObject> list = new List<GameObject>(objects.Count);
            foreach (GameObject go in objects) if (!go.destroyed) list.Add(go);
            return list;
        }

        // ---------- messages ----------
        static MethodInfo Find(Type type, string name)
        {
            if (methodCache.TryGetValue((type, name), out MethodInfo found)) return found;
            MethodInfo m = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
            {
                foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (mi.Name == name && mi.GetParameters().Length <= 1) { m = mi; if (mi.GetParameters().Length == 0) break; }
                }
            }
            methodCache[(type, name)] = m;
            return m;
        }

        internal static bool Has(Component c, string name) { return c is MonoBehaviour && Find(c.GetType(), name) != null; }

        /// <summary>Calls a message by name with or without its argument; an exception is printed and the frame goes on.</summary>
        internal static bool Call(MonoBehaviour mb, string name, object arg, bool isMessage)
        {
            MethodInfo m = Find(mb.GetType(), name);
            if (m == null) return false;
            ParameterInfo[] ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { Convert(arg, ps[0].ParameterType) };
            try
            {
                object r = m.Invoke(mb, args);
                if (r is IEnumerator e && isMessage && name == "Start") StartCoroutine(mb, e);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); }
            catch (ArgumentException ex) { Debug.LogException(ex); }
            return true;
        }
        static object Convert(object arg, Type to)
        {
            if (arg == null || to.IsInstanceOfType(arg)) return arg;
            try { return System.Convert.ChangeType(arg, to); } catch { return arg; }
        }

        internal static void Message(Component c, string name, object arg)
        {
            if (c is MonoBehaviour mb && !c.destroyed) Call(mb, name, arg, true);
        }

        // ---------- life cycle ----------
        internal static void ComponentAdded(Component c)
        {
            if (c.go.isAsset) return;
            if (deferDepth > 0) { deferred.Add(c); return; }
            if (c.go.activeInHierarchy) Wake(c);
        }

        static void Wake(Component c)
        {
            if (!(c is Behaviour b) || b.awoken || c.destroyed) return;
            b.awoken = true;
            Message(c, "Awake", null);
            if (b.enabledFlag && !c.destroyed && c.go.activeInHierarchy) Message(c, "OnEnable", null);
        }

        internal static void HierarchyActiveChanged(GameObject root, bool active)
        {
            if (root.isAsset) return;
            foreach (Component c in Collect(root))
            {
                if (!(c is Behaviour b)) continue;
                if (active)
                {
                    if (!b.awoken) { if (deferDepth > 0) deferred.Add(c); else Wake(c); }
                    else if (b.enabledFlag) Message(c, "OnEnable", null);
                }
                else
                {
                    if (b.awoken && b.enabledFlag) Message(c, "OnDisable", null);
                    if (c is MonoBehaviour mb) StopCoroutines(mb);
                }
            }
        }

        /// <summary>The components of root and of those descendants whose own flag is set.</summary>
        static List<Component> Collect(GameObject root)
        {
            List<Component> list = new List<Component>();
            void Walk(Transform t)
            {
                if (!t.go.activeSelfFlag && t.go != root) return;
                list.AddRange(t.go.components);
                foreach (Transform ch in t.children.ToArray()) Walk(ch);
            }
            Walk(root.transformRef);
            return list;
        }

        internal static void MakeRect(GameObject go)
        {
            if (go.transformRef is RectTransform) return;
            Transform old = go.transformRef;
            RectTransform r = new RectTransform { go = go, localPosition = old.localPosition, localRotation = old.localRotation, localScale = old.localScale };
            r.parentRef = old.parentRef;
            if (old.parentRef != null) old.parentRef.children[old.parentRef.children.IndexOf(old)] = r;
            foreach (Transform ch in old.children) { ch.parentRef = r; r.children.Add(ch); }
            go.components[go.components.IndexOf(old)] = r;
            go.transformRef = r;
        }

        internal static void MarkAsset(GameObject go)
        {
            go.isAsset = true;
            objects.Remove(go);
            foreach (Transform ch in go.transformRef.children) MarkAsset(ch.go);
        }

        internal static void Build(Action make)
        {
            deferDepth++;
            try { make(); }
            finally { deferDepth--; }
            if (deferDepth > 0) return;
            List<Component> list = new List<Component>(deferred);
            deferred.Clear();
            foreach (Component c in list)
            {
                if (!c.go.isAsset && !c.destroyed && c.go.activeInHierarchy) Wake(c);
            }
        }

        // ---------- destroy ----------
        internal static void DestroyLater(Object obj, float t) { timedDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.isAsset) return;
                List<Component> all = new List<Component>();
                bool active = go.activeInHierarchy;
                void Walk(Transform t)
                {
                    all.AddRange(t.go.components);
                    foreach (Transform ch in t.children) Walk(ch);
                }
                Walk(go.transformRef);
                foreach (Component c in all)
                {
                    if (c is Behaviour b && b.awoken)
                    {
                        if (active && b.enabledFlag && c.go.activeInHierarchy) Message(c, "OnDisable", null);
                        Message(c, "OnDestroy", null);
                    }
                }
                if (go.transformRef.parentRef != null) go.transformRef.parentRef.children.Remove(go.transformRef);
                foreach (Component c in all)
                {
                    c.destroyed = true;
                    c.go.destroyed = true;
                    if (c is MonoBehaviour mb) { StopCoroutines(mb); invokes.RemoveAll(i => i.owner == (object)mb); }
                }
                objects.RemoveAll(o => o.destroyed);
            }
            else if (obj is Component c)
            {
                // Destroying a Transform returns quietly here, while Unity also refuses but logs
                // an error.
                if (c.go.isAsset || c is Transform) return;
                if (c is Behaviour b && b.awoken)
                {
                    if (b.enabledFlag && c.go.activeInHierarchy) Message(c, "OnDisable", null);
                    Message(c, "OnDestroy", null);
                }
                c.destroyed = true;
                c.go.components.Remove(c);
                if (c is MonoBehaviour mb) { StopCoroutines(mb); invokes.RemoveAll(i => i.owner == (object)mb); }
            }
        }

        internal static void FlushDestroys()
        {
            while (pendingDestroy.Count > 0)
            {
                Object[] list = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object o in list) DestroyNow(o);
            }
        }

        // ---------- coroutines ----------
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines) if (co.owner == (object)owner) co.done = true;
        }

        /// <summary>Runs a coroutine to its next yield and records what it waits for.</summary>
        static void Step(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); co.done = true; return; }
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { co.done = true; return; }
                    continue;
                }
                object y = top.Current;
                co.waitFor = null;
                co.resumeFrame = frame + 1;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                if (y is WaitForSeconds w) co.waitUntil = Time.time + w.seconds;
                else co.waitUntil = float.MinValue;
                if (y is AsyncOperation || y is Coroutine) co.waitFor = y;
                return;
            }
        }

        static bool Ready(Coroutine co)
        {
            if (frame < co.resumeFrame) return false;
            if (Time.time < co.waitUntil) return false;
            if (co.waitFor is AsyncOperation op) return op.isDone;
            if (co.waitFor is Coroutine other) return other.done;
            return true;
        }

        // ---------- instantiate ----------
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = null;
            Build(() =>
            {
                copy = CopyTree(src, null, map);
                copy.name = src.name + "(Clone)";
                Transform t = copy.transformRef;
                t.localPosition = position ?? src.transformRef.position;
                t.localRotation = rotation ?? src.transformRef.rotation;
                foreach (KeyValuePair<Object, Object> pair in map)
                {
                    if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
                }
            });
            return original is GameObject ? copy : map[original];
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(src.name, src.transformRef is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            go.tag = src.tag;
            go.layer = src.layer;
            go.activeSelfFlag = src.activeSelfFlag;
            map[src] = go;
            Transform st = src.transformRef, t = go.transformRef;
            map[st] = t;
            t.localPosition = st.localPosition;
            t.localRotation = st.localRotation;
            t.localScale = st.localScale;
            if (st is RectTransform sr) { ((RectTransform)t).anchoredPosition = sr.anchoredPosition; ((RectTransform)t).sizeDelta = sr.sizeDelta; }
            if (parent != null) { t.parentRef = parent; parent.children.Add(t); }
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = go;
                if (c is Behaviour b) ((Behaviour)n).enabledFlag = b.enabledFlag;
                go.components.Add(n);
                map[c] = n;
                ComponentAdded(n);
            }
            foreach (Transform ch in st.children) CopyTree(ch.go, t, map);
            return go;
        }

        static readonly HashSet<Type> engineBases = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform) };

        /// <summary>Public and [SerializeField] fields (all fields of engine types), references into the copy remapped.</summary>
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            bool engine = from.GetType().Assembly == typeof(Object).Assembly;
            for (Type t = from.GetType(); t != null && !engineBases.Contains(t); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized) continue;
                    if (!engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    // For user components, fields whose type is a user class or struct, even one
                    // marked Serializable, are skipped and keep the new instance's defaults,
                    // whereas Unity's Instantiate copies such serialized fields.
                    if (!engine && !Serializable(f.FieldType)) continue;
                    // UnityEvent fields are not copied, so the clone keeps the event its
                    // constructor made, whereas Unity copies the serialized listeners into the
                    // clone.
                    if (typeof(Events.UnityEventBase).IsAssignableFrom(f.FieldType)) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        static bool Serializable(Type t)
        {
            if (t.IsArray) return Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || (t.IsValueType && t.Namespace == "UnityEngine");
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            if (value is Array a && typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
            {
                Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Remap(item, map));
                return copy;
            }
            if (value is Array arr) return arr.Clone();
            return value;
        }

        // ---------- frames ----------
        static float fixedAccumulator;

        static IEnumerable<MonoBehaviour> Behaviours()
        {
            foreach (GameObject go in LiveObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour mb && mb.enabledFlag && mb.awoken && !mb.destroyed && go.activeInHierarchy) yield return mb;
                }
            }
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb.started || mb.destroyed || !mb.go.activeInHierarchy || !mb.enabledFlag) continue;
                mb.started = true;
                Message(mb, "Start", null);
            }
        }

        internal static void Frame()
        {
            frame++;
            // Every frame advances by exactly one sixtieth of a second, and realtimeSinceStartup
            // by the same amount, whereas Unity measures elapsed real time for both.
            Time.unscaledDeltaTime = 1f / 60f;
            Time.deltaTimeValue = Time.unscaledDeltaTime * Time.timeScale;
            Time.time += Time.deltaTimeValue;
            Time.realtimeSinceStartup += Time.unscaledDeltaTime;
            Input.BeginFrame();

            RunStarts();
            fixedAccumulator += Time.deltaTimeValue;
            while (fixedAccumulator >= Time.fixedDeltaTime)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.inFixedStep = true;
                foreach (MonoBehaviour mb in Behaviours()) if (mb.started) Message(mb, "FixedUpdate", null);
                Time.inFixedStep = false;
                Physics2D.Step(Time.fixedDeltaTime);
            }
            RunStarts();
            // No LateUpdate pass follows, unlike Unity, which calls LateUpdate on enabled
            // behaviours after every Update.
            foreach (MonoBehaviour mb in Behaviours()) if (mb.started) Message(mb, "Update", null);

            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.go.activeInHierarchy) { co.done = true; continue; }
                if (Ready(co)) Step(co);
            }
            coroutines.RemoveAll(c => c.done);

            foreach (PendingInvoke inv in invokes.ToArray())
            {
                if (Time.time < inv.at || !invokes.Contains(inv)) continue;
                invokes.Remove(inv);
                if (!inv.owner.destroyed) Call(inv.owner, inv.method, null, false);
            }
            foreach (KeyValuePair<Object, float> td in timedDestroy.ToArray())
            {
                if (Time.time >= td.Value) { timedDestroy.Remove(td); pendingDestroy.Add(td.Key); }
            }
            FlushDestroys();
            SceneManager.ApplyPendingLoad();
            Input.EndFrame();
        }

        internal static void Quit()
        {
            foreach (MonoBehaviour mb in Behaviours()) Message(mb, "OnApplicationQuit", null);
        }

        /// <summary>Unloads the scene objects, builds the new scene, then OnLevelWasLoaded; Start follows next frame.</summary>
        internal static void LoadScene(Action build, int buildIndex, bool first)
        {
            foreach (GameObject go in LiveObjects())
            {
                if (go.transformRef.parentRef == null && !go.persistent) pendingDestroy.Add(go);
            }
            FlushDestroys();
            Build(build);
            FlushDestroys();
            if (first) return;
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (Has(mb, "OnLevelWasLoaded")) Call(mb, "OnLevelWasLoaded", buildIndex, true);
            }
            FlushDestroys();
        }
    }
}
