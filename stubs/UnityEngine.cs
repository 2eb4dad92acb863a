// Stand-in for the Unity engine (its 4.x API): only the members that the game's scripts call, each
// doing the engine's part in its plainest form. Engine.cs runs the frames.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine;

public class SerializeField : Attribute { }

public class ExecuteInEditMode : Attribute { }

public enum KeyCode { None, Escape }

public enum ScreenOrientation { Unknown, LandscapeLeft, LandscapeRight, AutoRotation }

public enum DeviceOrientation { Unknown, LandscapeRight }

/* Object */
public class Object
{
    public string name;

    /* Instantiate */
    public static Object Instantiate(Object original)
    {
        // Unlike Unity, which can copy any Object including a lone component, this stub only
        // copies a GameObject and throws on anything else. The copy of each component is shallow.
        GameObject source = (GameObject)original;
        GameObject copy = new GameObject(source.name + "(Clone)");
        copy.Components = source.Components.Select(c => c.CopyTo(copy)).ToList();
        return copy;
    }

    /* Destroy */
    public static void Destroy(Object obj)
    {
        // Only GameObjects leave the scene after the frame. A destroyed component is never removed
        // from its object, unlike in Unity.
        Engine.Dead.Add(obj);
    }
}

/* GameObject */
public class GameObject : Object
{
    internal List<Component> Components = new List<Component>();

    public GameObject() : this("New Game Object")
    {
    }

    public GameObject(string name)
    {
        this.name = name;
        AddComponent<Transform>();
        Engine.Scene.Add(this);
    }

    public Transform transform { get { return GetComponent<Transform>(); } }
    public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }

    /* AddComponent */
    public T AddComponent<T>() where T : Component, new()
    {
        T component = new T();
        component.gameObject = this;
        Components.Add(component);
        return component;
    }

    /* GetComponent */
    public T GetComponent<T>() where T : Component
    {
        return Components.OfType<T>().FirstOrDefault();
    }

    /* Find */
    public static GameObject Find(string name)
    {
        return Engine.Scene.Find(o => o.name == name);
    }
}

/* Component */
public class Component : Object
{
    public GameObject gameObject;

    public Transform transform { get { return gameObject.transform; } }
    public AudioSource audio { get { return GetComponent<AudioSource>(); } }
    public Camera camera { get { return GetComponent<Camera>(); } }
    public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }
    public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }

    /* GetComponent */
    public T GetComponent<T>() where T : Component
    {
        return gameObject.GetComponent<T>();
    }

    /* CopyTo */
    internal Component CopyTo(GameObject owner)
    {
        Component copy = (Component)MemberwiseClone();
        copy.gameObject = owner;
        return copy;
    }
}

public class Behaviour : Component { }

/* MonoBehaviour */
public class MonoBehaviour : Behaviour
{
    internal bool Started;
}

/* Transform */
public class Transform : Component
{
    public Vector3 position;
    public Quaternion rotation;
}

/* Vector2 */
public struct Vector2
{
    public float x, y;

    public Vector2(float x, float y)
    {
        this.x = x;
        this.y = y;
    }

    public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }

    public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
    public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
    public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
    public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
    public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }

    /* Dot */
    public static float Dot(Vector2 a, Vector2 b)
    {
        return a.x * b.x + a.y * b.y;
    }

    /* Angle */
    public static float Angle(Vector2 from, Vector2 to)
    {
        return (float)(Math.Acos(Math.Clamp(Dot(from, to) / (from.magnitude * to.magnitude), -1, 1)) * 180 / Math.PI);
    }
}

/* Vector3 */
public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }
}

/* Quaternion */
public struct Quaternion
{
    public float x, y, z, w;

    public Quaternion(float x, float y, float z, float w)
    {
        this.x = x;
        this.y = y;
        this.z = z;
        this.w = w;
    }

    // Turns z degrees about z, then x about x, then y about y.
    public static Quaternion Euler(float x, float y, float z)
    {
        float cx = Mathf.Cos(x * Mathf.Deg2Rad / 2), sx = Mathf.Sin(x * Mathf.Deg2Rad / 2);
        float cy = Mathf.Cos(y * Mathf.Deg2Rad / 2), sy = Mathf.Sin(y * Mathf.Deg2Rad / 2);
        float cz = Mathf.Cos(z * Mathf.Deg2Rad / 2), sz = Mathf.Sin(z * Mathf.Deg2Rad / 2);
        return new Quaternion(sx * cy * cz + cx * sy * sz, cx * sy * cz - sx * cy * sz, cx * cy * sz - sx * sy * cz, cx * cy * cz + sx * sy * sz);
    }
}

/* Rect */
public struct Rect
{
    public float x, y, width, height;

    public Rect(float x, float y, float width, float height)
    {
        this.x = x;
        this.y = y;
        this.width = width;
        this.height = height;
    }

    public float yMin { get { return y; } set { height += y - value; y = value; } }
    public float yMax { get { return y + height; } }
    public Vector2 position { get { return new Vector2(x, y); } set { x = value.x; y = value.y; } }

    /* Contains */
    public bool Contains(Vector2 point)
    {
        return point.x >= x && point.x < x + width && point.y >= y && point.y < y + height;
    }
}

/* Color */
public struct Color
{
    public float r, g, b, a;

    public Color(float r, float g, float b, float a)
    {
        this.r = r;
        this.g = g;
        this.b = b;
        this.a = a;
    }
}

/* Color32 */
public struct Color32
{
    public byte r, g, b, a;

    public Color32(byte r, byte g, byte b, byte a)
    {
        this.r = r;
        this.g = g;
        this.b = b;
        this.a = a;
    }

    public static implicit operator Color(Color32 c) { return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f); }
}

/* Mathf */
public static class Mathf
{
    public const float Deg2Rad = (float)(Math.PI / 180);

    public static float Max(float a, float b) { return Math.Max(a, b); }
    public static int Min(int a, int b) { return Math.Min(a, b); }
    public static float Clamp01(float value) { return Math.Clamp(value, 0, 1); }
    public static float Sin(float f) { return (float)Math.Sin(f); }
    public static float Cos(float f) { return (float)Math.Cos(f); }
}

/* Random */
public static class Random
{
    private static System.Random Generator = new System.Random();

    public static int seed { set { Generator = new System.Random(value); } }

    public static int Range(int min, int max) { return Generator.Next(min, max); }
    public static float Range(float min, float max) { return min + (float)Generator.NextDouble() * (max - min); }
}

/* Time */
public static class Time
{
    public static float deltaTime, fixedTime, timeScale = 1;
}

/* Input */
public static class Input
{
    public static Vector3 mousePosition;
    public static DeviceOrientation deviceOrientation;
    // Set by the start for the next frame, and cleared after it.
    public static bool ButtonDown, ButtonUp;
    public static KeyCode Key;

    public static bool GetKeyDown(KeyCode key) { return key == Key; }
    /// <summary>
    /// Only the left button (0) is known here. Any other button number gives false.
    /// </summary>
    public static bool GetMouseButtonDown(int button) { return button == 0 && ButtonDown; }
    public static bool GetMouseButtonUp(int button) { return button == 0 && ButtonUp; }
}

/* Application */
public static class Application
{
    /* LoadLevel */
    public static void LoadLevel(string name)
    {
        Engine.NextLevel = name;
    }

    /* Quit */
    public static void Quit()
    {
        Console.WriteLine("quit");
        Engine.Quitting = true;
    }
}

/* Screen */
public static class Screen
{
    public static int width = 800, height = 480;
    public static bool autorotateToLandscapeLeft, autorotateToLandscapeRight, autorotateToPortrait, autorotateToPortraitUpsideDown;
    public static ScreenOrientation orientation;
}

/* PlayerPrefs */
public static class PlayerPrefs
{
    private const string FileName = "PlayerPrefs.txt";
    private static Dictionary<string, int> Values;

    // Read from the working folder on first use.
    private static Dictionary<string, int> Store
    {
        get
        {
            if (Values == null)
                Values = File.Exists(FileName) ? File.ReadAllLines(FileName).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1])) : new Dictionary<string, int>();
            return Values;
        }
    }

    /* GetInt */
    public static int GetInt(string key)
    {
        int value;
        Store.TryGetValue(key, out value);
        return value;
    }

    /* SetInt */
    public static void SetInt(string key, int value)
    {
        Store[key] = value;
    }

    /* Save */
    public static void Save()
    {
        File.WriteAllLines(FileName, Store.Select(p => p.Key + "=" + p.Value));
    }
}

/* Resources */
public static class Resources
{
    /* Load */
    public static Object Load(string path)
    {
        return Load<Object>(path);
    }

    /* Load */
    public static T Load<T>(string path) where T : Object
    {
        Object asset;
        if (Engine.Assets.TryGetValue(path, out asset))
            return asset as T;
        // A missing folder makes Directory.GetFiles throw here, where Unity's Resources.Load
        // returns null.
        return Directory.GetFiles(Folder(Path.GetDirectoryName(path)), Path.GetFileName(path) + ".*").Select(Read<T>).FirstOrDefault(a => a != null);
    }

    /* LoadAll */
    public static T[] LoadAll<T>(string path) where T : Object
    {
        return Directory.GetFiles(Folder(path)).OrderBy(f => f, StringComparer.Ordinal).Select(Read<T>).ToArray();
    }

    /* Folder */
    private static string Folder(string path)
    {
        return Path.Combine(AppContext.BaseDirectory, "Resources", path);
    }

    // A .wav file is an AudioClip; a .png file is a Sprite or a Texture2D of the PNG's size.
    private static T Read<T>(string file) where T : Object
    {
        string name = Path.GetFileNameWithoutExtension(file);
        if (file.EndsWith(".wav"))
            return new AudioClip { name = name } as T;
        if (typeof(T) == typeof(Sprite))
            return new Sprite { name = name } as T;
        byte[] png = File.ReadAllBytes(file);
        // Width and height are read from the PNG header (IHDR, at bytes 16 and 20), but no pixels
        // are decoded, so every pixel is transparent black, unlike a texture Unity loads.
        return new Texture2D(BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(16)), BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(20))) { name = name } as T;
    }
}

public class Sprite : Object { }

public class AudioClip : Object { }

/* Texture2D */
public class Texture2D : Object
{
    public int width, height;
    private Color[] Pixels;

    public Texture2D(int width, int height)
    {
        this.width = width;
        this.height = height;
        Pixels = new Color[width * height];
    }

    public void SetPixel(int x, int y, Color color) { Pixels[y * width + x] = color; }
    public Color GetPixel(int x, int y) { return Pixels[y * width + x]; }
    public void Apply() { }
}

/* GUIContent */
public class GUIContent
{
    public string text;
    public Texture2D image;

    public GUIContent(string text) { this.text = text; }
    public GUIContent(Texture2D image) { this.image = image; }
}

public class GUIStyleState
{
    public Texture2D background;
}

/* GUIStyle */
public class GUIStyle
{
    public int fontSize;
    public GUIStyleState normal = new GUIStyleState();

    public GUIStyle()
    {
    }

    public GUIStyle(GUIStyle other)
    {
        fontSize = other.fontSize;
        normal.background = other.normal.background;
    }

    // A texture's own size; for text, half the font size a letter and the font size high.
    public Vector2 CalcSize(GUIContent content)
    {
        if (content.image != null)
            return new Vector2(content.image.width, content.image.height);
        return new Vector2(content.text.Length * fontSize / 2f, fontSize);
    }
}

public class GUISkin : Object
{
    public GUIStyle label = new GUIStyle(), box = new GUIStyle();
}

// What GUI drew in a frame: a label's text or texture name, or a box with its background.
public record Drawing(Rect Rect, string What, Color Color, Texture2D Background);

/* GUI */
public static class GUI
{
    public static GUISkin skin = new GUISkin();
    public static Color color = new Color(1, 1, 1, 1);

    /* Label */
    public static void Label(Rect position, GUIContent content, GUIStyle style)
    {
        Engine.Drawn.Add(new Drawing(position, content.text ?? content.image?.name, color, null));
    }

    /* Box */
    public static void Box(Rect position, string text, GUIStyle style)
    {
        Engine.Drawn.Add(new Drawing(position, text, color, style.normal.background));
    }
}

/* Camera */
public class Camera : Behaviour
{
    public float orthographicSize;

    public float aspect { get { return (float)Screen.width / Screen.height; } }
    /// <summary>
    /// Unity picks the enabled camera tagged MainCamera. This stub takes the first object in the
    /// scene that has any Camera.
    /// </summary>
    public static Camera main { get { return Engine.Scene.Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null); } }
}

/* AnimatorStateInfo */
public struct AnimatorStateInfo
{
    private int Hash;

    public AnimatorStateInfo(int hash) { Hash = hash; }

    public bool IsName(string name) { return Animator.StringToHash(name) == Hash; }
}

/* Animator */
// In state "Idle" while no bool parameter is set, else in the state named after the one set.
public class Animator : Behaviour
{
    public float speed = 1;
    private int SetBoolId;

    /// <summary>
    /// string.GetHashCode changes between runs in .NET, so these ids are not stable across
    /// processes as Unity's hashes are.
    /// </summary>
    public static int StringToHash(string name) { return name.GetHashCode(); }

    /* SetBool */
    public void SetBool(int id, bool value)
    {
        if (value)
            SetBoolId = id;
        else if (SetBoolId == id)
            SetBoolId = 0;
    }

    /* GetCurrentAnimatorStateInfo */
    public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
    {
        return new AnimatorStateInfo(SetBoolId == 0 ? StringToHash("Idle") : SetBoolId);
    }
}

/* AudioSource */
public class AudioSource : Behaviour
{
    public AudioClip clip;

    /// <summary>
    /// No sound plays. Each call prints "play" and the clip name, which the tests look for.
    /// </summary>
    public void Play() { Console.WriteLine("play " + clip?.name); }
}

public class SpriteRenderer : Component
{
    public Sprite sprite;
    public Color color = new Color(1, 1, 1, 1);
}

public class Collider2D : Behaviour
{
    public bool isTrigger;
}

public class CircleCollider2D : Collider2D
{
    public float radius = 0.5f;
}

public class BoxCollider2D : Collider2D
{
    public Vector2 center;
    public Vector2 size = new Vector2(1, 1);
}

public class Rigidbody2D : Component
{
    public Vector2 velocity;
    public float drag;
}

public class Collision2D
{
    public GameObject gameObject;
}
