// Stand-in for the Unity engine: what ParryPlugin calls and a host needs. GUI.Label prints its label.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Component
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        // No hierarchy here: parent and children are the object itself.
        public T GetComponentInParent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component { }
    public class Transform : Component { public Vector3 position; }
    public class Collider : Component { }
    public class Camera : Component { public static Camera main; }

    public class GameObject
    {
        public static readonly List<GameObject> scene = new();
        internal readonly List<Component> components = new();
        public readonly Transform transform = new();

        public GameObject() => scene.Add(transform.gameObject = this);

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            Call(c, "Awake");
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// A method that no component has is skipped silently here; Unity's SendMessage by default
        /// reports an error when there is no receiver.
        /// </summary>
        public void SendMessage(string methodName) => components.ForEach(c => Call(c, methodName));

        static void Call(Component c, string name) =>
            c.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(c, null);
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 position => transform.position;
        // Unit mass: an impulse changes the velocity by the force itself.
        public void AddForce(Vector3 force, ForceMode mode) => velocity += force;
    }

    public enum ForceMode { Impulse }

    public static class Physics
    {
        /// <summary>
        /// Only each collider's object position is measured against the radius; Unity tests the
        /// collider's shape, so there a large collider can overlap from further away.
        /// </summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius) =>
            GameObject.scene.SelectMany(g => g.components.OfType<Collider>())
                .Where(c => (c.transform.position - position).magnitude <= radius).ToArray();
    }

    /// <summary>
    /// Writable so the host can advance it; in Unity Time.time is read-only and moved by the
    /// engine.
    /// </summary>
    public static class Time { public static float time; }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);
        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => magnitude > 0f ? this * (1f / magnitude) : default;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
        public override string ToString() => $"({x}, {y}, {z})";
    }

    public enum Color { yellow, red, green }
    public readonly record struct Rect(float x, float y, float width, float height);
    public static class Screen { public static int width = 1920, height = 1080; }
    public enum TextAnchor { MiddleCenter }
    public enum FontStyle { Bold }
    public class GUIStyleState { public Color textColor; }
    public class GUISkin { public GUIStyle label = new(); }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public FontStyle fontStyle;
        public int fontSize;
        public GUIStyleState normal = new();
        public GUIStyle() { }
        public GUIStyle(GUIStyle other) =>
            (alignment, fontStyle, fontSize, normal.textColor) = (other.alignment, other.fontStyle, other.fontSize, other.normal.textColor);
    }

    public static class GUI
    {
        public static GUISkin skin = new();
        public static void Label(Rect position, string text, GUIStyle style) =>
            Console.WriteLine($"GUI.Label \"{text}\" {style.normal.textColor} size {style.fontSize} {style.fontStyle} {style.alignment} at {position}");
    }
}
