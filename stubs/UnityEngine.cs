// A plain stand-in for the Unity engine: only the members that the scripts, the example and the
// tests call. Engine runs the frames: Start, Update, coroutines and Destroy on simulated time.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public struct Vector2
{
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
    public static Vector2 zero => default;
    public static float Distance(Vector2 a, Vector2 b) => System.MathF.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));
    public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
    public static implicit operator Vector3(Vector2 v) => new(v.x, v.y, 0f);
}

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public static Vector3 zero => default;
    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator *(Vector3 a, float k) => new(a.x * k, a.y * k, a.z * k);
}

public struct Quaternion { public static Quaternion identity => default; }

public struct Bounds
{
    public Vector3 center, size;
    public Vector3 min => center + size * -0.5f;
    public Vector3 max => center + size * 0.5f;
}

public static class Mathf
{
    public const float PI = (float)System.Math.PI;
    public static float Min(float a, float b) => a < b ? a : b;
    public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
    public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp(t, 0f, 1f);
}

public static class Random
{
    static readonly System.Random random = new();
    /// <summary>
    /// NextDouble is below 1, so max itself is never returned, unlike Unity, whose float Range can
    /// return max.
    /// </summary>
    public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
}

public static class Debug
{
    public static void Log(object message) => System.Console.WriteLine(message);
    public static void LogWarning(object message) => System.Console.WriteLine(message);
}

public static class Input
{
    // Set by the host for the frames that the input lasts.
    public static bool mouseButton0Down;
    public static int touchCount;
    public static bool GetMouseButtonDown(int button) => button == 0 && mouseButton0Down;
}

public static class Time { public static float time, deltaTime; }

public class HeaderAttribute : System.Attribute { public HeaderAttribute(string header) { } }

public class RangeAttribute : System.Attribute { public RangeAttribute(float min, float max) { } }

public class Object
{
    public string name;
    internal bool destroyed;

    // A destroyed object compares equal to null.
    public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || !Alive(a) && !Alive(b);
    public static bool operator !=(Object a, Object b) => !(a == b);
    public override bool Equals(object other) => this == other as Object;
    public override int GetHashCode() => base.GetHashCode();
    static bool Alive(Object obj) => obj is not null && !obj.destroyed;

    public static void Destroy(Object obj, float t = 0f) => Engine.destroys.Add((Time.time + t, obj));

    // Copies the components too; their fields that point into the original point into the copy.
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        var copy = new GameObject(original.name + "(Clone)") { tag = original.tag };
        copy.transform.localScale = original.transform.localScale;
        copy.transform.position = position;
        var copies = new Dictionary<object, object>(ReferenceEqualityComparer.Instance) { [original] = copy, [original.transform] = copy.transform };
        // Only the object's own components are copied; children are not, unlike Unity, which
        // copies the whole hierarchy.
        foreach (var component in original.components.Skip(1))
        {
            var componentCopy = (Component)component.MemberwiseClone();
            componentCopy.gameObject = copy;
            copy.components.Add(componentCopy);
            copies[component] = componentCopy;
        }
        foreach (var component in copy.components)
            foreach (var field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (field.GetValue(component) is object value && copies.TryGetValue(value, out var valueCopy))
                    field.SetValue(component, valueCopy);
        return copy;
    }
}

public class GameObject : Object
{
    public string tag = "Untagged";
    public readonly Transform transform;
    internal readonly List<Component> components = new();

    public GameObject(string name)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        Engine.objects.Add(this);
    }

    public bool activeSelf { get; private set; } = true;
    public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
    /// <summary>
    /// No OnEnable or OnDisable is called here, unlike Unity.
    /// </summary>
    public void SetActive(bool value) => activeSelf = value;

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public T AddComponent<T>() where T : Component, new()
    {
        var component = new T { gameObject = this };
        components.Add(component);
        return component;
    }

    public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
    /// <summary>
    /// An undefined tag yields an empty array in this stub, unlike Unity, which throws.
    /// </summary>
    public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
}

public class Transform : Component
{
    /// <summary>
    /// Setting the parent keeps localPosition, so the world position moves, unlike Unity's parent
    /// setter, which keeps the world position.
    /// </summary>
    public Transform parent;
    public Vector3 localPosition, localScale = new(1f, 1f, 1f);
    Vector3 origin => parent == null ? Vector3.zero : parent.position;

    public Vector3 position
    {
        // The parent's scale and rotation are ignored, unlike Unity.
        get => origin + localPosition;
        set => localPosition = value + origin * -1f;
    }
}

// A unit-sized collider: its bounds follow the transform's position and scale.
public class Collider2D : Component
{
    public Bounds bounds => new() { center = transform.position, size = transform.localScale };
}

public class Animator : Component
{
    public string trigger; // the last one set, kept so that it can be seen
    public void SetTrigger(string name) => trigger = name;
}

public class MonoBehaviour : Component
{
    internal bool started;

    public Coroutine StartCoroutine(IEnumerator routine)
    {
        var coroutine = new Coroutine { routine = routine };
        if (coroutine.Step())
            Engine.coroutines.Add(coroutine);
        return coroutine;
    }

    public void StopCoroutine(Coroutine coroutine) => Engine.coroutines.Remove(coroutine);
}

public class Coroutine
{
    internal IEnumerator routine;
    internal float resumeAt;

    internal bool Step()
    {
        if (!routine.MoveNext())
            return false;
        resumeAt = Time.time + (routine.Current is WaitForSeconds wait ? wait.seconds : 0f);
        return true;
    }
}

public class WaitForSeconds
{
    internal readonly float seconds;
    public WaitForSeconds(float seconds) => this.seconds = seconds;
}

/// <summary>The engine's part: the scene's objects and its frames on simulated time.</summary>
public static class Engine
{
    public const float FrameTime = 0.02f;
    internal static readonly List<GameObject> objects = new();
    internal static readonly List<Coroutine> coroutines = new();
    internal static readonly List<(float at, Object obj)> destroys = new();

    public static void Reset()
    {
        objects.Clear();
        coroutines.Clear();
        destroys.Clear();
        Time.time = 0f;
    }

    public static void Run(float seconds)
    {
        for (int i = (int)System.MathF.Round(seconds / FrameTime); i > 0; i--)
            Frame();
    }

    public static void Frame()
    {
        Time.deltaTime = FrameTime;
        Time.time += FrameTime;
        foreach (var due in destroys.Where(d => d.at <= Time.time).ToList())
        {
            destroys.Remove(due);
            due.obj.destroyed = true;
            // The children of a destroyed object stay alive, unlike Unity, which destroys them
            // too.
            if (due.obj is GameObject gameObject && objects.Remove(gameObject))
                gameObject.components.ForEach(c => c.destroyed = true);
        }
        // Activeness is read as each behaviour comes up: one that an earlier Start hides does not
        // start, and one shown during Update starts on the next frame.
        var behaviours = objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
        foreach (var behaviour in behaviours.Where(b => !b.started && b.gameObject.activeInHierarchy))
        {
            behaviour.started = true;
            Call(behaviour, "Start");
        }
        foreach (var behaviour in behaviours.Where(b => b.started && b.gameObject.activeInHierarchy))
            Call(behaviour, "Update");
        // Coroutines keep running after their object is hidden or destroyed, unlike Unity, which
        // stops them.
        foreach (var coroutine in coroutines.ToList())
            if (coroutine.resumeAt <= Time.time && coroutines.Contains(coroutine) && !coroutine.Step())
                coroutines.Remove(coroutine);
    }

    static void Call(MonoBehaviour behaviour, string method) =>
        behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, null);
}
