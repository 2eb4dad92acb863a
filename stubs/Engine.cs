// Stand-in for the Unity engine's own loop, which the start drives: the scene, the level table, the
// registered assets, frames of 1/50 s calling the scripts' messages, and a plain 2D physics step.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

/* Engine */
public static class Engine
{
    public const float FrameTime = 0.02f;

    public static List<GameObject> Scene = new List<GameObject>();
    public static Dictionary<string, Action> Levels = new Dictionary<string, Action>();
    public static Dictionary<string, Object> Assets = new Dictionary<string, Object>();
    public static List<Drawing> Drawn = new List<Drawing>();
    public static bool Quitting;

    internal static string NextLevel;
    internal static List<Object> Dead = new List<Object>();
    private static HashSet<(Collider2D, Collider2D)> Touching = new HashSet<(Collider2D, Collider2D)>();

    /* Register */
    // An asset in the engine's own format, such as a prefab, which is not in the scene.
    public static void Register(string path, Object asset)
    {
        Assets[path] = asset;
        Scene.Remove(asset as GameObject);
    }

    /* Load */
    public static void Load(string level)
    {
        Scene.Clear();
        Touching.Clear();
        Console.WriteLine("level " + level);
        Levels[level]();
    }

    /* Run */
    public static void Run(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds / FrameTime) && !Quitting; i++)
            Step();
    }

    /* Step */
    public static void Step()
    {
        Time.deltaTime = FrameTime * Time.timeScale;
        Time.fixedTime += Time.deltaTime;
        foreach (MonoBehaviour script in Scene.SelectMany(o => o.Components).OfType<MonoBehaviour>().Where(s => !s.Started).ToList())
        {
            script.Started = true;
            Call(script, "Start");
        }
        Simulate();
        foreach (GameObject obj in Scene.ToList())
            Send(obj, "Update");
        Drawn.Clear();
        foreach (GameObject obj in Scene.ToList())
            Send(obj, "OnGUI");
        Scene.RemoveAll(Dead.Contains);
        Dead.Clear();
        if (NextLevel != null)
        {
            string level = NextLevel;
            NextLevel = null;
            Load(level);
        }
        Input.ButtonDown = Input.ButtonUp = false;
        Input.Key = KeyCode.None;
    }

    /* Send */
    private static void Send(GameObject obj, string message, params object[] args)
    {
        foreach (MonoBehaviour script in obj.Components.OfType<MonoBehaviour>().ToList())
            Call(script, message, args);
    }

    /* Call */
    private static void Call(MonoBehaviour script, string message, params object[] args)
    {
        script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(script, args);
    }

    /* Simulate */
    // Moves each body, slowed by its drag, then sends the enter messages of the contacts that
    // begin and bounces a body off the solid collider it strikes.
    private static void Simulate()
    {
        List<Collider2D> colliders = Scene.Select(o => o.GetComponent<Collider2D>()).Where(c => c != null).ToList();
        foreach (GameObject obj in Scene.ToList())
        {
            Rigidbody2D body = obj.GetComponent<Rigidbody2D>();
            CircleCollider2D circle = obj.GetComponent<CircleCollider2D>();
            if (body == null)
                continue;
            obj.transform.position = (Vector2)obj.transform.position + body.velocity * Time.deltaTime;
            body.velocity = body.velocity * Mathf.Clamp01(1 - body.drag * Time.deltaTime);
            if (circle == null)
                continue;
            foreach (Collider2D other in colliders)
            {
                Vector2 normal;
                if (other.gameObject == obj || !Touches(circle, other, out normal))
                {
                    Touching.Remove((circle, other));
                    continue;
                }
                if (!Touching.Add((circle, other)))
                    continue;
                if (circle.isTrigger || other.isTrigger)
                {
                    Send(other.gameObject, "OnTriggerEnter2D", circle);
                    Send(obj, "OnTriggerEnter2D", other);
                    continue;
                }
                Send(other.gameObject, "OnCollisionEnter2D", new Collision2D { gameObject = obj });
                Send(obj, "OnCollisionEnter2D", new Collision2D { gameObject = other.gameObject });
                float approach = Vector2.Dot(body.velocity, normal);
                if (approach < 0)
                    body.velocity = body.velocity - normal * (2 * approach);
            }
        }
    }

    /* Touches */
    // Whether a circle touches another circle or an axis-aligned box, with the unit normal of
    // the side it meets, pointing towards the circle.
    private static bool Touches(CircleCollider2D circle, Collider2D other, out Vector2 normal)
    {
        Vector2 offset = (Vector2)circle.transform.position - other.transform.position;
        BoxCollider2D box = other as BoxCollider2D;
        if (box == null)
        {
            normal = offset * (1 / offset.magnitude);
            return offset.magnitude <= circle.radius + ((CircleCollider2D)other).radius;
        }
        offset = offset - box.center;
        Vector2 half = box.size * 0.5f;
        Vector2 nearest = new Vector2(Math.Clamp(offset.x, -half.x, half.x), Math.Clamp(offset.y, -half.y, half.y));
        normal = half.x - Math.Abs(offset.x) < half.y - Math.Abs(offset.y) ? new Vector2(Math.Sign(offset.x), 0) : new Vector2(0, Math.Sign(offset.y));
        return (offset - nearest).magnitude <= circle.radius;
    }
}
