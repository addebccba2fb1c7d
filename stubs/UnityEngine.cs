// Stand-in for the Unity engine, the host that is not rebuilt: the members that the scripts call, and a player loop that runs them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.AI;
using Numerics = System.Numerics;

namespace UnityEngine;

public class SerializeField : Attribute
{
}

public record struct Vector3(float x, float y, float z)
{
    public static Vector3 zero => new Vector3(0, 0, 0);
    public static Vector3 up => new Vector3(0, 1, 0);
    public float magnitude => ((Numerics.Vector3)this).Length();

    public static implicit operator Numerics.Vector3(Vector3 vector) => new Numerics.Vector3(vector.x, vector.y, vector.z);
    public static implicit operator Vector3(Numerics.Vector3 vector) => new Vector3(vector.X, vector.Y, vector.Z);
    public static Vector3 operator +(Vector3 left, Vector3 right) => Numerics.Vector3.Add(left, right);
    public static Vector3 operator -(Vector3 left, Vector3 right) => Numerics.Vector3.Subtract(left, right);
    public static Vector3 operator -(Vector3 vector) => Numerics.Vector3.Negate(vector);
    public static Vector3 operator *(Vector3 vector, float scale) => Numerics.Vector3.Multiply(vector, scale);
    public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
}

public record struct Quaternion(Numerics.Quaternion value)
{
    const float Degree = MathF.PI / 180;

    public static implicit operator Numerics.Quaternion(Quaternion rotation) => rotation.value;
    public static implicit operator Quaternion(Numerics.Quaternion value) => new Quaternion(value);
    public static Quaternion Euler(float x, float y, float z) => Numerics.Quaternion.CreateFromYawPitchRoll(y * Degree, x * Degree, z * Degree);

    public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
    {
        var z = Numerics.Vector3.Normalize(forward);
        var x = Numerics.Vector3.Normalize(Numerics.Vector3.Cross(upwards, z));
        var y = Numerics.Vector3.Cross(z, x);
        return Numerics.Quaternion.CreateFromRotationMatrix(new Numerics.Matrix4x4(x.X, x.Y, x.Z, 0, y.X, y.Y, y.Z, 0, z.X, z.Y, z.Z, 0, 0, 0, 0, 1));
    }

    public static Quaternion RotateTowards(Quaternion from, Quaternion to, float maxDegreesDelta)
    {
        float angle = 2 * MathF.Acos(MathF.Min(MathF.Abs(Numerics.Quaternion.Dot(from, to)), 1)) / Degree;
        return angle == 0 ? to : Numerics.Quaternion.Slerp(from, to, MathF.Min(1, maxDegreesDelta / angle));
    }
}

public record struct Matrix4x4(Numerics.Matrix4x4 value)
{
    public static Matrix4x4 Rotate(Quaternion rotation) => new Matrix4x4(Numerics.Matrix4x4.CreateFromQuaternion(rotation));
    public Vector3 MultiplyPoint3x4(Vector3 point) => Numerics.Vector3.Transform(point, value);
}

public record struct Color(float r, float g, float b, float a)
{
    public static Color red => new Color(1, 0, 0, 1);
    public static Color yellow => new Color(1, 0.92f, 0.016f, 1);
}

public record struct LayerMask(int value);

public record WaitForSeconds(float seconds);

public static class Time
{
    public static float time;
    public static float deltaTime;
    public static float timeScale = 1;
}

public static class Random
{
    static System.Random generator = new System.Random();

    /// <summary>
    /// The maximum is never reached here, since NextDouble stays below 1, unlike Unity's float
    /// Range, which includes both ends.
    /// </summary>
    public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)generator.NextDouble() * (maxInclusive - minInclusive);
}

public class Transform
{
    public Vector3 position;
    public Quaternion rotation = Numerics.Quaternion.Identity;
    public Vector3 up => Numerics.Vector3.Transform(Numerics.Vector3.UnitY, rotation);
}

public class GameObject
{
    internal static List<GameObject> all = new();
    List<Component> components = new();
    public Transform transform = new Transform();
    public string tag;
    public int layer;
    public bool activeSelf = true;

    public GameObject()
    {
        all.Add(this);
    }

    /// <summary>
    /// Only the flag changes: no OnEnable or OnDisable is sent, unlike Unity.
    /// </summary>
    public void SetActive(bool value) => activeSelf = value;

    public T AddComponent<T>() where T : Component, new()
    {
        var component = new T { gameObject = this };
        components.Add(component);
        return component;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    /// <summary>
    /// Inactive objects are found too, and an unknown tag gives an empty array, unlike Unity, which
    /// returns only active objects and throws for an undefined tag.
    /// </summary>
    public static GameObject[] FindGameObjectsWithTag(string tag) => all.Where(gameObject => gameObject.tag == tag).ToArray();

    /// <summary>
    /// Calls the private method of that name on each script of an active object.
    /// </summary>
    public void SendMessage(string methodName, params object[] arguments)
    {
        if (activeSelf)
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToArray())
                Engine.Call(behaviour, methodName, arguments);
    }
}

public class Component
{
    public GameObject gameObject;
    public Transform transform => gameObject.transform;

    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

/// <summary>
/// A box of its size around its object's position.
/// </summary>
public class Collider : Component
{
    public Vector3 size = new Vector3(1, 1, 1);
    internal Vector3 min => transform.position - size * 0.5f;
    internal Vector3 max => transform.position + size * 0.5f;
}

public class Rigidbody : Component
{
    public Vector3 velocity;
}

public class Light : Component
{
    public float intensity;
}

public class Animator : Component
{
    Dictionary<string, bool> bools = new();

    public void SetBool(string name, bool value) => bools[name] = value;

    public bool GetBool(string name) => bools.GetValueOrDefault(name);
}

public class MonoBehaviour : Component
{
    /// <summary>
    /// Every yielded value must be WaitForSeconds; a yielded null throws here, where Unity waits
    /// one frame.
    /// </summary>
    public void StartCoroutine(IEnumerator routine) => Engine.Resume(routine);

    public void Invoke(string methodName, float time) => Engine.timers.Add((Time.time + time, () => Engine.Call(this, methodName)));
}

public static class Physics
{
    internal static IEnumerable<Collider> Colliders(LayerMask layerMask) => GameObject.all
        .Where(gameObject => gameObject.activeSelf && (layerMask.value & 1 << gameObject.layer) != 0)
        .Select(gameObject => gameObject.GetComponent<Collider>()).Where(collider => collider != null);

    public static bool CheckSphere(Vector3 position, float radius, LayerMask layerMask) =>
        Colliders(layerMask).Any(collider => Numerics.Vector3.Distance(Numerics.Vector3.Clamp(position, collider.min, collider.max), position) <= radius);

    /// <summary>
    /// A ray whose origin is inside a box hits it here, unlike Unity, which ignores colliders that
    /// contain the origin.
    /// </summary>
    public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, LayerMask layerMask) => Colliders(layerMask).Any(collider =>
    {
        var toMin = Numerics.Vector3.Divide(collider.min - origin, direction);
        var toMax = Numerics.Vector3.Divide(collider.max - origin, direction);
        var near = Numerics.Vector3.Min(toMin, toMax);
        var far = Numerics.Vector3.Max(toMin, toMax);
        return Math.Max(0, Math.Max(near.X, Math.Max(near.Y, near.Z))) <= Math.Min(maxDistance, Math.Min(far.X, Math.Min(far.Y, far.Z)));
    });
}

public static class Gizmos
{
    public static Color color;

    public static void DrawWireSphere(Vector3 center, float radius) => Console.WriteLine($"wire sphere {color} at {center} radius {radius}");
}

/// <summary>
/// The player loop: each step is a frame of 0.02 s, scaled by Time.timeScale.
/// </summary>
public static class Engine
{
    public const float FixedStep = 0.02f;
    internal static List<(float due, Action action)> timers = new();
    static HashSet<(Collider, Collider)> touching = new();

    public static void Reset()
    {
        GameObject.all.Clear();
        timers.Clear();
        touching.Clear();
        InputSystem.InputAction.device.Clear();
        Time.time = 0;
        Time.timeScale = 1;
    }

    /// <summary>
    /// Wakes the level built so far: Awake and OnEnable, then Start, on every script.
    /// </summary>
    public static void Load()
    {
        Send("Awake");
        Send("OnEnable");
        Send("Start");
    }

    public static void Run(float seconds)
    {
        for (int step = 0; step < MathF.Round(seconds / FixedStep); step++)
            Step();
    }

    public static void Step()
    {
        Time.deltaTime = FixedStep * Time.timeScale;
        Time.time += Time.deltaTime;
        if (Time.timeScale > 0)
        {
            Send("FixedUpdate");
            Simulate();
        }
        Send("Update");
        foreach (var timer in timers.Where(timer => timer.due <= Time.time + 0.001f).ToArray())
        {
            timers.Remove(timer);
            timer.action();
        }
    }

    static void Send(string methodName)
    {
        foreach (var gameObject in GameObject.all.ToArray())
            gameObject.SendMessage(methodName);
    }

    /// <summary>
    /// Only non-public instance methods are found, and a missing one is skipped silently, unlike
    /// Unity's SendMessage and Invoke, which also reach public methods.
    /// </summary>
    internal static void Call(MonoBehaviour behaviour, string methodName, params object[] arguments) =>
        behaviour.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.NonPublic)?.Invoke(behaviour, arguments);

    internal static void Resume(IEnumerator routine)
    {
        if (routine.MoveNext())
            timers.Add((Time.time + ((WaitForSeconds)routine.Current).seconds, () => Resume(routine)));
    }

    /// <summary>
    /// Moves bodies and agents, then sends OnTriggerEnter to both objects of each pair of colliders that begin to touch.
    /// </summary>
    static void Simulate()
    {
        var active = GameObject.all.Where(gameObject => gameObject.activeSelf).ToArray();
        foreach (var gameObject in active)
        {
            var body = gameObject.GetComponent<Rigidbody>();
            if (body != null)
                gameObject.transform.position += body.velocity * Time.deltaTime;
            var agent = gameObject.GetComponent<NavMeshAgent>();
            if (agent != null && agent.hasPath)
            {
                var offset = agent.destination - gameObject.transform.position;
                float step = agent.speed * Time.deltaTime;
                // Agents move at full speed at once and ignore acceleration, unlike Unity's, which
                // speed up gradually.
                gameObject.transform.position = offset.magnitude <= step ? agent.destination : gameObject.transform.position + offset * (step / offset.magnitude);
            }
        }
        var colliders = Physics.Colliders(new LayerMask(-1)).ToArray();
        // Any two overlapping active boxes trigger, unlike Unity, which needs a trigger collider
        // and a rigidbody in the pair.
        var now = colliders.SelectMany(one => colliders.Where(other => one != other
            && Numerics.Vector3.LessThanOrEqualAll(one.min, other.max) && Numerics.Vector3.LessThanOrEqualAll(other.min, one.max))
            .Select(other => (one, other))).ToHashSet();
        foreach (var (one, other) in now.Except(touching))
            one.gameObject.SendMessage("OnTriggerEnter", other);
        touching = now;
    }
}
