// Stand-in for what the Unity editor and player loop do (not a Unity API): steps the frame loop,
// presses and releases keys, destroys what is due and clears a scene.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal struct Invocation
        {
            public MonoBehaviour target;
            public string method;
            public float at;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static int frameCount;
        /// <summary>The exceptions that scripts threw, logged as they came.</summary>
        public static readonly List<Exception> exceptions = new List<Exception>();
        static double fixedTime;

        public const float FrameTime = 1f / 60f;

        /// <summary>Runs frames of 1/60 s until the given real time has passed.</summary>
        public static void Run(float seconds)
        {
            for (; seconds > 1e-6f; seconds -= FrameTime)
                Frame(Math.Min(FrameTime, seconds));
        }

        /// <summary>One frame: the fixed steps due, Update, coroutines and invokes, LateUpdate, destroys.</summary>
        public static void Frame(float realSeconds)
        {
            frameCount++;
            Time.unscaledDeltaTime = realSeconds;
            Time.realtimeSinceStartup += realSeconds;
            RunStarts();
            fixedTime += realSeconds * Time.timeScale;
            // Fixed steps run until the accumulated time is used up, with no cap, whereas Unity
            // limits catching up to Time.maximumDeltaTime per frame.
            while (Time.fixedDeltaTime > 0 && fixedTime >= Time.fixedDeltaTime - 1e-6)
            {
                fixedTime -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
                ResumeCoroutines(true);
                RunStarts();
            }
            Time.deltaTime = realSeconds * Time.timeScale;
            Time.time += Time.deltaTime;
            Broadcast("Update");
            ResumeCoroutines(false);
            foreach (Invocation i in invokes.ToArray())
            {
                if (i.at > Time.time + 1e-5f) continue;
                invokes.Remove(i);
                if (i.target) Call(i.target, i.method, null);
            }
            Broadcast("LateUpdate");
            foreach (KeyValuePair<Object, float> d in destroys.ToArray())
            {
                if (d.Value > Time.time + 1e-5f) continue;
                destroys.Remove(d);
                DestroyNow(d.Key);
            }
            Input.EndFrame();
        }

        public static void Press(KeyCode key) { Input.Press(key); }
        public static void Release(KeyCode key) { Input.Release(key); }

        /// <summary>Destroys every object at once and resets time, for a new scene.</summary>
        public static void Reset()
        {
            foreach (GameObject g in objects.ToArray())
                if (g.transform.parent == null) DestroyNow(g);
            objects.Clear();
            behaviours.Clear();
            invokes.Clear();
            destroys.Clear();
            Time.Reset();
            Input.Reset();
            exceptions.Clear();
            fixedTime = 0;
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (!b.started && b.isActiveAndEnabled)
                {
                    b.started = true;
                    Call(b, "Start", null);
                }
            }
        }

        static void Broadcast(string method)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (b.started && b.isActiveAndEnabled) Call(b, method, null);
        }

        static void ResumeCoroutines(bool fixedStep)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                foreach (Coroutine c in b.coroutines.ToArray())
                {
                    if (b.destroyed || !b.gameObject.activeInHierarchy) break;
                    if (c.Due(fixedStep)) c.Advance();
                }
                b.coroutines.RemoveAll(c => c.done);
            }
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject g)
            {
                foreach (Transform child in g.transform.children.ToArray()) DestroyNow(child.gameObject);
                if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
                g.destroyed = true;
                foreach (Component c in g.components.ToArray()) DestroyNow(c);
                objects.Remove(g);
                return;
            }
            // A Transform is skipped unless its GameObject is being destroyed. Unity also refuses
            // to destroy a Transform, but it logs an error, which this stub does not.
            if (obj is Component comp && !(obj is Transform && !comp.gameObject.destroyed))
            {
                if (comp is MonoBehaviour b)
                {
                    b.Deactivate();
                    if (b.awoken) Call(b, "OnDestroy", null);
                    behaviours.Remove(b);
                }
                comp.destroyed = true;
            }
        }

        /// <summary>Calls a method by name, private ones too, with or without its one argument.</summary>
        internal static void Call(object target, string name, object argument)
        {
            Type type = target.GetType();
            if (!methods.TryGetValue((type, name + (argument == null ? "" : "/1")), out MethodInfo m))
            {
                for (Type t = type; t != null && m == null; t = t.BaseType)
                {
                    foreach (MethodInfo candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (candidate.Name == name && candidate.GetParameters().Length <= 1 && (m == null || candidate.GetParameters().Length == (argument == null ? 0 : 1)))
                            m = candidate;
                }
                methods[(type, name + (argument == null ? "" : "/1"))] = m;
            }
            if (m == null) return;
            try
            {
                m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                // As in Unity, a script's exception is logged and the loop goes on.
                exceptions.Add(e.InnerException);
                Console.Error.WriteLine(e.InnerException);
            }
        }
    }
}
