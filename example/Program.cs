// The start: does the engine's part, building the game's levels and playing them from commands
// typed one a line (see the README).
using System;
using System.Globalization;
using UnityEngine;

// Register must come first, because Load looks the level up in Engine.Levels and would fail on a
// name that is not there.
Levels.Register();
Engine.Load("title");
string line;
// Input ends the loop at end of input, or when a script has set Engine.Quitting, for example after
// an escape command.
while (!Engine.Quitting && (line = Console.ReadLine()) != null)
{
    // Extra spaces give no empty words. A blank line gives an empty array, which the switch turns
    // into "" and reports as unknown.
    string[] word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    try
    {
        switch (word.Length == 0 ? "" : word[0])
        {
            case "wait":
                // Engine.Run rounds the seconds to whole 0.02 s frames, so "wait 1.5" steps 75
                // frames. The invariant culture makes "1.5" parse whatever the machine's locale.
                Engine.Run(float.Parse(word[1], CultureInfo.InvariantCulture));
                break;
            case "down":
            case "up":
                // A press or release lasts exactly one frame, because Engine.Step clears both
                // button flags after it.
                Input.mousePosition = new Vector3(float.Parse(word[1], CultureInfo.InvariantCulture), float.Parse(word[2], CultureInfo.InvariantCulture), 0);
                Input.ButtonDown = word[0] == "down";
                Input.ButtonUp = word[0] == "up";
                Engine.Step();
                break;
            case "escape":
                // Like the button flags, the key is cleared after the one frame it is seen in.
                Input.Key = KeyCode.Escape;
                Engine.Step();
                break;
            case "show":
                Levels.Show();
                break;
            default:
                Console.WriteLine("unknown command: " + line);
                break;
        }
    }
    catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
    {
        // Only a missing argument (IndexOutOfRangeException) or a number that will not parse
        // (FormatException) lands here; any other exception still ends the program.
        Console.WriteLine("unknown command: " + line);
    }
}

/* Levels */
// The levels as their scenes hold them, built in code, and the assets that the scripts load.
public static class Levels
{
    /* Register */
    public static void Register()
    {
        // Application.LoadLevel only stores the name, and the next Engine.Step calls the builder
        // stored here.
        Engine.Levels["title"] = Title;
        Engine.Levels["slappypuck"] = Rink;

        // The GameObject constructor puts the puck into the current scene, and Engine.Register
        // takes it out again, so it stays only as an asset for scripts to copy.
        GameObject puck = new GameObject("kiekko");
        puck.transform.position = new Vector3(-37, 0, 0);
        puck.AddComponent<SpriteRenderer>();
        puck.AddComponent<CircleCollider2D>().radius = 2;
        puck.AddComponent<Rigidbody2D>().drag = 2;
        puck.AddComponent<Puck>();
        Engine.Register("kiekko", puck);
        // Stands in for the ad plug-in's prefab: an empty object.
        Engine.Register("AdmobVNTISObject", new GameObject("AdmobVNTISObject"));
        // The scripts load this skin, so labels drawn with it use font size 32.
        GUISkin skin = new GUISkin();
        skin.label.fontSize = 32;
        Engine.Register("GUISkin", skin);
    }

    /* AddCamera */
    private static void AddCamera()
    {
        GameObject camera = new GameObject("Main Camera");
        camera.transform.position = new Vector3(0, 0, -10);
        camera.AddComponent<Camera>();
        // At 800 x 480 the tests expect an orthographic size of 30, which is a half width of 30 ×
        // 800/480 = 50.
        camera.AddComponent<ScreenTilt>().OrthographicWidth = 50;
    }

    /* Title */
    private static void Title()
    {
        AddCamera();
        new GameObject("Title").AddComponent<TitleScreen>();
    }

    /* Rink */
    // The shooter on the left, the goal's mouth 67 units to the right of the puck, and three
    // obstacles running up and down between them.
    private static void Rink()
    {
        AddCamera();
        GameObject shooter = new GameObject("Shooter");
        shooter.transform.position = new Vector3(-40, 0, 0);
        shooter.AddComponent<Animator>();
        shooter.AddComponent<AudioSource>().clip = Resources.Load<AudioClip>("shot");
        shooter.AddComponent<Game>();

        GameObject goal = new GameObject("Goal");
        goal.transform.position = new Vector3(35, 0, 0);
        BoxCollider2D net = goal.AddComponent<BoxCollider2D>();
        // The net is a trigger, so a puck entering it gets OnTriggerEnter2D and keeps its speed
        // instead of bouncing. Its left edge is at x = 30.
        net.size = new Vector2(10, 24);
        net.isTrigger = true;
        goal.AddComponent<AudioSource>().clip = Resources.Load<AudioClip>("goal");
        goal.AddComponent<Goal>();

        for (int i = 0; i < 3; i++)
        {
            GameObject obstacle = new GameObject("Obstacle" + i);
            // Obstacles stand at x = -15, 0 and 15, the middle one at y = -20 and the outer two at
            // y = 20.
            obstacle.transform.position = new Vector3(-15 + 15 * i, i == 1 ? -20 : 20, 0);
            obstacle.AddComponent<SpriteRenderer>();
            obstacle.AddComponent<Animator>();
            obstacle.AddComponent<AudioSource>();
            obstacle.AddComponent<BoxCollider2D>().size = new Vector2(4, 6);
            obstacle.AddComponent<Obstacle>();
        }
    }

    /* Show */
    // Prints what the last frame drew, each object in the scene with its sprite, and the camera.
    public static void Show()
    {
        foreach (Drawing d in Engine.Drawn)
        {
            // A box with a background texture is reported by the colour of its first pixel. A
            // label has no background, so its GUI colour is used.
            Color colour = d.Background == null ? d.Color : d.Background.GetPixel(0, 0);
            Console.WriteLine(FormattableString.Invariant($"gui {d.What} at {d.Rect.x:0},{d.Rect.y:0} size {d.Rect.width:0}x{d.Rect.height:0} alpha {d.Color.a:0.##} colour {colour.r * 255:0},{colour.g * 255:0},{colour.b * 255:0}"));
        }
        foreach (GameObject obj in Engine.Scene)
        {
            SpriteRenderer renderer = obj.GetComponent<SpriteRenderer>();
            // An object without a SpriteRenderer gets no sprite part. One whose renderer has no
            // sprite prints an empty name.
            Console.WriteLine(FormattableString.Invariant($"object {obj.name} at {obj.transform.position.x:0.#},{obj.transform.position.y:0.#}") + (renderer == null ? "" : FormattableString.Invariant($" sprite {renderer.sprite?.name} alpha {renderer.color.a:0.##}")));
        }
        Camera camera = Camera.main;
        Console.WriteLine(FormattableString.Invariant($"camera size {camera.orthographicSize:0.##} half width {camera.orthographicSize * camera.aspect:0.##} on {Screen.width}x{Screen.height}, orientation {Screen.orientation}"));
    }
}
