// Stand-in for Unity's UnityEngine (the game engine cannot be had here): only the members that src/ uses,
// written from its callers. Every GameObject is a UI object; there is no renderer and no frame clock.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public record struct Vector2(float x, float y)
    {
        public static Vector2 operator /(Vector2 v, float d) => new Vector2(v.x / d, v.y / d);
    }

    public record struct Vector3(float x, float y, float z)
    {
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    public record struct Color(float r, float g, float b, float a);

    public class Sprite { }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight }

    // Alpha1..Alpha9 then Alpha0, as on the keyboard's number row: KeyCode.Alpha1 + i is hotbar slot i.
    public enum KeyCode { Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9, Alpha0, LeftControl, RightControl }

    public class SerializeField : Attribute { }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public class Object
    {
        public string name;
    }

    public class GameObject : Object
    {
        private readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = new RectTransform { gameObject = this };
            components.Add(transform);
        }

        public Transform transform { get; }

        // As in Unity, the new component's Awake runs at once; the transform is there from the start.
        public T AddComponent<T>() where T : Component, new()
        {
            if (typeof(Transform).IsAssignableFrom(typeof(T))) return GetComponent<T>();
            T component = new T { gameObject = this };
            components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                MonoBehaviour.live.Add(behaviour);
                behaviour.Call("Awake");
            }
            return component;
        }

        public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        public Transform parent { get; private set; }
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1f, 1f, 1f);

        public Vector3 position
        {
            // Parent rotation and scale are ignored here, unlike Unity, where the parent's full
            // transform shapes the world position. A parent scaled by 2 leaves a child at local 1
            // at world 1 here, not 2.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        // As Unity's SetParent(parent): the world position stays.
        public void SetParent(Transform newParent)
        {
            Vector3 world = position;
            parent = newParent;
            position = world;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }

    public class MonoBehaviour : Component
    {
        internal static readonly List<MonoBehaviour> live = new List<MonoBehaviour>();

        internal void Call(string method) =>
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);

        // The stand-in's own: one frame runs each live MonoBehaviour's Update once.
        public static void RunFrame()
        {
            Input.NextFrame();
            foreach (MonoBehaviour behaviour in live.ToArray()) behaviour.Call("Update");
        }

        // The stand-in's own: drops every object made so far, so that a new world can be built.
        public static void DropAll() => live.Clear();
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static HashSet<KeyCode> wentDown = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        internal static void NextFrame()
        {
            down = wentDown;
            wentDown = new HashSet<KeyCode>();
        }

        // The stand-in's own: the player holds each key in turn, one frame apart, then lets all go for a frame.
        public static void Press(params KeyCode[] keys)
        {
            foreach (KeyCode key in keys)
            {
                if (held.Add(key)) wentDown.Add(key);
                MonoBehaviour.RunFrame();
            }
            held.Clear();
            MonoBehaviour.RunFrame();
        }
    }
}
