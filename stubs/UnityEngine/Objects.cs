// Stand-in for the Unity engine (UnityEngine): objects, components, behaviours and coroutines.
// Only what the game's code calls, plus the host's hooks marked "Host hook".
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private bool destroyed;

        public string name { get; set; }

        /// <summary>A destroyed object compares equal to null, as in the engine.</summary>
        public static bool operator ==(Object x, Object y)
        {
            bool xNull = (object)x == null || x.destroyed;
            bool yNull = (object)y == null || y.destroyed;
            if (xNull || yNull)
                return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }

        public static implicit operator bool(Object exists) { return exists != null; }

        public override bool Equals(object other)
        {
            Object obj = other as Object;
            if (other != null && (object)obj == null)
                return false;
            return this == obj;
        }

        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name ?? GetType().Name; }

        public static void Destroy(Object obj)
        {
            if ((object)obj == null)
                return;
            obj.destroyed = true;
            obj.OnDestroyed();
        }

        /// <summary>Copies a game object with copies of its components.</summary>
        public static Object Instantiate(Object original)
        {
            GameObject gameObject = original as GameObject;
            if (gameObject == null)
                throw new ArgumentException("The stand-in only copies game objects.");
            return gameObject.Clone();
        }

        internal virtual void OnDestroyed() { }
    }

    public class GameObject : Object
    {
        private static readonly List<GameObject> all = new List<GameObject>();
        private readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            all.Add(this);
        }

        public Transform transform { get { return GetComponent<Transform>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }

        public static GameObject Find(string name)
        {
            foreach (GameObject gameObject in all)
                if (gameObject.name == name)
                    return gameObject;
            return null;
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component component in components)
            {
                T found = component as T;
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>Host hook (engine API): the host builds its scene with this.</summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.Attach(this);
            components.Add(component);
            return component;
        }

        /// <summary>Host hook (engine API): calls the named method (Start, Update, OnGUI, ...) on every
        /// component that has one, public or not, as the engine does each frame. An exception thrown
        /// by the method is logged (Debug.LogException) and the next component is called.</summary>
        public void SendMessage(string methodName)
        {
            foreach (Component component in components.ToArray())
            {
                MethodInfo method = component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                if (method == null)
                    continue;
                try
                {
                    method.Invoke(component, null);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException);
                }
            }
        }

        internal GameObject Clone()
        {
            GameObject copy = new GameObject(name + "(Clone)");
            copy.components.Clear();
            foreach (Component component in components)
            {
                Component componentCopy = component.CopyFor(copy);
                copy.components.Add(componentCopy);
            }
            return copy;
        }

        internal override void OnDestroyed()
        {
            all.Remove(this);
            foreach (Component component in components)
                Destroy(component);
        }
    }

    public class Component : Object
    {
        private GameObject owner;

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner == null ? null : owner.transform; } }
        public Camera camera { get { return owner == null ? null : owner.camera; } }

        public T GetComponent<T>() where T : Component { return owner == null ? null : owner.GetComponent<T>(); }

        internal void Attach(GameObject gameObject)
        {
            owner = gameObject;
            name = gameObject.name;
        }

        internal Component CopyFor(GameObject gameObject)
        {
            Component copy = (Component)MemberwiseClone();
            copy.Attach(gameObject);
            return copy;
        }
    }

    public class Transform : Component
    {
        public Vector3 position { get; set; }
    }

    public class Behaviour : Component
    {
    }

    /// <summary>A coroutine started by StartCoroutine.</summary>
    public sealed class Coroutine
    {
        internal readonly Stack<IEnumerator> Routines = new Stack<IEnumerator>();
        internal MonoBehaviour Owner;
        internal bool Finished;
    }

    public class MonoBehaviour : Behaviour
    {
        private static readonly List<Coroutine> running = new List<Coroutine>();

        /// <summary>Runs the routine up to its first yield now, then once per frame
        /// (RunCoroutinesForHost): after null, the next frame; after a WWW, once it is done;
        /// after another IEnumerator, once that has finished.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine();
            coroutine.Owner = this;
            coroutine.Routines.Push(routine);
            Step(coroutine);
            if (!coroutine.Finished)
                running.Add(coroutine);
            return coroutine;
        }

        /// <summary>Host hook: call once per frame, after Update, to resume running coroutines.</summary>
        public static void RunCoroutinesForHost()
        {
            foreach (Coroutine coroutine in running.ToArray())
            {
                if (coroutine.Owner == null)
                    coroutine.Finished = true;
                else if (IsReady(coroutine.Routines.Peek().Current))
                    Step(coroutine);
                if (coroutine.Finished)
                    running.Remove(coroutine);
            }
        }

        private static bool IsReady(object yielded)
        {
            WWW www = yielded as WWW;
            if (www != null)
                return www.isDone;
            Coroutine inner = yielded as Coroutine;
            if (inner != null)
                return inner.Finished;
            return true;
        }

        private static void Step(Coroutine coroutine)
        {
            while (coroutine.Routines.Count > 0)
            {
                IEnumerator top = coroutine.Routines.Peek();
                if (!top.MoveNext())
                {
                    coroutine.Routines.Pop();
                    continue;
                }
                IEnumerator nested = top.Current as IEnumerator;
                if (nested != null)
                {
                    coroutine.Routines.Push(nested);
                    continue;
                }
                return;
            }
            coroutine.Finished = true;
        }
    }

    public enum CameraClearFlags
    {
        Color = 2
    }

    public class Camera : Behaviour
    {
        public Color backgroundColor { get; set; }
        public CameraClearFlags clearFlags { get; set; }
        public float pixelWidth { get { return Screen.width; } }
        public float pixelHeight { get { return Screen.height; } }
        /// <summary>Half the view's height in world units when orthographic; Unity starts it at 5.</summary>
        public float orthographicSize { get; set; } = 5f;
    }

    public class AudioClip : Object
    {
        /// <summary>Length in seconds.</summary>
        public float length { get; internal set; }
    }

    /// <summary>Plays nothing aloud; a played clip counts as playing for its length of game time.</summary>
    public class AudioSource : Behaviour
    {
        private float playStartedAt;

        public float volume { get; set; }
        public AudioClip clip { get; set; }

        public bool isPlaying
        {
            get { return clip != null && playStartedAt >= 0f && Time.time < playStartedAt + clip.length; }
        }

        public AudioSource() { playStartedAt = -1f; volume = 1f; }

        public void Play() { playStartedAt = Time.time; }

        private float pausedAfter = -1f;

        public void Pause()
        {
            if (isPlaying)
                pausedAfter = Time.time - playStartedAt;
            playStartedAt = -1f;
        }

        public void UnPause()
        {
            if (pausedAfter >= 0f)
                playStartedAt = Time.time - pausedAfter;
            pausedAfter = -1f;
        }

        public void Stop() { playStartedAt = -1f; pausedAfter = -1f; }
    }

    /// <summary>The stand-in has no packed resources: every look-up finds nothing.</summary>
    public static class Resources
    {
        public static Object Load(string path) { return null; }
        public static Object[] LoadAll(string path, Type systemTypeInstance) { return new Object[0]; }
    }
}
