// Stand-in for the Unity engine: MonoBehaviour, coroutines and yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityStandIn;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;
        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }

    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_owner;
        internal IEnumerator m_routine;
        internal string m_methodName;
        internal object m_waitFor;
        internal float m_waitUntilTime;
        internal int m_yieldFrame;
        internal bool m_done;

        internal bool IsReady()
        {
            if (m_yieldFrame >= Time.frameCount) return false;
            switch (m_waitFor)
            {
                case null: return true;
                case WaitForSeconds _: return Time.time >= m_waitUntilTime;
                case Coroutine c: return c.m_done;
                case CustomYieldInstruction y: return !y.keepWaiting;
                // Any other yielded value, including an AsyncOperation, resumes at the next frame,
                // whereas Unity waits for an AsyncOperation to finish.
                default: return true;
            }
        }

        internal void Advance()
        {
            bool more;
            try { more = m_routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more) { m_done = true; Engine.RemoveCoroutine(this); return; }
            m_waitFor = m_routine.Current;
            m_yieldFrame = Time.frameCount;
            if (m_waitFor is WaitForSeconds w) m_waitUntilTime = Time.time + w.m_seconds;
            else if (m_waitFor is IEnumerator nested)
                m_waitFor = m_owner.StartCoroutine(nested);
        }
    }

    public class MonoBehaviour : Behaviour
    {

        public Coroutine StartCoroutine(IEnumerator routine) { return StartCoroutineNamed(routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            object result = Engine.InvokeForResult(this, methodName, value, out bool found);
            if (!found || !(result is IEnumerator routine))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return StartCoroutineNamed(routine, methodName);
        }

        Coroutine StartCoroutineNamed(IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (m_gameObject == null || !m_gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { m_owner = this, m_routine = routine, m_methodName = methodName };
            Engine.AddCoroutine(c);
            c.Advance();
            return c;
        }

        public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, c => c.m_methodName == methodName); }


    }
}
