// Stand-in for the Unity player loop (stand-in only): Run plays frames of 0.02 s, calling the
// behaviours' messages by reflection as the engine does; Reset empties the world for a new run.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public static readonly List<GameObject> objects = new();
        internal static readonly List<Coroutine> routines = new();
        internal static readonly List<Object> doomed = new();
        internal static int frameCount;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new();

        public static void Run(int frames)
        {
            for (int i = 0; i < frames; i++, frameCount++)
            {
                Time.time = frameCount * Time.deltaTime;
                foreach (var b in Live())
                    if (!b.started)
                    {
                        b.started = true;
                        Call(b, "Start");
                    }
                // FixedUpdate runs exactly once per frame here, and every frame advances time by a
                // fixed 0.02 s. Unity runs FixedUpdate zero or more times per frame, depending on
                // the elapsed time.
                Each("FixedUpdate");
                Physics2D.Step();
                Each("Update");
                foreach (var c in routines.ToList())
                    if (c.done || c.owner.destroyed || !c.owner.go.activeInHierarchy)
                        routines.Remove(c);
                    else if (c.ready)
                        c.Next();
                SceneManager.Flush();
                doomed.OfType<GameObject>().ToList().ForEach(Kill);
                doomed.Clear();
                Input.buttons.Clear();
            }
        }

        public static void Reset()
        {
            objects.Clear();
            routines.Clear();
            doomed.Clear();
            frameCount = 0;
            Time.time = 0;
            SceneManager.Reset();
            Physics2D.contacts.Clear();
            Input.axes.Clear();
            Input.mousePosition = Vector3.zero;
            Random.InitState(Random.defaultSeed);
        }

        static IEnumerable<Behaviour> Live() =>
            objects.ToList().SelectMany(o => o.components.OfType<Behaviour>().ToList()).Where(b => b.live);

        static void Each(string methodName)
        {
            foreach (var b in Live())
                if (b.started)
                    Call(b, methodName);
        }

        internal static void Refresh(GameObject g)
        {
            foreach (var b in g.components.OfType<Behaviour>().ToList())
            {
                bool on = b.enabled && g.activeInHierarchy && !g.destroyed
                    && (SceneManager.building == null || g.scene != SceneManager.building);
                if (on == b.live)
                    continue;
                b.live = on;
                if (!on)
                    continue;
                if (!b.awoken)
                {
                    b.awoken = true;
                    Call(b, "Awake");
                }
                Call(b, "OnEnable");
            }
            foreach (var child in g.node.children.ToList())
                Refresh(child.go);
        }

        internal static void Kill(GameObject g)
        {
            if (g.destroyed)
                return;
            g.node.children.ToList().ForEach(c => Kill(c.go));
            g.node.parent?.children.Remove(g.node);
            g.destroyed = true;
            g.components.ForEach(c => c.destroyed = true);
            objects.Remove(g);
        }

        internal static MethodInfo Find(Type type, string methodName)
        {
            if (!methods.TryGetValue((type, methodName), out var m))
                methods[(type, methodName)] = m = type.GetMethod(methodName,
                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return m;
        }

        internal static void Call(Component target, string methodName, object value = null)
        {
            var m = Find(target.GetType(), methodName);
            try
            {
                m?.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                // A message that throws is reported as one line of type and message on standard
                // error, and the loop goes on. Unity logs the exception together with its stack
                // trace.
                Report(e.InnerException);
            }
        }

        internal static void Report(Exception e) => Console.Error.WriteLine($"{e.GetType().Name}: {e.Message}");
    }
}
