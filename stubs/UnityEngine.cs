// Stand-in for the Unity engine, not the engine itself: only the members that the game's scripts
// and the example host call (frame loop, coroutines on game time, 2D raycasts, a simple rigid body).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine;

public struct Vector3
{
    public float x, y, z;
}

public struct Vector2
{
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
    public static Vector2 zero => new(0, 0);
    public static Vector2 right => new(1, 0);
    public static Vector2 left => new(-1, 0);
    public static Vector2 up => new(0, 1);
    public static Vector2 down => new(0, -1);
    public float magnitude => MathF.Sqrt(x * x + y * y);
    public static Vector2 operator +(Vector2 a, Vector2 b) => new(a.x + b.x, a.y + b.y);
    public static Vector2 operator -(Vector2 a, Vector2 b) => new(a.x - b.x, a.y - b.y);
    public static Vector2 operator *(Vector2 a, float k) => new(a.x * k, a.y * k);
    public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
    public static implicit operator Vector3(Vector2 v) => new() { x = v.x, y = v.y };

    public static Vector2 MoveTowards(Vector2 current, Vector2 target, float maxDistanceDelta)
    {
        var way = target - current;
        return way.magnitude <= maxDistanceDelta ? target : current + way * (maxDistanceDelta / way.magnitude);
    }
}

public struct LayerMask
{
    public int value;
    public static implicit operator int(LayerMask mask) => mask.value;
    public static implicit operator LayerMask(int value) => new() { value = value };
}

public class GameObject
{
    internal static readonly List<GameObject> live = new();
    internal readonly List<Component> components = new();
    internal int scene = SceneManager.active;
    internal bool destroyed;
    public string name;
    public int layer;
    public readonly Transform transform;
    public bool activeSelf { get; private set; } = true;

    public GameObject(string name)
    {
        this.name = name;
        transform = new Transform { gameObject = this };
        live.Add(this);
    }

    public void SetActive(bool value) => activeSelf = value;

    public T AddComponent<T>() where T : Component, new()
    {
        var component = new T { gameObject = this };
        components.Add(component);
        return component;
    }

    /// <summary>
    /// Only the object's own active flag is checked, unlike Unity, where an object under an
    /// inactive parent is not found either.
    /// </summary>
    public static GameObject Find(string name) => live.Find(o => o.activeSelf && o.name == name);
    public override string ToString() => name;

    internal GameObject root => transform.parent?.gameObject.root ?? this;
    internal bool Under(GameObject top) => this == top || transform.parent != null && transform.parent.gameObject.Under(top);

    internal static IEnumerable<T> All<T>() => live.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<T>()).ToArray();

    internal static void Remove(Predicate<GameObject> which)
    {
        foreach (var o in live.FindAll(which)) o.destroyed = true;
        live.RemoveAll(o => o.destroyed);
    }
}

public class Transform
{
    public GameObject gameObject;
    public Transform parent;
    /// <summary>
    /// Each object keeps its own world position, so moving a parent does not move its children,
    /// unlike Unity's transform hierarchy.
    /// </summary>
    public Vector3 position;
}

public class Component
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
}

public class Camera : Component { }

public class MonoBehaviour : Component
{
    public bool enabled = true;
    internal bool started;
    public void StartCoroutine(IEnumerator routine) => Engine.Resume(this, routine);
    public static void DontDestroyOnLoad(GameObject target) => target.root.scene = -1;
    public static void DestroyImmediate(GameObject target) => GameObject.Remove(o => o.Under(target));
}

public class WaitForSeconds
{
    internal readonly float seconds;
    public WaitForSeconds(float seconds) => this.seconds = seconds;
}

public class AsyncOperation { }

// The host's side of the engine: it calls Frame once a frame.
public static class Engine
{
    static readonly List<(MonoBehaviour owner, IEnumerator routine, int frame)> waiting = new();

    public static void Frame()
    {
        Time.frameCount++;
        foreach (var script in GameObject.All<MonoBehaviour>())
            if (script.enabled && script.gameObject.activeSelf && !script.gameObject.destroyed)
            {
                if (!script.started) { script.started = true; Call(script, "Start"); }
                Call(script, "Update");
            }
        foreach (var w in waiting.ToArray())
            if (w.owner.gameObject.destroyed) waiting.Remove(w);
            else if (w.frame <= Time.frameCount) { waiting.Remove(w); Resume(w.owner, w.routine); }
        foreach (var body in GameObject.All<Rigidbody2D>()) body.Step(Time.deltaTime);
        Input.pressed.Clear();
    }

    static void Call(object script, string method) =>
        script.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(script, null);

    internal static void Resume(MonoBehaviour owner, IEnumerator routine)
    {
        if (!routine.MoveNext()) return;
        int frames = routine.Current is WaitForSeconds wait ? (int)Math.Ceiling(wait.seconds / Time.deltaTime - 1e-3) : 1;
        waiting.Add((owner, routine, Time.frameCount + Math.Max(1, frames)));
    }
}

public static class Time
{
    /// <summary>
    /// A fixed step for every frame, unlike Unity, where deltaTime follows each frame's real
    /// duration.
    /// </summary>
    public static float deltaTime = 0.02f;
    internal static int frameCount;
}

public enum KeyCode { A, D, R, Space }

public static class Input
{
    public static readonly HashSet<KeyCode> held = new(), pressed = new();
    public static bool mouseHeld;
    public static bool GetKey(KeyCode key) => held.Contains(key);
    public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);
    public static bool GetMouseButton(int button) => button == 0 && mouseHeld;
}

public class BoxCollider2D : Component
{
    public bool isTrigger;
    public Vector2 size = new(1, 1);
    internal Vector2 min => (Vector2)transform.position - size * 0.5f;
    internal Vector2 max => (Vector2)transform.position + size * 0.5f;
}

public struct RaycastHit2D
{
    public BoxCollider2D collider;
    public float distance;
    public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
}

public static class Physics2D
{
    public static Vector2 gravity = new(0, -9.81f);

    public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
    {
        var nearest = new RaycastHit2D();
        foreach (var box in GameObject.All<BoxCollider2D>())
        {
            float near = 0, far = distance;
            if ((layerMask & 1 << box.gameObject.layer) != 0
                && Slab(origin.x, direction.x, box.min.x, box.max.x, ref near, ref far)
                && Slab(origin.y, direction.y, box.min.y, box.max.y, ref near, ref far)
                && (nearest.collider == null || near < nearest.distance))
                nearest = new RaycastHit2D { collider = box, distance = near };
        }
        return nearest;
    }

    // Narrows [near, far] to where the ray lies between min and max along one axis.
    static bool Slab(float origin, float direction, float min, float max, ref float near, ref float far)
    {
        if (direction == 0) return origin >= min && origin <= max;
        float a = (min - origin) / direction, b = (max - origin) / direction;
        near = Math.Max(near, Math.Min(a, b));
        far = Math.Min(far, Math.Max(a, b));
        return near <= far;
    }
}

public class Rigidbody2D : Component
{
    public Vector2 velocity;
    public float drag, gravityScale = 1;
    public bool freezeRotation;
    Vector2 force;

    public void AddForce(Vector2 force) => this.force += force;

    // One step of a body of mass 1: forces and gravity, linear drag, then landing on solid boxes.
    internal void Step(float dt)
    {
        velocity = (velocity + (force + Physics2D.gravity * gravityScale) * dt) * (1 / (1 + dt * drag));
        force = Vector2.zero;
        var own = gameObject.components.OfType<BoxCollider2D>().FirstOrDefault();
        float bottom = own == null ? 0 : own.min.y;
        transform.position = (Vector2)transform.position + velocity * dt;
        // Only landing on top of solid boxes is resolved; walls and ceilings are passed through,
        // unlike Unity's 2D physics, which stops bodies at any side.
        if (own == null || velocity.y > 0) return;
        foreach (var box in GameObject.All<BoxCollider2D>())
            if (box != own && !box.isTrigger && bottom >= box.max.y - 1e-3f && own.min.y < box.max.y
                && own.max.x > box.min.x && own.min.x < box.max.x)
            {
                transform.position = new Vector2(transform.position.x, box.max.y + own.size.y / 2);
                velocity.y = 0;
            }
    }
}

public struct Resolution
{
    public int width, height;
}

public static class Screen
{
    public static Resolution[] resolutions = { };
    public static Resolution currentResolution;
    public static bool fullScreen;

    public static void SetResolution(int width, int height, bool fullscreen)
    {
        // Takes effect at once, while Unity applies a new resolution only at the end of the
        // current frame.
        currentResolution = new Resolution { width = width, height = height };
        fullScreen = fullscreen;
    }
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
}

public static class Application
{
    public static bool quitRequested;
    /// <summary>
    /// Only sets the flag that the host's loop checks, unlike a built Unity player, which shuts
    /// down.
    /// </summary>
    public static void Quit() => quitRequested = true;
}
