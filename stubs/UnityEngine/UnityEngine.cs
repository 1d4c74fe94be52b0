// A plain stand-in for the Unity engine, which is not rebuilt here: only the members that the game
// and its start call, doing that work for real. It draws and plays nothing, and prints a line when
// something a player would see or hear changes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public struct Vector2(float x, float y)
{
    public float x = x, y = y;
    public static Vector2 up => new Vector2(0, 1);
    public static Vector2 right => new Vector2(1, 0);
    public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
    public static Vector2 operator -(Vector2 a) => a * -1;
    public static Vector2 operator *(Vector2 a, float f) => new Vector2(a.x * f, a.y * f);
    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
}

public struct Vector3(float x, float y, float z)
{
    public float x = x, y = y, z = z;
    public static Vector3 up => new Vector3(0, 1, 0);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1;
    public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
    public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
    /// <summary>
    /// Prints only x and y, to two places, unlike Unity, which includes z.
    /// </summary>
    public override string ToString() => $"({x:F2}, {y:F2})";
}

public struct Quaternion
{
    public float x, y, z, w;
    public static Quaternion identity => new Quaternion { w = 1 };

    // v + 2w(u x v) + 2u x (u x v), with u the vector part of q.
    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
        var u = new Vector3(q.x, q.y, q.z);
        var t = Cross(u, v) * 2;
        return v + t * q.w + Cross(u, t);
    }

    static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
}

public struct Color(float r, float g, float b, float a)
{
    public float r = r, g = g, b = b, a = a;
    public static Color white => new Color(1, 1, 1, 1);
    public static Color green => new Color(0, 1, 0, 1);
    public static Color red => new Color(1, 0, 0, 1);
}

public struct LayerMask
{
    public int value;
    public static implicit operator int(LayerMask mask) => mask.value;
    public static implicit operator LayerMask(int value) => new LayerMask { value = value };
}

public static class Mathf
{
    public static float Abs(float f) => Math.Abs(f);
    public static float Sin(float f) => MathF.Sin(f);
    public static float Min(float a, float b) => Math.Min(a, b);
    public static float Max(float a, float b) => Math.Max(a, b);
    public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
}

public static class Random
{
    static System.Random random = new();
    public static float Range(float min, float max) => min + random.NextSingle() * (max - min);
    public static int Range(int min, int max) => random.Next(min, max);
}

public static class Time
{
    /// <summary>
    /// A fixed 0.02 s every frame, so Time.time is frame count times 0.02; in Unity, deltaTime
    /// varies with the frame rate.
    /// </summary>
    public const float deltaTime = .02f, fixedDeltaTime = .02f;
    internal static int frame;
    public static float time => frame * deltaTime;
}

public static class Debug
{
    public static void DrawRay(Vector3 start, Vector3 direction, Color color)
    {
    }
}

public class Object
{
    public string name;

    // Copies the original's game object with its components into the scene.
    public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
    {
        var from = ((Component)original).gameObject;
        var copy = new GameObject(from.name + "(Clone)") { layer = from.layer };
        // Components are shallow copies, so reference fields such as an Animator's events
        // dictionary stay shared with the prefab, and child objects are not copied; Unity copies
        // serialized fields and the whole hierarchy.
        copy.components = from.components.Select(c => (Component)c.MemberwiseClone()).ToList();
        copy.components.ForEach(c => c.gameObject = copy);
        copy.transform.position = position;
        copy.transform.rotation = rotation;
        Console.WriteLine($"{copy.name} appears at {position}");
        return copy.components[from.components.IndexOf((Component)original)];
    }

    public static void Destroy(Object obj, float t = 0)
    {
        // Only a GameObject may be passed here; a component throws InvalidCastException, whereas
        // Unity destroys just that component.
        var gameObject = (GameObject)obj;
        Application.Later(t, gameObject, () =>
        {
            GameObject.scene.Remove(gameObject);
            Console.WriteLine(gameObject.name + " is destroyed");
        });
    }

    public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

    public static T[] FindObjectsOfType<T>() where T : Object => GameObject.scene.SelectMany(g => g.components).OfType<T>().ToArray();
}

public class GameObject : Object
{
    internal static List<GameObject> scene = new();
    internal List<Component> components = new();
    internal bool started;
    public int layer;
    public Transform transform => (Transform)components[0];

    public GameObject(string name, bool prefab = false)
    {
        this.name = name;
        AddComponent<Transform>();
        if (!prefab)
        {
            scene.Add(this);
        }
    }

    public T AddComponent<T>() where T : Component, new()
    {
        var component = new T { gameObject = this };
        components.Add(component);
        return component;
    }

    // Sends a message to each script of this object, found by name, private or public.
    internal void Send(string message, params object[] args)
    {
        foreach (var script in components.OfType<MonoBehaviour>().ToArray())
        {
            script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(script, args);
        }
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public Rigidbody2D rigidbody2D => GetComponent<Rigidbody2D>();
    public AudioSource audio => GetComponent<AudioSource>();
    public ParticleSystem particleSystem => GetComponent<ParticleSystem>();
    public Renderer renderer => GetComponent<Renderer>();

    public T GetComponent<T>() where T : Component => gameObject.components.OfType<T>().FirstOrDefault();

    public Component GetComponent(string type) => gameObject.components.FirstOrDefault(c => c.GetType().Name == type);

    public T GetComponentInChildren<T>() where T : Component => GetComponent<T>() ?? GameObject.scene
        .Where(g => g.transform.parent == transform).Select(g => g.transform.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
}

public class MonoBehaviour : Component
{
    public void Invoke(string methodName, float time)
    {
        // Sends the message to every script on the object, unlike Unity, which calls it on this
        // one script only.
        Application.Later(time, gameObject, () => gameObject.Send(methodName));
    }
}

public class Transform : Component
{
    public Vector3 position, localScale = new Vector3(1, 1, 1);
    public Quaternion rotation = Quaternion.identity;
    public Transform parent;
}

public class Animator : Component
{
    public float speed = 1;
    // Set by a scene: the starting state, and messages sent 1 s after a state starts.
    public string entry;
    public Dictionary<string, string> events = new();
    public string state { get; private set; }

    public void Play(string stateName)
    {
        if (state == stateName)
        {
            return;
        }
        state = stateName;
        Console.WriteLine($"{gameObject.name} plays {state}");
        if (events.TryGetValue(state, out var message))
        {
            Application.Later(1, gameObject, () =>
            {
                if (state == stateName)
                {
                    gameObject.Send(message);
                }
            });
        }
    }
}

public class AudioClip : Object
{
}

public class AudioSource : Component
{
    public AudioClip clip;

    public void Play()
    {
        PlayOneShot(clip);
    }

    public void PlayOneShot(AudioClip clip)
    {
        Console.WriteLine($"{gameObject.name} sounds {clip.name}");
    }
}

public class Renderer : Component
{
    public string sortingLayerName = "Default";
}

public class SpriteRenderer : Renderer
{
    public Color color = Color.white;
}

public class ParticleSystem : Component
{
}

public class MeshFilter : Component
{
    public Mesh mesh;
}

public class Mesh : Object
{
    public Vector3[] vertices;

    /// <summary>
    /// Does nothing here, unlike Unity, which recomputes the mesh's normals.
    /// </summary>
    public void RecalculateNormals()
    {
    }
}

public static class Input
{
    // The buttons held this frame, set by the host; the Horizontal axis is Right less Left.
    public static HashSet<string> held = new();
    static HashSet<string> last = new();

    public static bool anyKeyDown => held.Except(last).Any();

    public static bool GetButton(string buttonName) => held.Contains(buttonName);

    public static bool GetButtonDown(string buttonName) => held.Contains(buttonName) && !last.Contains(buttonName);

    public static bool GetMouseButtonDown(int button) => GetButtonDown("Mouse" + button);

    /// <summary>
    /// Jumps straight to -1, 0 or 1 and gives 0 for any other axis, unlike Unity, which smooths
    /// Horizontal and throws for an axis that is not set up.
    /// </summary>
    public static float GetAxis(string axisName) => axisName != "Horizontal" ? 0 : (GetButton("Right") ? 1 : 0) - (GetButton("Left") ? 1 : 0);

    internal static void EndFrame()
    {
        last = new HashSet<string>(held);
    }
}

public static class Application
{
    // Each scene's builder by index, registered by the host in place of the editor's scenes.
    public static List<Action> scenes = new();
    public static int loadedLevel { get; private set; }
    public static int levelCount => scenes.Count;
    public static bool quit { get; private set; }
    static int pending = -1;
    static List<(int due, GameObject owner, Action act)> timers = new();

    public static void LoadLevel(int index)
    {
        pending = index;
    }

    public static void Quit()
    {
        quit = true;
        Console.WriteLine("Application quits");
    }

    internal static void Later(float seconds, GameObject owner, Action act)
    {
        timers.Add((Time.frame + (int)Math.Round(seconds / Time.deltaTime), owner, act));
    }

    public static void Frame()
    {
        if (pending >= 0)
        {
            GameObject.scene.Clear();
            timers.Clear();
            loadedLevel = pending;
            pending = -1;
            Console.WriteLine($"Level {loadedLevel} loads");
            scenes[loadedLevel]();
        }
        var objects = GameObject.scene.ToArray();
        foreach (var gameObject in objects.Where(g => !g.started))
        {
            gameObject.started = true;
            foreach (var animator in gameObject.components.OfType<Animator>().Where(a => a.entry != null))
            {
                animator.Play(animator.entry);
            }
            gameObject.Send("Start");
        }
        Array.ForEach(objects, g => g.Send("FixedUpdate"));
        Physics2D.Step();
        Array.ForEach(objects, g => g.Send("Update"));
        foreach (var timer in timers.Where(t => t.due <= Time.frame).ToArray())
        {
            timers.Remove(timer);
            if (GameObject.scene.Contains(timer.owner))
            {
                timer.act();
            }
        }
        Input.EndFrame();
        Time.frame++;
    }
}

public class Rigidbody2D : Component
{
    public Vector2 velocity;
    public float gravityScale = 1, drag;
    internal Vector2 force;
    internal HashSet<Collider2D> inside = new();

    public void AddForce(Vector2 force)
    {
        this.force += force;
    }
}

// An axis-aligned box about its transform.
public class Collider2D : Component
{
    /// <summary>
    /// The box ignores the transform's rotation and scale, unlike Unity's BoxCollider2D, so a
    /// half-turned platform keeps the same box.
    /// </summary>
    public Vector2 size = new Vector2(1, 1);
    public bool isTrigger;
}

public struct Ray2D(Vector2 origin, Vector2 direction)
{
    public Vector2 origin = origin, direction = direction;
}

public struct RaycastHit2D
{
    public Collider2D collider;
}

public static class Physics2D
{
    // How far two boxes, their centres d apart, overlap on each axis.
    static Vector2 Depth(Vector2 d, Vector2 a, Vector2 b) => new Vector2((a.x + b.x) / 2 - Math.Abs(d.x), (a.y + b.y) / 2 - Math.Abs(d.y));

    // Exact for the axis-aligned rays the game casts.
    public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
    {
        var ray = direction * distance;
        var bounds = new Vector2(Math.Abs(ray.x), Math.Abs(ray.y));
        var hit = new RaycastHit2D();
        // The last overlapping box in scene order wins, not the nearest one as in Unity.
        foreach (var box in Object.FindObjectsOfType<Collider2D>().Where(b => (layerMask >> b.gameObject.layer & 1) == 1))
        {
            var depth = Depth(origin + ray * .5f + -(Vector2)box.transform.position, bounds, box.size);
            if (depth.x >= 0 && depth.y >= 0)
            {
                hit.collider = box;
            }
        }
        return hit;
    }

    internal static void Step()
    {
        var boxes = Object.FindObjectsOfType<Collider2D>();
        foreach (var body in Object.FindObjectsOfType<Rigidbody2D>())
        {
            var dt = Time.fixedDeltaTime;
            var v = body.velocity + body.force * dt;
            body.force = new Vector2(0, 0);
            v.y -= 9.81f * body.gravityScale * dt;
            body.velocity = v * (1 / (1 + body.drag * dt));
            var transform = body.transform;
            transform.position += (Vector3)(body.velocity * dt);
            var box = body.GetComponent<Collider2D>();
            var inside = new HashSet<Collider2D>();
            foreach (var other in boxes.Where(o => box != null && o.gameObject != body.gameObject))
            {
                var d = (Vector2)(transform.position - other.transform.position);
                var depth = Depth(d, box.size, other.size);
                if (depth.x <= 0 || depth.y <= 0)
                {
                    continue;
                }
                if (box.isTrigger || other.isTrigger)
                {
                    inside.Add(other);
                    if (!body.inside.Contains(other))
                    {
                        // Only entry is reported: no OnTriggerStay2D or OnTriggerExit2D is sent,
                        // unlike Unity.
                        other.gameObject.Send("OnTriggerEnter2D", box);
                        body.gameObject.Send("OnTriggerEnter2D", other);
                    }
                }
                else if (depth.x < depth.y)
                {
                    // Pushed out along the shallower axis, losing its speed on it.
                    transform.position.x += d.x < 0 ? -depth.x : depth.x;
                    body.velocity.x = 0;
                }
                else
                {
                    transform.position.y += d.y < 0 ? -depth.y : depth.y;
                    body.velocity.y = 0;
                }
            }
            body.inside = inside;
        }
    }
}
