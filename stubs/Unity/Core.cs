// Plain stand-in for the Unity engine's object model (UnityEngine): objects, components, the frame loop and logging.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine;

public class Object
{
    internal bool destroyed;

    public virtual string name { get; set; }

    public int GetEntityId() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

    public static implicit operator bool(Object obj) => obj is not null && !obj.destroyed;

    public static GameObject Instantiate(GameObject original, Transform parent = null) => Prefabs.Instantiate(original.prefab, parent);

    /// <summary>
    /// Empty, so an object that is a root of a loaded scene is still destroyed when that scene
    /// unloads, unlike Unity.
    /// </summary>
    public static void DontDestroyOnLoad(Object target)
    {
    }

    public static T FindAnyObjectByType<T>() where T : Object
        => GameObject.Live.SelectMany(x => x.components).OfType<T>().FirstOrDefault();

    /// <summary>
    /// Takes effect at once, sending OnDestroy and cancelling the destroy token immediately, where
    /// Unity delays destruction until the end of the frame.
    /// </summary>
    public static void Destroy(Object obj)
    {
        if (obj is GameObject gameObject)
        {
            foreach (var child in gameObject.transform.children.ToArray())
                Destroy(child.gameObject);
            foreach (var component in gameObject.components.ToArray())
                Destroy(component);
            gameObject.transform.SetParent(null);
            GameObject.Live.Remove(gameObject);
            gameObject.transform.destroyed = true;
        }
        else if (obj is Component component)
        {
            component.gameObject.components.Remove(component);
            Engine.Call(component, "OnDestroy");
            (component as MonoBehaviour)?.destroyCancellation.Cancel();
        }

        obj.destroyed = true;
    }
}

public class GameObject : Object
{
    internal static readonly List<GameObject> Live = new();
    internal readonly List<Component> components = new();
    internal System.Text.Json.JsonElement prefab;
    internal int staticFlags;

    public GameObject(string name)
    {
        this.name = name;
        transform = new Transform { gameObject = this };
        Live.Add(this);
    }

    public Transform transform { get; }
    public string tag { get; set; }
    public int layer { get; set; }

    public T AddComponent<T>() where T : Component
    {
        var component = (T)AddUnawakened(typeof(T));
        Engine.Call(component, "Awake");
        return component;
    }

    internal Component AddUnawakened(Type type)
    {
        var component = (Component)Activator.CreateInstance(type);
        component.gameObject = this;
        components.Add(component);
        return component;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

    public T[] GetComponentsInChildren<T>()
        => components.OfType<T>().Concat(transform.children.SelectMany(x => x.gameObject.GetComponentsInChildren<T>())).ToArray();
}

public class Transform : Component
{
    internal readonly List<Transform> children = new();

    /// <summary>
    /// A plain world position: moving a parent leaves its children where they were, unlike Unity.
    /// </summary>
    public Vector3 position { get; set; }
    public Quaternion rotation { get; set; } = Quaternion.identity;
    private Transform _parent;
    public Vector3 forward => rotation * Vector3.forward;
    public Vector3 up => rotation * Vector3.up;

    public Vector3 InverseTransformDirection(Vector3 direction) => Quaternion.Inverse(rotation) * direction;

    public void SetParent(Transform newParent)
    {
        _parent?.children.Remove(this);
        _parent = newParent;
        newParent?.children.Add(this);
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;

    public override string name
    {
        get => gameObject.name;
        set => gameObject.name = value;
    }

    public T GetComponent<T>() => gameObject.GetComponent<T>();

    public bool TryGetComponent<T>(out T component) => (component = GetComponent<T>()) != null;

    public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
}

public class Behaviour : Component
{
    public bool enabled { get; set; } = true;
}

public class MonoBehaviour : Behaviour
{
    internal readonly CancellationTokenSource destroyCancellation = new();
}

public class ScriptableObject : Object
{
}

[AttributeUsage(AttributeTargets.Field)]
public class SerializeField : Attribute
{
}

public class CreateAssetMenuAttribute : Attribute
{
    public string fileName;
    public string menuName;
}

public enum CursorLockMode
{
    None,
    Locked
}

public static class Cursor
{
    public static CursorLockMode lockState { get; set; }
}

public static class Time
{
    /// <summary>
    /// Always 1/60 of a second, where Unity measures each frame.
    /// </summary>
    public static float deltaTime => 1f / 60f;
}

public enum LogType
{
    Error,
    Exception,
    Log
}

public static class Application
{
    public static event Action<string, string, LogType> logMessageReceived;

    internal static void Log(object message, LogType type)
    {
        Console.WriteLine(type == LogType.Log ? $"{message}" : $"{type}: {message}");
        // The stack-trace argument is always empty, unlike Unity.
        logMessageReceived?.Invoke($"{message}", "", type);
    }
}

public static class Debug
{
    public static void Log(object message) => Application.Log(message, LogType.Log);
    public static void LogError(object message) => Application.Log(message, LogType.Error);
    public static void LogException(Exception exception) => Application.Log(exception, LogType.Exception);
}

// The host's frame loop: continuations posted to the main thread's context run first, then Update().
public static class Engine
{
    private static Frames _frames;

    public static void Start()
    {
        GameObject.Live.Clear();
        SceneManagement.SceneManager.loaded.Clear();
        _frames = new Frames();
        SynchronizationContext.SetSynchronizationContext(_frames);
    }

    public static void RunFrame()
    {
        _frames.RunPosted();
        // Only Update is sent each frame; Start and LateUpdate are never sent as they are in
        // Unity.
        foreach (var behaviour in GameObject.Live.ToArray().SelectMany(x => x.components.OfType<MonoBehaviour>()).ToArray())
            if (behaviour && behaviour.enabled)
                Call(behaviour, "Update");
    }

    internal static Task<T> NextFrame<T>(Func<T> work)
        => Task.Factory.StartNew(work, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.FromCurrentSynchronizationContext());

    // As in Unity, an exception in a message is logged and the frame goes on
    internal static void Call(Component component, string method)
    {
        try
        {
            component.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(component, null);
        }
        catch (TargetInvocationException e)
        {
            Debug.LogException(e.InnerException);
        }
    }

    private class Frames : SynchronizationContext
    {
        private readonly Queue<Action> _posted = new();

        public override void Post(SendOrPostCallback callback, object state) => _posted.Enqueue(() => callback(state));

        public void RunPosted()
        {
            for (var count = _posted.Count; count > 0; count--)
                _posted.Dequeue()();
        }
    }
}
