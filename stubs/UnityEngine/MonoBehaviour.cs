// Stand-in for the Unity engine's MonoBehaviour, coroutines and yield instructions: Awake and
// OnEnable on activation, Start before the first Update, coroutines and Invoke run by EngineHost.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, enableCalled;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public override bool enabled
        {
            get { return base.enabled; }
            set
            {
                if (value == enabledState) return;
                enabledState = value;
                if (!awoken || !gameObject.activeInHierarchy || destroyed) return;
                if (value) Activate();
                else if (enableCalled)
                {
                    enableCalled = false;
                    EngineHost.Call(this, "OnDisable", null);
                }
            }
        }

        internal void Activate()
        {
            if (!awoken)
            {
                awoken = true;
                EngineHost.behaviours.Add(this);
                EngineHost.Call(this, "Awake", null);
            }
            if (enabledState && !enableCalled && !destroyed && gameObject.activeInHierarchy)
            {
                enableCalled = true;
                EngineHost.Call(this, "OnEnable", null);
            }
        }

        internal void Deactivate()
        {
            if (enableCalled)
            {
                enableCalled = false;
                EngineHost.Call(this, "OnDisable", null);
            }
            StopAllCoroutines();
        }

        /// <summary>Runs the routine up to its first yield now; EngineHost resumes it.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // The routine starts even when the object is inactive; Unity refuses to start a
            // coroutine on an inactive GameObject and reports an error.
            Coroutine c = new Coroutine(routine);
            coroutines.Add(c);
            c.Advance();
            return c;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine == null) return;
            routine.done = true;
            coroutines.Remove(routine);
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in coroutines) c.done = true;
            coroutines.Clear();
        }

        /// <summary>Calls the named method, private ones too, after time seconds of game time.</summary>
        public void Invoke(string methodName, float time)
        {
            EngineHost.invokes.Add(new EngineHost.Invocation { target = this, method = methodName, at = Time.time + time });
        }
    }

    public sealed class Coroutine
    {
        readonly IEnumerator routine;
        internal bool done;
        internal object waiting;
        internal float resumeAt;
        internal int yieldedFrame;

        internal Coroutine(IEnumerator routine) { this.routine = routine; }

        internal void Advance()
        {
            if (done) return;
            if (!routine.MoveNext())
            {
                done = true;
                return;
            }
            waiting = routine.Current;
            yieldedFrame = EngineHost.frameCount;
            if (waiting is WaitForSeconds w) resumeAt = Time.time + w.seconds;
            if (waiting is WaitForSecondsRealtime r) resumeAt = Time.realtimeSinceStartup + r.seconds;
        }

        internal bool Due(bool fixedStep)
        {
            if (done) return false;
            if (fixedStep) return waiting is WaitForFixedUpdate;
            if (waiting is WaitForFixedUpdate) return false;
            if (waiting is WaitForSeconds) return Time.time >= resumeAt - 1e-5f;
            if (waiting is WaitForSecondsRealtime) return Time.realtimeSinceStartup >= resumeAt - 1e-5f;
            // Any other yielded value, including a nested Coroutine, resumes one frame after it
            // was yielded; Unity makes a routine that yields a Coroutine wait until that routine
            // has finished.
            return yieldedFrame < EngineHost.frameCount;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForSecondsRealtime
    {
        internal readonly float seconds;

        public WaitForSecondsRealtime(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForFixedUpdate
    {
    }
}
