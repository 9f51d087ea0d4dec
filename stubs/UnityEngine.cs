// Stand-in for the Unity engine, which can't be had here: only the types and members that the
// scripts, the example and the tests call. Engine is the host's side: it holds the scene's
// objects and runs the frame loop that Unity would run. There is no renderer or sound device,
// so Animator and AudioSource only record what was played.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class SerializeField : Attribute
{
}

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

    public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

    public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;

    internal static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;

    public override string ToString() => $"({x:0.0}, {y:0.0}, {z:0.0})";
}

public struct Quaternion
{
    public Vector3 forward;

    public static Quaternion LookRotation(Vector3 forward) => new Quaternion { forward = forward };
}

public class Object
{
    public string name;
    internal bool destroyed;

    /// <summary>
    /// As in the engine, a destroyed object compares equal to null.
    /// </summary>
    public static bool operator ==(Object a, Object b)
    {
        bool _aGone = a is null || a.destroyed, _bGone = b is null || b.destroyed;
        return _aGone || _bGone ? _aGone && _bGone : ReferenceEquals(a, b);
    }

    public static bool operator !=(Object a, Object b) => !(a == b);

    /// <summary>
    /// Clones the object under parent; references inside it point at the clone's own parts.
    /// </summary>
    public static GameObject Instantiate(GameObject original, Transform parent)
    {
        var _map = new Dictionary<Object, Object>();
        // Clones keep the original's name, where Unity appends (Clone), and no Awake is sent to
        // their scripts.
        GameObject _copy = original.Copy(parent, _map);
        foreach (Component _c in _map.Values.OfType<Component>())
        {
            for (Type _t = _c.GetType(); _t != typeof(Object); _t = _t.BaseType)
            {
                foreach (FieldInfo _f in _t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (_f.GetValue(_c) is Object _o && _map.TryGetValue(_o, out Object _n))
                    {
                        _f.SetValue(_c, _n);
                    }
                }
            }
        }
        return _copy;
    }

    /// <summary>
    /// Takes effect at once, children and components included, where Unity waits until the end of
    /// the current frame.
    /// </summary>
    public static void Destroy(Object obj)
    {
        if (obj is GameObject _go)
        {
            foreach (Transform _child in _go.transform.children.ToList())
            {
                Destroy(_child.gameObject);
            }
            _go.components.ForEach(_c => _c.destroyed = true);
            _go.transform.parent = null;
            Engine.objects.Remove(_go);
        }
        obj.destroyed = true;
    }

    public static T FindObjectOfType<T>() where T : Object => Engine.activeObjects.Select(_go => _go.GetComponent<T>()).FirstOrDefault(_c => _c != null);
}

public class GameObject : Object
{
    public string tag = "Untagged";
    internal readonly List<Component> components = new List<Component>();

    public GameObject(string name)
    {
        this.name = name;
        AddComponent<Transform>();
        Engine.objects.Add(this);
    }

    public Transform transform => (Transform)components[0];
    public bool activeSelf { get; private set; } = true;
    public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    /// <summary>
    /// Only sets the flag; Unity would also send OnEnable or OnDisable to the object's scripts.
    /// </summary>
    public void SetActive(bool value) => activeSelf = value;

    public T AddComponent<T>() where T : Component
    {
        // No Awake or OnEnable is sent when the component is added, unlike Unity.
        var _c = (T)Activator.CreateInstance(typeof(T), true);
        _c.gameObject = this;
        _c.name = name;
        components.Add(_c);
        return _c;
    }

    public Component GetComponent(Type type) => components.FirstOrDefault(_c => type.IsInstanceOfType(_c) && !_c.destroyed);

    public T GetComponent<T>() where T : Object => GetComponent(typeof(T)) as T;

    public T[] GetComponents<T>() => components.Where(_c => !_c.destroyed).OfType<T>().ToArray();

    internal GameObject Copy(Transform parent, Dictionary<Object, Object> map)
    {
        var _copy = new GameObject(name) { tag = tag, activeSelf = activeSelf };
        map[this] = _copy;
        map[transform] = _copy.transform;
        _copy.transform.parent = parent;
        _copy.transform.localPosition = transform.localPosition;
        foreach (Component _c in components.Skip(1))
        {
            Component _cc = _c.CloneFor(_copy);
            map[_c] = _cc;
            _copy.components.Add(_cc);
        }
        foreach (Transform _child in transform.children)
        {
            _child.gameObject.Copy(_copy.transform, map);
        }
        return _copy;
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;

    public T GetComponent<T>() where T : Object => gameObject.GetComponent<T>();

    internal virtual Component CloneFor(GameObject go)
    {
        // MemberwiseClone copies every field, private state without SerializeField included, and
        // shares referenced lists and arrays; Unity's Instantiate copies only serialized fields,
        // giving the clone its own lists.
        var _c = (Component)MemberwiseClone();
        _c.gameObject = go;
        return _c;
    }
}

/// <summary>
/// Positions are kept relative to the parent, so children move with it; parents don't rotate
/// or scale.
/// </summary>
public class Transform : Component
{
    private Transform parentTransform;
    internal readonly List<Transform> children = new List<Transform>();
    public Vector3 localPosition;
    public Quaternion rotation;

    public Transform parent
    {
        get => parentTransform;
        set
        {
            // Keeps localPosition, so the world position moves with the new parent; setting
            // transform.parent in Unity keeps the world position instead.
            parentTransform?.children.Remove(this);
            parentTransform = value;
            value?.children.Add(this);
        }
    }

    public Vector3 position
    {
        get => parent == null ? localPosition : parent.position + localPosition;
        set => localPosition = parent == null ? value : value - parent.position;
    }
}

public class Collider : Component
{
}

public class Behaviour : Component
{
    public bool enabled = true;
    internal bool started;

    internal bool Running => !destroyed && enabled && gameObject.activeInHierarchy;

    internal override Component CloneFor(GameObject go)
    {
        var _b = (Behaviour)base.CloneFor(go);
        _b.started = false;
        return _b;
    }
}

public class MonoBehaviour : Behaviour
{
    public Coroutine StartCoroutine(IEnumerator routine)
    {
        var _c = new Coroutine { owner = this, routine = routine };
        Engine.coroutines.Add(_c);
        _c.Step();
        return _c;
    }

    public void StopAllCoroutines() => Engine.coroutines.RemoveAll(_c => _c.owner == this);

    /// <summary>
    /// Calls a message method such as Start or Update, private or not, if the script has it.
    /// </summary>
    internal void Send(string message, params object[] args)
    {
        GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            ?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
    }
}

public class Coroutine
{
    internal MonoBehaviour owner;
    internal IEnumerator routine;
    internal double wakeAt;

    internal void Step()
    {
        if (routine.MoveNext())
        {
            wakeAt = Engine.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0f);
        }
        else
        {
            Engine.coroutines.Remove(this);
        }
    }
}

public class WaitForSeconds
{
    internal readonly float seconds;

    public WaitForSeconds(float seconds) => this.seconds = seconds;
}

public class Animator : Behaviour
{
    public float speed = 1f;
    public string state;

    public void Play(string stateName) => state = stateName;
}

public class AudioSource : Behaviour
{
    public bool mute;
    public float pitch = 1f;
    public int timesPlayed;

    public void Play() => timesPlayed++;
}

public class AudioListener : Behaviour
{
}

public class Sprite : Object
{
}

/// <summary>
/// Looks straight down from its position; a screen point (x, y) lies over world (x, z).
/// </summary>
public class Camera : Behaviour
{
    /// <summary>
    /// Any active camera counts here; Unity's Camera.main takes only an enabled camera tagged
    /// MainCamera.
    /// </summary>
    public static Camera main => FindObjectOfType<Camera>();

    public Ray ScreenPointToRay(Vector3 pos) => new Ray { origin = transform.position + new Vector3(pos.x, 0, pos.y), direction = new Vector3(0, -1, 0) };
}

public struct Ray
{
    public Vector3 origin, direction;
}

public struct RaycastHit
{
    public Transform transform;
}

public static class Physics
{
    /// <summary>
    /// Hits the active collider nearest along the ray, within half a unit of it.
    /// </summary>
    public static bool Raycast(Ray ray, out RaycastHit hitInfo)
    {
        hitInfo = default;
        float _best = float.MaxValue;
        foreach (GameObject _go in Engine.activeObjects.Where(_o => _o.GetComponent<Collider>() != null))
        {
            Vector3 _d = _go.transform.position - ray.origin;
            float _along = Vector3.Dot(_d, ray.direction);
            if (_along > 0 && _along < _best && (_d - ray.direction * _along).magnitude < 0.5f)
            {
                _best = _along;
                hitInfo.transform = _go.transform;
            }
        }
        return hitInfo.transform != null;
    }
}

public enum KeyCode
{
    Space,
    P
}

/// <summary>
/// The host fills keys, mouseHeld and mousePosition for the frames it wants them held.
/// </summary>
public static class Input
{
    public static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
    public static bool mouseHeld;
    public static Vector3 mousePosition;
    internal static bool mouseHeldLastFrame;
    internal static HashSet<KeyCode> keysLastFrame = new HashSet<KeyCode>();

    public static bool GetKey(KeyCode key) => keys.Contains(key);
    public static bool GetKeyDown(KeyCode key) => keys.Contains(key) && !keysLastFrame.Contains(key);
    /// <summary>
    /// Only button 0 is ever held here; Unity also reports buttons 1 and 2.
    /// </summary>
    public static bool GetMouseButton(int button) => button == 0 && mouseHeld;
    public static bool GetMouseButtonDown(int button) => GetMouseButton(button) && !mouseHeldLastFrame;
}

public static class Time
{
    public static float deltaTime;
}

public static class Random
{
    private static System.Random random = new System.Random();

    public static void InitState(int seed) => random = new System.Random(seed);

    public static int Range(int min, int max) => random.Next(min, max);
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
}

public static class Handheld
{
    public static void Vibrate() => Console.WriteLine("Handheld: vibrate");
}

/// <summary>
/// Kept in playerprefs.txt in the working folder: Save writes it, the first read loads it.
/// </summary>
public static class PlayerPrefs
{
    private const string FileName = "playerprefs.txt";
    private static Dictionary<string, int> values;

    private static Dictionary<string, int> Values => values ??= File.Exists(FileName)
        ? File.ReadAllLines(FileName).Select(_l => _l.Split('=')).ToDictionary(_p => _p[0], _p => int.Parse(_p[1]))
        : new Dictionary<string, int>();

    public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out int _v) ? _v : defaultValue;
    public static void SetInt(string key, int value) => Values[key] = value;
    public static void Save() => File.WriteAllLines(FileName, Values.Select(_p => _p.Key + "=" + _p.Value));

    public static void DeleteAll()
    {
        Values.Clear();
        Save();
    }
}

/// <summary>
/// The host's side of the engine: the loaded scene's objects and the frame loop.
/// </summary>
public static class Engine
{
    internal static readonly List<GameObject> objects = new List<GameObject>();
    internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
    internal static double time;
    private static Action<int> sceneLoader;
    internal static int? sceneToLoad;

    public static IEnumerable<GameObject> activeObjects => objects.Where(_o => _o.activeInHierarchy);

    /// <summary>
    /// Clears the scene and builds scene index through loader, which SceneManager.LoadScene
    /// calls again later.
    /// </summary>
    public static void Load(Action<int> loader, int index = 0)
    {
        objects.ToList().ForEach(Object.Destroy);
        coroutines.Clear();
        sceneLoader = loader;
        loader(index);
    }

    /// <summary>
    /// The active object of that name, else an inactive one.
    /// </summary>
    public static GameObject Find(string name) => objects.OrderBy(_o => !_o.activeInHierarchy).FirstOrDefault(_o => _o.name == name);

    /// <summary>
    /// One frame: Start for scripts not yet started, Update for all, then coroutines and agents.
    /// </summary>
    public static void Step(float deltaTime)
    {
        Time.deltaTime = deltaTime;
        time += deltaTime;
        // Start and Update are the only per-frame messages sent; Unity also sends Awake, OnEnable,
        // FixedUpdate and LateUpdate.
        List<MonoBehaviour> _scripts = Running<MonoBehaviour>();
        foreach (MonoBehaviour _s in _scripts.Where(_s => !_s.started && _s.Running))
        {
            _s.started = true;
            _s.Send("Start");
        }
        foreach (MonoBehaviour _s in _scripts.Where(_s => _s.started && _s.Running))
        {
            _s.Send("Update");
        }
        foreach (Coroutine _c in coroutines.ToList())
        {
            if (_c.owner == null || !_c.owner.gameObject.activeInHierarchy)
            {
                coroutines.Remove(_c);
            }
            else if (time >= _c.wakeAt && coroutines.Contains(_c))
            {
                _c.Step();
            }
        }
        Running<AI.NavMeshAgent>().ForEach(_a => _a.Move(deltaTime));
        Input.mouseHeldLastFrame = Input.mouseHeld;
        Input.keysLastFrame = new HashSet<KeyCode>(Input.keys);
        if (sceneToLoad is int _index)
        {
            sceneToLoad = null;
            Load(sceneLoader, _index);
        }
    }

    public static void Pause(bool pauseStatus) => Running<MonoBehaviour>().ForEach(_s => _s.Send("OnApplicationPause", pauseStatus));

    private static List<T> Running<T>() where T : Behaviour => activeObjects.SelectMany(_o => _o.components.OfType<T>()).Where(_b => _b.Running).ToList();
}
