// Stand-in for the Unity engine: a plain scene of GameObjects run frame by frame, with only the
// members that the game calls. Nothing is drawn: components hold their values. Every collider is a
// trigger; bodies and turns stay in the 2D plane.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

// The host's entry: start the scene, run frames, press a tap, send focus.
public static class Engine {
    internal static List<GameObject> objects = new List<GameObject>();
    internal static List<Coroutine> coroutines = new List<Coroutine>();
    internal static List<Object> destroyed = new List<Object>();
    static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
    internal static bool started;
    static bool tapped;
    static int frame;

    public static void Start() {
        started = true;
        foreach (var go in objects.Where(o => o.transform.parent == null && o.activeSelf).ToList()) Activate(go, true);
    }

    public static void Tap() => tapped = true;

    public static void Focus(bool hasFocus) {
        foreach (var b in Live().OfType<MonoBehaviour>()) b.Send("OnApplicationFocus", hasFocus);
    }

    public static void Run(float seconds) {
        for (int i = 0; i < Math.Round(seconds * 60); i++) Frame();
    }

    public static void Frame() {
        frame++;
        Time.deltaTime = 1 / 60f;
        Time.time += Time.deltaTime;
        Time.realtimeSinceStartup += 1 / 60f;
        Input.down = tapped;
        tapped = false;

        // Physics runs once a frame with a step of 1/60 second, before Start and Update; Unity
        // steps physics on its own fixed timestep, 0.02 by default.
        Physics();
        var behaviours = Live().OfType<MonoBehaviour>().Where(b => b.enabled).ToList();
        foreach (var b in behaviours.Where(b => !b.started)) {
            b.started = true;
            b.Send("Start");
        }
        foreach (var b in behaviours) if (b.gameObject.activeInHierarchy) b.Send("Update");
        DG.Tweening.Tween.UpdateAll(Time.deltaTime);

        foreach (var c in coroutines.ToList()) {
            if (!coroutines.Contains(c)) continue;
            if (c.owner.gameObject.destroyed || !c.owner.gameObject.activeInHierarchy || Ready(c) && !Step(c)) coroutines.Remove(c);
        }
        // Only GameObjects are removed, with no OnDisable or OnDestroy; in Unity, destroying a
        // component removes it, and both messages are sent.
        foreach (var go in destroyed.OfType<GameObject>()) Remove(go);
        destroyed.Clear();
    }

    static List<Component> Live() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).ToList();

    internal static void Activate(GameObject go, bool on) {
        foreach (var b in go.components.OfType<MonoBehaviour>().ToList()) {
            if (on && !b.awoken) {
                b.awoken = true;
                b.Send("Awake");
            }
            if (b.enabled) b.Send(on ? "OnEnable" : "OnDisable");
        }
        foreach (var child in go.transform.children.ToList()) if (child.gameObject.activeSelf) Activate(child.gameObject, on);
    }

    static void Remove(GameObject go) {
        go.destroyed = true;
        objects.Remove(go);
        foreach (var child in go.transform.children) Remove(child.gameObject);
    }

    internal static bool Step(Coroutine c) {
        try {
            if (!c.routine.MoveNext()) return false;
        } catch (Exception e) {
            Console.Error.WriteLine(e);
            return false;
        }
        c.wait = c.routine.Current;
        c.frame = frame;
        return true;
    }

    static bool Ready(Coroutine c) => c.wait switch {
        WaitForSeconds w => Time.time >= w.until - 1e-4f,
        WaitUntil u => u.predicate(),
        WaitForEndOfFrame => true,
        _ => c.frame < frame,
    };

    static void Physics() {
        var live = Live();
        foreach (var rb in live.OfType<Rigidbody2D>().Where(r => r.bodyType == RigidbodyType2D.Dynamic)) {
            rb.velocity += new Vector2(0, -9.81f * Time.deltaTime);
            Vector2 p = (Vector2)rb.transform.position + rb.velocity * Time.deltaTime;
            var joint = rb.GetComponent<DistanceJoint2D>();
            if (joint != null && joint.enabled && joint.connectedBody != null) {
                // The joint holds the distance and takes away the speed along the rope.
                Vector2 c = joint.connectedBody.transform.position;
                var d = (p - c).normalized;
                p = c + d * joint.distance;
                rb.velocity -= d * (rb.velocity.x * d.x + rb.velocity.y * d.y);
            }
            rb.transform.position = p;
        }

        var cols = live.OfType<Collider2D>().ToList();
        var now = new HashSet<(Collider2D, Collider2D)>();
        for (int i = 0; i < cols.Count; i++) {
            for (int j = i + 1; j < cols.Count; j++) {
                // Any two colliders trigger here, with or without bodies; in Unity, at least one
                // of the pair needs a Rigidbody2D.
                if (cols[i].gameObject == cols[j].gameObject || !Overlap(cols[i], cols[j])) continue;
                now.Add((cols[i], cols[j]));
                if (touching.Contains((cols[i], cols[j]))) continue;
                Enter(cols[i], cols[j]);
                Enter(cols[j], cols[i]);
            }
        }
        touching = now;
    }

    // The message goes to the collider's object and to the object of the body it belongs to.
    static void Enter(Collider2D self, Collider2D other) {
        foreach (var go in new[] { self.gameObject, self.attachedRigidbody?.gameObject }.Distinct()) {
            if (go != null) foreach (var b in go.components.OfType<MonoBehaviour>().ToList()) b.Send("OnTriggerEnter2D", other);
        }
    }

    static bool Overlap(Collider2D a, Collider2D b) {
        if (a is BoxCollider2D) (a, b) = (b, a);
        Vector2 d = a.transform.position - b.transform.position;
        // Boxes keep their axes here whatever their turn, while Unity turns box colliders with
        // their objects.
        var hb = b is BoxCollider2D bb ? Vector2.Scale(bb.size, b.transform.lossyScale) * 0.5f : Vector2.zero;
        if (a is BoxCollider2D ba) {
            var ha = Vector2.Scale(ba.size, a.transform.lossyScale) * 0.5f;
            return Math.Abs(d.x) < ha.x + hb.x && Math.Abs(d.y) < ha.y + hb.y;
        }
        // A circle scales by x alone here, while Unity scales its radius by the larger of x and y.
        float r = ((CircleCollider2D)a).radius * Math.Abs(a.transform.lossyScale.x);
        if (b is CircleCollider2D cb) r += cb.radius * Math.Abs(b.transform.lossyScale.x);
        // From the circle's centre to the nearest point of the box, or to the other centre.
        return new Vector2(Math.Max(Math.Abs(d.x) - hb.x, 0), Math.Max(Math.Abs(d.y) - hb.y, 0)).magnitude < r;
    }
}

public class Object {
    public string name;
    internal bool destroyed;

    public static void Destroy(Object obj) => Engine.destroyed.Add(obj);

    // There is one scene and it is never unloaded.
    public static void DontDestroyOnLoad(Object target) {}

    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) {
        var map = new Dictionary<Object, Object>();
        var clone = original.Copy(null, map);
        foreach (var c in map.Values.OfType<Component>()) c.Relink(map);
        clone.transform.position = position;
        clone.transform.rotation = rotation;
        // The clone keeps the original's name, where Unity adds "(Clone)".
        if (clone.activeSelf) Engine.Activate(clone, true);
        return clone;
    }
}

public class GameObject : Object {
    public string tag = "Untagged";
    public Transform transform;
    internal List<Component> components = new List<Component>();

    public bool activeSelf { get; private set; } = true;
    public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
    public GameObject gameObject => this;

    public GameObject(string name) {
        this.name = name;
        transform = AddComponent<Transform>();
        Engine.objects.Add(this);
    }

    public void SetActive(bool value) {
        bool was = activeInHierarchy;
        activeSelf = value;
        // Before Engine.Start nothing is sent, where Unity sends Awake and OnEnable at once.
        if (was != activeInHierarchy && Engine.started) Engine.Activate(this, value);
    }

    /// <summary>
    /// Sends no Awake or OnEnable, which Unity calls at once on an active object; here a component
    /// added after Engine.Start is woken only when its object is activated again or cloned.
    /// </summary>
    public T AddComponent<T>() where T : Component, new() {
        var c = new T { gameObject = this };
        components.Add(c);
        return c;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    internal GameObject Copy(Transform parent, Dictionary<Object, Object> map) {
        var go = new GameObject(name) { tag = tag, activeSelf = activeSelf };
        map[this] = go;
        map[transform] = go.transform;
        go.transform.parent = parent;
        (go.transform.localPosition, go.transform.localRotation, go.transform.localScale) = (transform.localPosition, transform.localRotation, transform.localScale);
        foreach (var c in components.Skip(1)) {
            // Every field is copied, private ones too, and reference fields other than arrays and
            // scene objects stay shared; Unity copies only serialized fields and gives the rest
            // their initial values.
            var k = (Component)c.Copy();
            k.gameObject = go;
            if (k is MonoBehaviour m) m.awoken = m.started = false;
            go.components.Add(k);
            map[c] = k;
        }
        foreach (var child in transform.children) child.gameObject.Copy(go.transform, map);
        return go;
    }
}

public class Component : Object {
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
    public string tag => gameObject.tag;

    public T GetComponent<T>() => gameObject.GetComponent<T>();

    internal object Copy() => MemberwiseClone();

    // A clone's references to its original's parts point at its own parts; its arrays are its own.
    internal void Relink(Dictionary<Object, Object> map) {
        for (var t = GetType(); t != typeof(Component); t = t.BaseType) {
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                var v = f.GetValue(this);
                if (v is Object o && map.ContainsKey(o)) f.SetValue(this, map[o]);
                if (!(v is Array a)) continue;
                a = (Array)a.Clone();
                for (int i = 0; i < a.Length; i++) if (a.GetValue(i) is Object e && map.ContainsKey(e)) a.SetValue(map[e], i);
                f.SetValue(this, a);
            }
        }
    }
}

public class Transform : Component {
    Transform m_parent;
    internal List<Transform> children = new List<Transform>();
    public Vector3 localPosition;
    public Vector3 localScale = Vector3.one;
    public Quaternion localRotation;

    public Transform parent {
        get => m_parent;
        set {
            m_parent?.children.Remove(this);
            m_parent = value;
            value?.children.Add(this);
        }
    }

    public Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);

    public Vector3 position {
        get => parent == null ? localPosition : parent.position + parent.rotation * Vector3.Scale(parent.lossyScale, localPosition);
        set {
            if (parent == null) {
                localPosition = value;
                return;
            }
            var s = parent.lossyScale;
            var v = Quaternion.Inverse(parent.rotation) * (value - parent.position);
            localPosition = new Vector3(v.x / s.x, v.y / s.y, v.z / s.z);
        }
    }

    public Quaternion rotation {
        get => parent == null ? localRotation : parent.rotation * localRotation;
        set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
    }

    public void RotateAround(Vector3 point, Vector3 axis, float angle) {
        // Only the sign of axis.z counts, while Unity turns about any axis.
        var q = new Quaternion(angle * Math.Sign(axis.z));
        position = point + q * (position - point);
        rotation = q * rotation;
    }
}

public class Behaviour : Component {
    public bool enabled = true;
}

public class MonoBehaviour : Behaviour {
    internal bool awoken, started;

    public static void print(object message) => Debug.Log(message);

    public Coroutine StartCoroutine(IEnumerator routine) {
        var c = new Coroutine { owner = this, routine = routine };
        if (Engine.Step(c)) Engine.coroutines.Add(c);
        return c;
    }

    public void StopCoroutine(IEnumerator routine) => Engine.coroutines.RemoveAll(c => c.routine == routine);

    public void StopAllCoroutines() => Engine.coroutines.RemoveAll(c => c.owner == this);

    // Messages are found by name, private ones too, as the engine finds them.
    internal void Send(string message, params object[] args) {
        var m = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        try {
            m?.Invoke(this, m.GetParameters().Length == 0 ? null : args);
        } catch (TargetInvocationException e) {
            Console.Error.WriteLine(e.InnerException);
        }
    }
}

public class Coroutine {
    internal MonoBehaviour owner;
    internal IEnumerator routine;
    internal object wait;
    internal int frame;
}

public class WaitForEndOfFrame {}

public class WaitForSeconds {
    internal float until;

    public WaitForSeconds(float seconds) => until = Time.time + seconds;
}

public class WaitUntil {
    internal Func<bool> predicate;

    public WaitUntil(Func<bool> predicate) => this.predicate = predicate;
}

public enum RigidbodyType2D { Dynamic, Kinematic, Static }

public class Rigidbody2D : Component {
    public RigidbodyType2D bodyType;
    public Vector2 velocity;
}

public class DistanceJoint2D : Behaviour {
    public Rigidbody2D connectedBody;
    public float distance = 1;
}

public class Collider2D : Behaviour {
    public Rigidbody2D attachedRigidbody {
        get {
            for (var t = transform; t != null; t = t.parent) if (t.GetComponent<Rigidbody2D>() is Rigidbody2D r) return r;
            return null;
        }
    }
}

public class CircleCollider2D : Collider2D {
    public float radius = 0.5f;
}

public class BoxCollider2D : Collider2D {
    public Vector2 size = new Vector2(1, 1);
}

public class Camera : Behaviour {
    public float orthographicSize = 5;
    public Color backgroundColor;

    public static Camera main => Engine.objects.FirstOrDefault(o => o.tag == "MainCamera" && o.activeInHierarchy)?.GetComponent<Camera>();
}

public class Renderer : Component {
    public bool enabled = true;
}

public class SpriteRenderer : Renderer {}

public class TrailRenderer : Renderer {
    /// <summary>
    /// Does nothing here; in Unity it removes the trail's points.
    /// </summary>
    public void Clear() {}
}

public class LineRenderer : Renderer {
    Vector3[] positions = new Vector3[2];

    public void SetPosition(int index, Vector3 position) => positions[index] = position;

    public Vector3 GetPosition(int index) => positions[index];
}

public class TextMesh : Component {
    public string text;
    public Color color;
}

public class Animator : Behaviour {}

public class ParticleSystem : Component {
    public bool isPlaying;

    public void Play() => isPlaying = true;
}

public static class Time {
    public static float deltaTime, time, realtimeSinceStartup;
}

public static class Screen {
    public static int width = 1080, height = 1920;
}

public static class Input {
    internal static bool down;

    // True in the frame that the host pressed.
    public static bool GetMouseButtonDown(int button) => button == 0 && down;
}

public static class Debug {
    public static void Log(object message) => Console.WriteLine(message);
}

public static class Random {
    static System.Random random = new System.Random();

    /// <summary>
    /// A seed gives other numbers here than in Unity, so the same seed lays out a level differently
    /// than on a device.
    /// </summary>
    public static void InitState(int seed) => random = new System.Random(seed);

    /// <summary>
    /// The top is left out here, while Unity's float Range can return max.
    /// </summary>
    public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);

    /// <summary>
    /// System.Random throws when min is greater than max, and Unity's Range does not.
    /// </summary>
    public static int Range(int min, int max) => random.Next(min, max);
}

public static class Mathf {
    public static float Abs(float f) => Math.Abs(f);

    public static int Min(int a, int b) => Math.Min(a, b);
}

// Kept in a file (PLAYERPREFS_FILE, else PlayerPrefs.txt in the working folder), as on a device.
public static class PlayerPrefs {
    static Dictionary<string, int> values;
    static string path => Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "PlayerPrefs.txt";

    static Dictionary<string, int> Values => values ??= File.Exists(path)
        ? File.ReadAllLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
        : new Dictionary<string, int>();

    public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out var v) ? v : defaultValue;

    public static void SetInt(string key, int value) {
        Values[key] = value;
        // Each set is written to the file at once, while Unity writes PlayerPrefs on Save or at
        // quit.
        File.WriteAllLines(path, values.Select(p => p.Key + "=" + p.Value));
    }
}

public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

public enum RuntimePlatform { Android, IPhonePlayer }

public static class Application {
    public static string identifier = "com.example.arcade";
    public static RuntimePlatform platform = RuntimePlatform.Android;
    public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

    // No browser here: the address is printed.
    public static void OpenURL(string url) => Console.WriteLine("Open URL: " + url);
}
