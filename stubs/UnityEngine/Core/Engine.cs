// Stand-in for the Unity engine's player loop, object registry, messages, coroutines, Instantiate and scene loading: written for this project's build, not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        static int s_Defer;
        static readonly List<Component> s_Pending = new List<Component>();
        static readonly List<KeyValuePair<Object, float>> s_TimedDestroy = new List<KeyValuePair<Object, float>>();
        static readonly List<Object> s_DestroyQueue = new List<Object>();
        internal static readonly Queue<Action> s_Posted = new Queue<Action>();
        internal static readonly Dictionary<string, int> s_SceneIndex = new Dictionary<string, int>();
        internal static readonly Dictionary<int, KeyValuePair<string, Action>> s_Scenes = new Dictionary<int, KeyValuePair<string, Action>>();
        static int s_PendingLevel = -1;
        static AsyncOperation s_PendingOp;
        internal static int s_LoadedLevel = -1;
        internal static string s_LoadedLevelName = "";
        internal static bool s_InFrame;
        static int s_Phase;
        static float s_FixedAcc;

        // ---- registry
        internal static void Register(GameObject go) { s_Objects.Add(go); }
        internal static IEnumerable<GameObject> SceneObjects() { return s_Objects.Where(g => g.InScene).ToList(); }
        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            foreach (var go in SceneObjects())
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (var c in go.m_Components.ToList()) if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        // ---- components and activation
        internal static Component AddComponent(GameObject go, Type type)
        {
            if (type == null) { Debug.LogError("AddComponent: type not found"); return null; }
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var r in rc.types) if (r != null && go.GetComponent(r) == null && !r.IsAbstract) AddComponent(go, r);
            var comp = (Component)Activator.CreateInstance(type, true);
            comp.m_GameObject = go;
            go.m_Components.Add(comp);
            if (s_Defer > 0 || go.m_IsAsset) s_Pending.Add(comp); else Activate(comp);
            return comp;
        }
        internal static void BeginDefer() { s_Defer++; }
        internal static void EndDefer()
        {
            if (--s_Defer > 0) return;
            var list = s_Pending.ToList(); s_Pending.Clear();
            foreach (var c in list) if (!c.m_Destroyed) Activate(c);
        }
        static void Activate(Component c)
        {
            var go = c.m_GameObject;
            if (c.m_Destroyed || !go.InScene || !go.activeInHierarchy) return;
            if (!c.m_Awoken) { c.m_Awoken = true; Message(c, "Awake", null); }
            if (!c.m_Destroyed && c.IsEnabled && !c.m_Enabled && go.activeInHierarchy) { c.m_Enabled = true; Message(c, "OnEnable", null); }
        }
        internal static void ApplyActivation(GameObject root)
        {
            if (s_Defer > 0 || !root.InScene) return;
            foreach (var t in root.transform.SelfAndDescendants().ToList())
                foreach (var c in t.gameObject.m_Components.ToList())
                {
                    if (c.m_Destroyed) continue;
                    bool on = t.gameObject.activeInHierarchy;
                    if (on) Activate(c);
                    else if (c.m_Enabled)
                    {
                        c.m_Enabled = false;
                        Message(c, "OnDisable", null);
                        if (c is MonoBehaviour mb) { mb.StopAllCoroutines(); }
                    }
                }
        }
        internal static void RefreshEnabled(Behaviour b)
        {
            var go = b.m_GameObject;
            if (s_Defer > 0 || go == null || !go.InScene || !go.activeInHierarchy || !b.m_Awoken) return;
            if (b.m_EnabledFlag && !b.m_Enabled) { b.m_Enabled = true; Message(b, "OnEnable", null); }
            else if (!b.m_EnabledFlag && b.m_Enabled) { b.m_Enabled = false; Message(b, "OnDisable", null); }
        }
        static bool Live(Component c) { return !c.m_Destroyed && c.m_Enabled && c.m_GameObject.activeInHierarchy; }
        static List<MonoBehaviour> LiveBehaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (var go in s_Objects.ToList())
                if (go.InScene && go.activeInHierarchy)
                    foreach (var c in go.m_Components) if (c is MonoBehaviour mb && Live(mb)) list.Add(mb);
            return list;
        }

        // ---- messages
        static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> s_Methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();
        internal static MethodInfo FindMethod(Type type, string name)
        {
            var key = new KeyValuePair<Type, string>(type, name);
            if (s_Methods.TryGetValue(key, out var m)) return m;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition)
                    .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            s_Methods[key] = m;
            return m;
        }
        internal static object Call(Component c, string name, object arg, out bool found)
        {
            var m = FindMethod(c.GetType(), name);
            found = m != null;
            if (m == null) return null;
            var ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
            try { return m.Invoke(c, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
            catch (ArgumentException e) { Debug.LogException(e); return null; }
        }
        // Calls an engine message on a script; a method returning IEnumerator runs as a coroutine.
        internal static bool Message(Component c, string name, object arg)
        {
            if (!(c is MonoBehaviour mb)) return false;
            var r = Call(mb, name, arg, out bool found);
            if (r is IEnumerator e && !mb.m_Destroyed) StartCoroutine(mb, e);
            return found;
        }
        internal static bool Send(GameObject go, string name, object arg)
        {
            bool any = false;
            foreach (var c in go.m_Components.ToList()) if (!c.m_Destroyed) any |= Message(c, name, arg);
            return any;
        }
        internal static void Broadcast(string name, object arg)
        {
            foreach (var mb in LiveBehaviours()) if (Live(mb)) Message(mb, name, arg);
        }

        // ---- coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            var c = new Coroutine { m_Owner = mb };
            c.m_Stack.Push(routine);
            mb.m_Coroutines.Add(c);
            Step(c);
            return c;
        }
        static void Step(Coroutine c)
        {
            c.m_Waiting = null;
            c.m_LastPhase = s_Phase;
            while (!c.m_Done)
            {
                if (c.m_Owner.m_Destroyed) { c.m_Done = true; break; }
                var top = c.m_Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); c.m_Done = true; break; }
                if (!moved) { c.m_Stack.Pop(); if (c.m_Stack.Count == 0) c.m_Done = true; continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { c.m_Stack.Push(nested); continue; }
                if (y is WaitForSeconds w) c.m_WakeTime = Time.time + w.m_Seconds;
                c.m_Waiting = y;
                return;
            }
            c.m_Owner.m_Coroutines.Remove(c);
        }
        static bool Ready(Coroutine c, int kind)
        {
            object w = c.m_Waiting;
            if (kind == 1) return w is WaitForEndOfFrame;
            if (w is WaitForEndOfFrame) return false;
            if (w is WaitForSeconds) return Time.time >= c.m_WakeTime;
            if (w is Coroutine other) return other.m_Done;
            if (w is AsyncOperation op) return op.isDone;
            if (w is WWW www) return www.isDone;
            return true;
        }
        static void ResumeCoroutines(int kind)
        {
            s_Phase++;
            foreach (var go in s_Objects.ToList())
            {
                if (!go.InScene || !go.activeInHierarchy) continue;
                foreach (var comp in go.m_Components.ToList())
                    if (comp is MonoBehaviour mb && !mb.m_Destroyed)
                        foreach (var c in mb.m_Coroutines.ToList())
                            if (!c.m_Done && c.m_LastPhase != s_Phase && Ready(c, kind)) Step(c);
            }
        }

        // ---- destroy
        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (t > 0f) { s_TimedDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); return; }
            // A destroy requested outside a frame happens at once here, unlike Unity, which always
            // delays destruction until after the current Update loop.
            if (!s_InFrame) { DestroyNow(obj); return; }
            if (!obj.m_DestroyQueued) { obj.m_DestroyQueued = true; s_DestroyQueue.Add(obj); }
        }
        static void FlushDestroy()
        {
            while (s_DestroyQueue.Count > 0)
            {
                var list = s_DestroyQueue.ToList(); s_DestroyQueue.Clear();
                foreach (var o in list) if (!o.m_Destroyed) DestroyNow(o);
            }
        }
        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed) return;
            if (obj is GameObject go)
            {
                var all = go.transform.SelfAndDescendants().ToList();
                foreach (var t in all) foreach (var c in t.gameObject.m_Components.ToList())
                        if (c.m_Enabled) { c.m_Enabled = false; Message(c, "OnDisable", null); }
                foreach (var t in all) foreach (var c in t.gameObject.m_Components.ToList())
                        if (c.m_Awoken && !c.m_Destroyed) Message(c, "OnDestroy", null);
                foreach (var t in all)
                {
                    foreach (var c in t.gameObject.m_Components) { c.m_Destroyed = true; if (c is MonoBehaviour mb) mb.m_Coroutines.Clear(); }
                    t.gameObject.m_Destroyed = true;
                    s_Objects.Remove(t.gameObject);
                }
                if (go.transform.m_Parent != null) go.transform.m_Parent.m_Children.Remove(go.transform);
            }
            else if (obj is Transform tr) DestroyNow(tr.gameObject);
            else if (obj is Component c)
            {
                if (c.m_Enabled) { c.m_Enabled = false; Message(c, "OnDisable", null); }
                if (c.m_Awoken) Message(c, "OnDestroy", null);
                c.m_Destroyed = true;
                if (c is MonoBehaviour mb) mb.m_Coroutines.Clear();
                c.m_GameObject.m_Components.Remove(c);
            }
            else obj.m_Destroyed = true;
        }

        // ---- Instantiate
        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                var copy = original.CloneShallow();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            BeginDefer();
            try
            {
                var clone = CloneTree(srcGo, null, map);
                clone.name = srcGo.name + "(Clone)";
                foreach (var pair in map.ToList())
                    if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
                if (position.HasValue) clone.transform.position = position.Value;
                if (rotation.HasValue) clone.transform.rotation = rotation.Value;
                return (Object)map[original];
            }
            finally { EndDefer(); }
        }
        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            go.m_ActiveSelf = src.m_ActiveSelf;
            var t = go.transform; var st = src.transform;
            t.m_LocalPosition = st.m_LocalPosition; t.m_LocalRotation = st.m_LocalRotation; t.m_LocalScale = st.m_LocalScale;
            if (parent != null) { t.m_Parent = parent; parent.m_Children.Add(t); }
            map[src] = go; map[st] = t;
            foreach (var c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.m_GameObject = go;
                go.m_Components.Add(nc);
                s_Pending.Add(nc);
                map[c] = nc;
            }
            foreach (var child in st.m_Children.ToList()) CloneTree(child.gameObject, t, map);
            return go;
        }
        static bool IsEngineType(Type t) { return t.Assembly == typeof(Object).Assembly; }
        static IEnumerable<FieldInfo> CopiedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized) continue;
                    // For script types only public fields are copied into the clone, unlike
                    // Unity's Instantiate, which also copies private fields marked with
                    // SerializeField.
                    if (IsEngineType(t) ? !(f.Name == "m_Coroutines" || f.Name == "m_Invokes") : f.IsPublic)
                        yield return f;
                }
        }
        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            foreach (var f in CopiedFields(from.GetType())) f.SetValue(to, Remap(f.GetValue(from), map, 0));
            if (from is Behaviour b) ((Behaviour)to).m_EnabledFlag = b.m_EnabledFlag;
        }
        static object Remap(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null || depth > 8) return v;
            if (v is Object o) return map.TryGetValue(o, out var n) ? n : v;
            var type = v.GetType();
            if (type.IsPrimitive || v is string || type.IsEnum || v is Delegate) return v;
            if (v is Array arr)
            {
                var copy = Array.CreateInstance(type.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(Remap(arr.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (v is IList list && type.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (var e in list) copy.Add(Remap(e, map, depth + 1));
                return copy;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && !type.IsValueType && type.GetConstructor(Type.EmptyTypes) != null && !IsEngineType(type))
            {
                var copy = Activator.CreateInstance(type);
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!f.IsInitOnly) f.SetValue(copy, Remap(f.GetValue(v), map, depth + 1));
                return copy;
            }
            return v;
        }

        // ---- scenes
        internal static void RequestLoad(int index, AsyncOperation op)
        {
            if (!s_Scenes.ContainsKey(index)) { Debug.LogError("Level " + index + " couldn't be loaded because it has not been added to the build settings."); return; }
            s_PendingLevel = index; s_PendingOp = op;
            // A load requested outside a frame runs at once here, whereas Unity's LoadLevel
            // completes at the end of the frame rather than during the call.
            if (!s_InFrame) DoLoad();
        }
        internal static int SceneIndex(string name)
        {
            if (s_SceneIndex.TryGetValue(name, out int i)) return i;
            Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
            return -1;
        }
        static void DoLoad()
        {
            int index = s_PendingLevel; var op = s_PendingOp;
            s_PendingLevel = -1; s_PendingOp = null;
            foreach (var go in s_Objects.ToList())
                if (go.InScene && go.transform.m_Parent == null && !go.m_DontDestroy) DestroyNow(go);
            var scene = s_Scenes[index];
            s_LoadedLevel = index; s_LoadedLevelName = scene.Key;
            Time.s_LevelLoadTime = Time.time;
            BeginDefer();
            try { scene.Value(); } finally { EndDefer(); }
            Broadcast("OnLevelWasLoaded", index);
            // The async operation is marked done in the same step that builds the scene, unlike
            // Unity's LoadLevelAsync, which loads in the background across several frames.
            if (op != null) op.m_Done = true;
        }

        // ---- the frame
        internal static void Frame(float dt)
        {
            s_InFrame = true;
            try
            {
                Time.Advance(dt);
                while (s_Posted.Count > 0) { var a = s_Posted.Dequeue(); try { a(); } catch (Exception e) { Debug.LogException(e); } }
                foreach (var p in s_TimedDestroy.Where(p => p.Value <= Time.time).ToList()) { s_TimedDestroy.Remove(p); if (!p.Key.m_Destroyed) DestroyNow(p.Key); }
                if (Time.timeScale > 0f)
                {
                    s_FixedAcc += dt * Time.timeScale;
                    int steps = 0;
                    // At most ten fixed steps run per frame, and any leftover accumulated time is
                    // then dropped; Unity instead bounds catch-up with Time.maximumDeltaTime.
                    while (s_FixedAcc >= Time.fixedDeltaTime && steps++ < 10)
                    {
                        s_FixedAcc -= Time.fixedDeltaTime;
                        Time.s_InFixed = true;
                        foreach (var mb in LiveBehaviours()) if (mb.m_Started && Live(mb)) Message(mb, "FixedUpdate", null);
                        Physics.Step(Time.fixedDeltaTime);
                        Time.s_InFixed = false;
                        FlushDestroy();
                    }
                    if (steps >= 10) s_FixedAcc = 0f;
                }
                foreach (var mb in LiveBehaviours()) if (!mb.m_Started && Live(mb)) { mb.m_Started = true; Message(mb, "Start", null); }
                foreach (var mb in LiveBehaviours()) if (mb.m_Started && Live(mb)) Message(mb, "Update", null);
                RunInvokes();
                ResumeCoroutines(0);
                FlushDestroy();
                foreach (var go in s_Objects.ToList())
                    if (go.InScene && go.activeInHierarchy)
                        foreach (var c in go.m_Components.ToList()) if (!c.m_Destroyed && c.IsEnabled && !(c is MonoBehaviour)) c.EngineUpdate(Time.deltaTime);
                foreach (var mb in LiveBehaviours()) if (mb.m_Started && Live(mb)) Message(mb, "LateUpdate", null);
                FlushDestroy();
                GUI.BeginFrame();
                // OnGUI is called once per frame here, while Unity calls it for each GUI event,
                // several times a frame.
                foreach (var mb in LiveBehaviours()) if (Live(mb) && FindMethod(mb.GetType(), "OnGUI") != null) { GUI.BeginBehaviour(); Message(mb, "OnGUI", null); }
                GUI.EndFrame();
                ResumeCoroutines(1);
                FlushDestroy();
                if (s_PendingLevel >= 0) DoLoad();
            }
            finally { s_InFrame = false; }
        }
        static void RunInvokes()
        {
            foreach (var mb in LiveBehaviours())
                foreach (var inv in mb.m_Invokes.ToList())
                {
                    if (inv.Value[0] > Time.time || !mb.m_Invokes.Contains(inv)) continue;
                    if (inv.Value[1] >= 0f) inv.Value[0] += Math.Max(inv.Value[1], 0.0001f); else mb.m_Invokes.Remove(inv);
                    Call(mb, inv.Key, null, out bool found);
                    if (!found) Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + inv.Key + " couldn't be called.");
                }
        }

        internal static void Reset()
        {
            foreach (var go in s_Objects.ToList()) if (!go.m_Destroyed) DestroyNow(go);
            s_Objects.Clear(); s_Pending.Clear(); s_TimedDestroy.Clear(); s_DestroyQueue.Clear(); s_Posted.Clear();
            s_Scenes.Clear(); s_SceneIndex.Clear();
            s_PendingLevel = -1; s_PendingOp = null; s_LoadedLevel = -1; s_LoadedLevelName = ""; s_Defer = 0; s_FixedAcc = 0f;
        }
    }
}
