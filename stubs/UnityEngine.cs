// Stand-in for the Unity engine, which no registry serves: only the members that src/, the start
// and the tests call. No rendering, physics, audio or input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine;

#pragma warning disable CS0660, CS0661
public class Object
{
    public string name;
    internal bool destroyed;

    // A destroyed object compares equal to null, as in Unity.
    public static bool operator ==(Object a, Object b)
    {
        return ReferenceEquals(a, b) || (a is null || a.destroyed) && (b is null || b.destroyed);
    }

    public static bool operator !=(Object a, Object b) => !(a == b);
}

public class GameObject : Object
{
    public string tag = "Untagged";
    public Transform transform;
    public bool activeSelf = true;
    internal List<Component> components = new();

    public GameObject(string name)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        SceneManager.objects.Add(this);
    }

    /// <summary>
    /// Only the flag changes in this stub, with no OnEnable or OnDisable and no effect on children,
    /// unlike Unity.
    /// </summary>
    public void SetActive(bool value) => activeSelf = value;

    public bool CompareTag(string value) => tag == value;

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    /// <summary>
    /// No Awake runs here, unlike Unity, which calls a new script's Awake at once on an active
    /// object.
    /// </summary>
    public T AddComponent<T>() where T : Component, new()
    {
        T component = new T { gameObject = this };
        components.Add(component);
        return component;
    }

    /// <summary>
    /// Inactive objects are found too, unlike Unity, which returns only active ones.
    /// </summary>
    public static GameObject FindGameObjectWithTag(string value) => SceneManager.objects.FirstOrDefault(o => o.tag == value);

    // Calls the named method on each script, private ones too; an IEnumerator runs as a coroutine.
    public void SendMessage(string methodName, object value = null)
    {
        foreach (MonoBehaviour script in components.OfType<MonoBehaviour>().ToList())
        {
            MethodInfo method = script.GetType().GetMethod(methodName, MonoBehaviour.anyMethod);
            object result = method?.Invoke(script, method.GetParameters().Length == 0 ? null : new[] { value });
            if (result is IEnumerator routine)
            {
                script.Step(routine);
            }
        }
    }
}

public class Component : Object
{
    public GameObject gameObject;

    public Transform transform => gameObject.transform;

    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class Behaviour : Component
{
    public bool enabled = true;
}

public class MonoBehaviour : Behaviour
{
    internal const BindingFlags anyMethod = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    public static void print(object message) => Console.WriteLine(message);

    // Calls the named method once that many seconds of scaled time have passed.
    public void Invoke(string methodName, float time)
    {
        MethodInfo method = GetType().GetMethod(methodName, anyMethod);
        Schedule(time, () => method.Invoke(this, null));
    }

    internal void Step(IEnumerator routine)
    {
        if (routine.MoveNext())
        {
            Schedule((routine.Current as WaitForSeconds)?.seconds ?? 0, () => Step(routine));
        }
    }

    // What is scheduled runs in a later frame, never in the one that scheduled it.
    void Schedule(float time, Action run) => SceneManager.pending.Add((Time.now + time, SceneManager.frameCount, run));
}

public class WaitForSeconds
{
    public float seconds;

    public WaitForSeconds(float seconds)
    {
        this.seconds = seconds;
    }
}

public class Transform : Component
{
    /// <summary>
    /// A plain field in this stub: a parent's position never moves its child, unlike Unity.
    /// </summary>
    public Vector3 position;
    Transform parentTransform;
    List<Transform> children = new();

    public Transform parent
    {
        get => parentTransform;
        set
        {
            parentTransform?.children.Remove(this);
            parentTransform = value;
            value?.children.Add(this);
        }
    }

    public Transform GetChild(int index) => children[index];
}

public class Collider : Behaviour
{
}

public class SphereCollider : Collider
{
}

public class Material : Object
{
    public Texture mainTexture;
}

public class Texture : Object
{
}

public class AudioSource : Behaviour
{
    public bool mute;
}

public class Animator : Behaviour
{
    public string state;

    public void Play(string stateName) => state = stateName;
}

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
    {
        float dx = target.x - current.x, dy = target.y - current.y, dz = target.z - current.z;
        float step = Math.Min(1, maxDistanceDelta / (float)Math.Sqrt(dx * dx + dy * dy + dz * dz));
        return new Vector3(current.x + dx * step, current.y + dy * step, current.z + dz * step);
    }

    public override string ToString() => FormattableString.Invariant($"({x:0.##}, {y:0.##}, {z:0.##})");
}

public static class Time
{
    public static float timeScale = 1;
    internal static float now;
}

public static class Random
{
    static System.Random random = new();

    public static int Range(int min, int max) => random.Next(min, max);
}

// Kept as key=value lines in a file in the working directory, so values last between runs.
public static class PlayerPrefs
{
    const string path = "PlayerPrefs.txt";

    static Dictionary<string, int> Read() => File.Exists(path)
        ? File.ReadLines(path).Where(l => l.Contains('=')).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
        : new();

    public static int GetInt(string key) => Read().GetValueOrDefault(key);

    public static void SetInt(string key, int value)
    {
        Dictionary<string, int> prefs = Read();
        prefs[key] = value;
        File.WriteAllLines(path, prefs.Select(p => p.Key + "=" + p.Value));
    }

    public static void DeleteAll() => File.Delete(path);
}
