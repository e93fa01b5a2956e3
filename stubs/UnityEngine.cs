// Plain stand-in for the Unity engine: the members that the game's scripts call, plus Engine, the host's side
// (frame loop, scenes, contacts, keys). Nothing is drawn, there is no physics, and each sound prints a line.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public static class Engine
{
    public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
    public static HashSet<KeyCode> keys = new HashSet<KeyCode>();
    internal static List<GameObject> objects = new List<GameObject>();
    static List<Routine> routines = new List<Routine>();
    static int frame;

    record Routine(MonoBehaviour owner, IEnumerator steps)
    {
        public float wake;
    }

    public static void Run(float seconds)
    {
        for (int n = (int)Math.Round(seconds / Time.deltaTime); n > 0; n--)
        {
            Time.time = ++frame * Time.deltaTime;
            var all = objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
            foreach (var b in all.Where(b => !b.awoken && b.gameObject.activeInHierarchy))
            {
                b.awoken = true;
                b.Call("Awake");
            }
            foreach (var b in all)
            {
                if (b.isActiveAndEnabled && !b.onEnableDone)
                {
                    b.Call("OnEnable");
                }
                b.onEnableDone = b.isActiveAndEnabled;
            }
            foreach (var b in all.Where(b => b.isActiveAndEnabled && b.awoken && !b.started))
            {
                b.started = true;
                b.Call("Start");
            }
            // FixedUpdate runs exactly once per frame here, just before Update. Unity runs it on
            // its own fixed timestep, zero or more times a frame.
            all.Where(b => b.isActiveAndEnabled && b.started).ToList().ForEach(b => b.Call("FixedUpdate"));
            all.Where(b => b.isActiveAndEnabled && b.started).ToList().ForEach(b => b.Call("Update"));
            routines.Where(r => r.wake <= Time.time + 1e-4f).ToList().ForEach(Step);
        }
    }

    internal static void StartCoroutine(MonoBehaviour owner, IEnumerator steps)
    {
        var routine = new Routine(owner, steps);
        routines.Add(routine);
        Step(routine);
    }

    static void Step(Routine r)
    {
        // A routine here ends only when its owner is destroyed or its steps run out. Unity also
        // stops coroutines when their object is deactivated.
        if (r.owner.destroyed || !r.steps.MoveNext())
        {
            routines.Remove(r);
            return;
        }
        r.wake = Time.time + ((r.steps.Current as WaitForSeconds)?.seconds ?? 0);
    }

    public static void Touch(Collider2D trigger, Collider2D other)
    {
        if (trigger.isActiveAndEnabled && other.isActiveAndEnabled)
        {
            trigger.gameObject.SendMessage("OnTriggerEnter2D", other);
        }
    }
}

/// <summary>
/// Object does not override ==, so a destroyed object is not equal to null here, unlike in Unity.
/// Stub code checks destroyed instead.
/// </summary>
public class Object
{
    public string name;
    internal bool destroyed;
    public override string ToString() => name;
    public static T FindObjectOfType<T>() where T : Component => Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().FirstOrDefault();

    /// <summary>
    /// Destroy takes effect at once here, while Unity delays it until the end of the current frame.
    /// </summary>
    public static void Destroy(Object obj)
    {
        if (obj == null || obj.destroyed)
        {
            return;
        }
        if (obj is GameObject gameObject)
        {
            gameObject.destroyed = true;
            gameObject.transform.children.ToList().ForEach(c => Destroy(c.gameObject));
            gameObject.components.ToList().ForEach(Destroy);
            gameObject.transform.parent = null;
            Engine.objects.Remove(gameObject);
            return;
        }
        var component = (Component)obj;
        component.gameObject.components.Remove(component);
        if (component is MonoBehaviour behaviour && behaviour.awoken)
        {
            behaviour.Call("OnDestroy");
        }
        component.destroyed = true;
    }
}

public class GameObject : Object
{
    public string tag = "Untagged";
    public readonly Transform transform;
    internal List<Component> components = new List<Component>();
    bool activeSelf = true;

    public GameObject(string name)
    {
        this.name = name;
        transform = new Transform { gameObject = this };
        Engine.objects.Add(this);
    }

    public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
    /// <summary>
    /// This only flips the flag. OnEnable waits for the next Run frame and OnDisable is never sent,
    /// whereas Unity sends them during the call.
    /// </summary>
    public void SetActive(bool value) => activeSelf = value;
    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

    /// <summary>The object itself first, then its children, depth first; active objects only.</summary>
    public T[] GetComponentsInChildren<T>() => !activeInHierarchy ? new T[0]
        : components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();

    /// <summary>
    /// Awake is deferred to the next Run frame here. Unity calls Awake inside AddComponent when the
    /// object is active.
    /// </summary>
    public T AddComponent<T>() where T : Component, new()
    {
        var component = new T { gameObject = this };
        components.Add(component);
        return component;
    }

    public void SendMessage(string methodName, object value = null) => components.OfType<MonoBehaviour>().ToList().ForEach(b => b.Call(methodName, value));

    public void BroadcastMessage(string methodName, object value = null)
    {
        SendMessage(methodName, value);
        transform.children.ToList().ForEach(c => c.gameObject.BroadcastMessage(methodName, value));
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public bool CompareTag(string tag) => gameObject.tag == tag;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
    public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
}

public class Transform : Component
{
    public Vector3 localScale = Vector3.one;
    public Vector3 eulerAngles;
    internal List<Transform> children = new List<Transform>();
    public Vector3 localPosition;
    Transform parentTransform;
    public void Rotate(Vector3 eulers) => eulerAngles += eulers;

    /// <summary>World space: a child's follows its parent's; no rotation or scale is passed down.</summary>
    public Vector3 position
    {
        get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
        set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
    }

    /// <summary>Setting it keeps the world position.</summary>
    public Transform parent
    {
        get { return parentTransform; }
        set
        {
            var world = position;
            parentTransform?.children.Remove(this);
            parentTransform = value;
            value?.children.Add(this);
            position = world;
        }
    }
}

public class Behaviour : Component
{
    public bool enabled = true;
    public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
}

public class MonoBehaviour : Behaviour
{
    internal bool awoken, onEnableDone, started;
    public static void print(object message) => Console.WriteLine(message);
    public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
    public void Invoke(string methodName, float time) => StartCoroutine(Later(methodName, time));

    IEnumerator Later(string methodName, float time)
    {
        yield return new WaitForSeconds(time);
        Call(methodName);
    }

    /// <summary>A message by name, private methods too; an IEnumerator result runs as a coroutine.</summary>
    internal void Call(string methodName, object value = null)
    {
        var method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        // A message with no receiver is dropped silently here. Unity's SendMessage logs an error
        // by default when no component has the method.
        if (method == null || destroyed)
        {
            return;
        }
        var args = method.GetParameters().Length == 0 ? null : new[] { value };
        if (method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null) is IEnumerator routine)
        {
            StartCoroutine(routine);
        }
    }
}

public static class Time
{
    public static float time { get; internal set; }
    /// <summary>
    /// deltaTime is fixed at 0.02 here, whereas in Unity it is the length of the last frame.
    /// </summary>
    public static float deltaTime => 0.02f;
}

public class WaitForSeconds
{
    internal float seconds;
    public WaitForSeconds(float seconds) => this.seconds = seconds;
}

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z = 0) => (this.x, this.y, this.z) = (x, y, z);
    public static Vector3 one => new Vector3(1, 1, 1);
    public static Vector3 up => new Vector3(0, 1, 0);
    public static Vector3 forward => new Vector3(0, 0, 1);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => a + -b;
    public static Vector3 operator -(Vector3 a) => a * -1;
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public override string ToString() => $"({x}, {y}, {z})";
}

public struct Vector2
{
    public float x, y;
    public Vector2(float x, float y) => (this.x, this.y) = (x, y);
    public static Vector2 one => new Vector2(1, 1);
}

public struct Color
{
    public float r, g, b, a;
    public Color(float r, float g, float b, float a) => (this.r, this.g, this.b, this.a) = (r, g, b, a);
    public static Color white => new Color(1, 1, 1, 1);
    public static Color black => new Color(0, 0, 0, 1);
}

/// <summary>A trigger reads as true once set.</summary>
public class Animator : Behaviour
{
    Dictionary<string, bool> parameters = new Dictionary<string, bool>();
    public void SetBool(string name, bool value) => parameters[name] = value;
    public bool GetBool(string name) => parameters.TryGetValue(name, out var value) && value;
    public void SetTrigger(string name) => SetBool(name, true);
}

public class Rigidbody2D : Component
{
    public Vector2 velocity;
}

public class Collider2D : Behaviour { }

public class Collision2D
{
    public Collider2D collider;
}

public class SpriteRenderer : Component
{
    public Color color = Color.white;
    public bool flipX;
}

public class ParticleSystem : Component { }

public class Camera : Behaviour
{
    /// <summary>
    /// Any active Camera counts here. Unity's Camera.main requires the MainCamera tag.
    /// </summary>
    public static Camera main => Object.FindObjectOfType<Camera>();
}

public class AudioClip : Object { }

public class AudioSource : Behaviour
{
    public AudioClip clip;
    public void Play() => PlayClipAtPoint(clip, transform.position);
    public void PlayOneShot(AudioClip clip) => PlayClipAtPoint(clip, transform.position);
    public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1) => Console.WriteLine("sound " + clip + " at " + position + " volume " + volume);
}

public static class Mathf
{
    public static int Max(int a, int b) => Math.Max(a, b);
}

public static class Random
{
    static System.Random random = new System.Random();
    public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    public static int Range(int min, int max) => random.Next(min, max);
}

public static class Input
{
    public static bool GetKey(KeyCode key) => Engine.keys.Contains(key);
}

public enum KeyCode { Escape }

public enum Space { Self }

public class SpaceAttribute : Attribute
{
    public SpaceAttribute(float height) { }
}

public class ContextMenu : Attribute
{
    public ContextMenu(string itemName) { }
}
