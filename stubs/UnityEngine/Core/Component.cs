// Stand-in for the Unity engine (Component, Behaviour, MonoBehaviour, coroutines): written for this project's build, not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;
        internal bool m_Awoken, m_Started, m_Enabled;

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject.transform; } }
        public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }
        public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }
        public bool active { get { return m_GameObject.active; } set { m_GameObject.active = value; } }
        public bool CompareTag(string tag) { return m_GameObject.CompareTag(tag); }

        public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }

        public void SendMessage(string methodName, SendMessageOptions options) { m_GameObject.SendMessage(methodName, options); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { m_GameObject.BroadcastMessage(methodName, options); }

        public Animation animation { get { return m_GameObject.animation; } }
        public Renderer renderer { get { return m_GameObject.renderer; } }
        public Collider collider { get { return m_GameObject.collider; } }
        public Rigidbody rigidbody { get { return m_GameObject.rigidbody; } }
        public AudioSource audio { get { return m_GameObject.audio; } }
        public Light light { get { return m_GameObject.light; } }

        // Engine-side work of built-in components, once a frame while active (animation time, sound length, visibility).
        internal virtual void EngineUpdate(float dt) { }
        internal virtual bool IsEnabled { get { return true; } }
    }

    public class Behaviour : Component
    {
        internal bool m_EnabledFlag = true;
        public bool enabled
        {
            get { return m_EnabledFlag; }
            set { if (m_EnabledFlag == value) return; m_EnabledFlag = value; Engine.RefreshEnabled(this); }
        }
        internal override bool IsEnabled { get { return m_EnabledFlag; } }
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal float m_Seconds; public WaitForSeconds(float seconds) { m_Seconds = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public class AsyncOperation : YieldInstruction
    {
        internal bool m_Done;
        public bool isDone { get { return m_Done; } }
    }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal object m_Waiting;
        internal float m_WakeTime;
        internal int m_LastPhase;
        internal bool m_Done;
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();
        internal readonly List<KeyValuePair<string, float[]>> m_Invokes = new List<KeyValuePair<string, float[]>>();

        public static void print(object message) { Debug.Log(message); }

        /// <summary>
        /// There is no check for an inactive game object here, while Unity refuses to start a
        /// coroutine on one and logs an error.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
        public Coroutine StartCoroutine(string methodName)
        {
            var e = Engine.Call(this, methodName, null, out bool found) as IEnumerator;
            return e == null ? null : Engine.StartCoroutine(this, e);
        }
        public void StopAllCoroutines() { foreach (var c in m_Coroutines) c.m_Done = true; }

        public void Invoke(string methodName, float time) { m_Invokes.Add(new KeyValuePair<string, float[]>(methodName, new[] { Time.time + time, -1f })); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { m_Invokes.Add(new KeyValuePair<string, float[]>(methodName, new[] { Time.time + time, repeatRate })); }
        public void CancelInvoke(string methodName) { m_Invokes.RemoveAll(p => p.Key == methodName); }
        public bool IsInvoking(string methodName) { return m_Invokes.Exists(p => p.Key == methodName); }
    }
}
