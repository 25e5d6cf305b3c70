// Stand-in for UnityEngine's objects: Object, GameObject, Component, Behaviour, MonoBehaviour and
// coroutines, written from the scripts' calls. The frame loop that drives them is in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

#pragma warning disable CS0660, CS0661
namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static bool operator ==(Object a, Object b) =>
            a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);

        public static bool operator !=(Object a, Object b) => !(a == b);

        /// <summary>
        /// Destroy is carried out at the end of the frame, and only for GameObjects, so destroying
        /// a component here leaves it in place. Unity removes a destroyed component from its
        /// object.
        /// </summary>
        public static void Destroy(Object obj) => Engine.doomed.Add(obj);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            var clone = Clone(original as GameObject ?? (original as Component).go, map);
            foreach (var o in map.Values)
                for (var t = o.GetType(); t != typeof(Object); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public
                        | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.GetValue(o) is Object v && map.TryGetValue(v, out var copy))
                            f.SetValue(o, copy);
            clone.node.parent = null;
            // The clone is always made active, even when the original is an inactive prefab. Unity
            // gives the clone the original's active state.
            clone.activeSelf = true;
            clone.node.position = position;
            clone.node.rotation = rotation;
            Engine.Refresh(clone);
            return (T)map[original];
        }

        static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
        {
            var g = (GameObject)source.MemberwiseClone();
            map[source] = g;
            g.scene = SceneManager.active;
            Engine.objects.Add(g);
            g.components = source.components.Select(c => (Component)(map[c] = (Object)c.MemberwiseClone())).ToList();
            foreach (var b in g.components.OfType<Behaviour>())
                b.live = b.awoken = b.started = false;
            g.node.children = source.node.children.Select(c => Clone(c.go, map).node).ToList();
            return g;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        internal List<Component> components = new();
        internal Scene scene = SceneManager.building ?? SceneManager.active;

        public GameObject(string name)
        {
            this.name = name;
            components.Add(new Transform { go = this, name = name });
            Engine.objects.Add(this);
        }

        public bool activeSelf { get; internal set; } = true;
        public Transform transform => alive.node;
        internal GameObject alive => destroyed ? throw new MissingReferenceException(name + " has been destroyed") : this;
        internal Transform node => (Transform)components[0];
        public bool activeInHierarchy => activeSelf && (node.parent is null || node.parent.go.activeInHierarchy);

        public void SetActive(bool value)
        {
            activeSelf = value;
            Engine.Refresh(this);
        }

        public bool CompareTag(string tag) => this.tag == tag;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.type) == null)
                    AddComponent(r.type);
            var c = (Component)Activator.CreateInstance(componentType);
            c.go = this;
            c.name = name;
            components.Add(c);
            Engine.Refresh(this);
            return c;
        }

        public Component GetComponent(Type type) => components.Find(type.IsInstanceOfType);

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public T GetComponentInChildren<T>()
        {
            var c = GetComponent<T>();
            foreach (var child in node.children)
                if (c == null)
                    c = child.go.GetComponentInChildren<T>();
            return c;
        }

        public static GameObject FindWithTag(string tag) => Engine.objects.Find(o => o.tag == tag && o.activeInHierarchy);

        public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);

        public void SendMessage(string methodName, object value = null)
        {
            // A component without the named method is skipped silently here. With its default
            // options, Unity's SendMessage logs an error when no component receives the message.
            foreach (var c in alive.components.ToList())
                Engine.Call(c, methodName, value);
        }

        public void SendMessageUpwards(string methodName, object value = null)
        {
            for (var t = node; t != null; t = t.parent)
                t.go.SendMessage(methodName, value);
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject => go.alive;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => go.GetComponent<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public bool CompareTag(string tag) => go.CompareTag(tag);
        public void SendMessage(string methodName, object value = null) => go.SendMessage(methodName, value);
        public void SendMessageUpwards(string methodName, object value = null) => go.SendMessageUpwards(methodName, value);
    }

    public class Behaviour : Component
    {
        bool on = true;
        internal bool live, awoken, started;

        public bool enabled
        {
            get => on;
            set
            {
                on = value;
                Engine.Refresh(go);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { owner = this, routine = routine };
            Engine.routines.Add(c);
            c.Next();
            return c;
        }

        public Coroutine StartCoroutine(string methodName) =>
            StartCoroutine((IEnumerator)Engine.Find(GetType(), methodName).Invoke(this, null));

        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            StartCoroutine(Repeat(methodName, time, repeatRate));

        IEnumerator Repeat(string methodName, float delay, float rate)
        {
            for (; ; delay = rate)
            {
                yield return new WaitForSeconds(delay);
                Engine.Call(this, methodName);
            }
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        object wait;
        int frame;

        internal bool ready => wait is Coroutine c ? c.done : wait is float t ? Time.time >= t : Engine.frameCount > frame;

        internal void Next()
        {
            try
            {
                done = !routine.MoveNext();
            }
            catch (Exception e)
            {
                Engine.Report(e);
                done = true;
            }
            wait = routine.Current is WaitForSeconds w ? Time.time + w.seconds : routine.Current;
            frame = Engine.frameCount;
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message) { }
    }
}
