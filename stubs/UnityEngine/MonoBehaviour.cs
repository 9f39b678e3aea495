// Stand-in for the engine's MonoBehaviour: the script lifecycle (Awake, OnEnable, Start, Update,
// LateUpdate, OnDisable, OnDestroy) found by name on the script's own methods, and coroutines,
// all driven by the frame loop in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingOn;
        internal float waitUntil;
        internal bool done;
        internal string methodName;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, live;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        internal void Wake()
        {
            if (destroyed) return;
            if (!awoken) { awoken = true; Engine.Call(this, "Awake", null); }
            if (enabled && !live && go.activeInHierarchy) SetLive(true);
        }
        internal void Sleep() { if (live) SetLive(false); }
        internal void SetLive(bool value)
        {
            if (live == value) return;
            if (value && !awoken) { Wake(); return; }
            live = value;
            if (value) { Engine.Live(this); Engine.Call(this, "OnEnable", null); }
            else
            {
                // Coroutines end when the object is deactivated, as in the engine.
                if (!go.activeInHierarchy) StopAllCoroutines();
                Engine.Call(this, "OnDisable", null);
            }
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // Starts even on an inactive object, where Unity logs an error and starts nothing.
            var c = new Coroutine { owner = this };
            c.stack.Push(routine);
            coroutines.Add(c);
            Engine.Advance(c);
            return c;
        }
        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            var e = (IEnumerator)Engine.Call(this, methodName, value, true);
            if (e == null) return null;
            Coroutine c = StartCoroutine(e);
            c.methodName = methodName;
            return c;
        }
        public void StopCoroutine(Coroutine c) { if (c != null) { c.done = true; coroutines.Remove(c); } }
        public void StopAllCoroutines() { foreach (var c in coroutines.ToArray()) StopCoroutine(c); }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        /// <summary>
        /// Takes one type only, where Unity also takes two or three, kept in m_Type1 and m_Type2.
        /// </summary>
        public RequireComponent(Type t) { m_Type0 = t; }
    }
}
