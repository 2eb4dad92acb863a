/*
 * xUnit tests play the example's title and rink levels frame by frame through Engine.Step and
 * Engine.Run, feeding mouse and key input through the static Input flags. They check the GUI
 * drawings of the last frame, the scene, the lines the stubs print and the static state of Game,
 * Time and PlayerPrefs. Because the engine, Game and PlayerPrefs are all static, test
 * parallelization is turned off for the assembly. The constructor also resets that shared state
 * before each test. Most tests load a level and step once, so each script's Start has run and the
 * frame has drawn before anything is checked.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/* JobTests */
// One test a job of shared/JOBS.md, then the rules they rest on, played in the example's levels.
public class JobTests
{
    private const string Rink = "slappypuck";
    private readonly StringWriter Output = new StringWriter();

    public JobTests()
    {
        // Each test gets a fresh writer, so the "play", "ad" and "quit" lines checked by Contains
        // come only from that test.
        Console.SetOut(Output);
        Levels.Register();
        Screen.width = 800;
        Screen.height = 480;
        Time.timeScale = 1;
        // The ad test relies on time counted from a known start, so fixedTime goes back to zero.
        Time.fixedTime = 0;
        Engine.Quitting = false;
        // Both the saved value and the copy held by Game are cleared, so a best score left by an
        // earlier test cannot change the game-over checks.
        PlayerPrefs.SetInt("HighScore", 0);
        Game.HighScore = 0;
    }

    /// <summary>
    /// Engine.Drawn is cleared before each frame's OnGUI, so this searches only the latest frame.
    /// It gives null when nothing with that text or texture name was drawn.
    /// </summary>
    private static Drawing Drawn(string what) { return Engine.Drawn.LastOrDefault(d => d.What == what); }
    private static bool InScene<T>() where T : Component { return Engine.Scene.Any(o => o.GetComponent<T>() != null); }

    private static void Mouse(float x, float y, bool down)
    {
        Input.mousePosition = new Vector3(x, y, 0);
        Input.ButtonDown = down;
        Input.ButtonUp = !down;
        // The flags hold for this one step only; Engine.Step clears them at its end.
        Engine.Step();
    }

    private static void Click()
    {
        // (400, 240) is the centre of the default 800 x 480 screen, away from any button.
        Mouse(400, 240, true);
        Mouse(400, 240, false);
    }

    // The play button's centre, counted from the bottom left as the mouse is.
    private static Vector2 LoadTitleAndFindPlay()
    {
        Engine.Load("title");
        Engine.Step();
        Rect play = Drawn("play").Rect;
        // GUI rects count y down from the top while the mouse counts up from the bottom, so y is
        // flipped against Screen.height.
        return new Vector2(play.x + play.width / 2, Screen.height - play.y - play.height / 2);
    }

    // Loads the game with no obstacles in the way.
    private static void LoadClearRink()
    {
        Engine.Load(Rink);
        Engine.Step();
        // Removing obstacles after the first step leaves them out of Update and of the physics.
        // Their Start has already run.
        Engine.Scene.RemoveAll(o => o.GetComponent<Obstacle>() != null);
    }

    private static void PlayToGameOver(int score)
    {
        Time.timeScale = 1;
        Engine.Load(Rink);
        Engine.Step();
        Game.Score = score;
        // No shot is taken, so a full timer's worth of frames lets the time run out. The score is
        // set directly instead of earned.
        Engine.Run(Game.FullTimer);
    }

    [Fact]
    public void TitleFadesCreditsIntoLogoAboveButtonAndBestScore()
    {
        PlayerPrefs.SetInt("HighScore", 7);
        Engine.Load("title");
        Engine.Run(2.5f);
        // The last argument is a precision of one decimal, so an alpha from 0.45 to 0.55 passes.
        Assert.Equal(0.5f, Drawn("solvazo").Color.a, 1);
        Engine.Run(1);
        Assert.Equal(0.5f, Drawn("logo").Color.a, 1);
        Assert.NotNull(Drawn("play"));
        Assert.NotNull(Drawn("High score: 7"));
    }

    [Fact]
    public void ClickOnPlayLoadsTheGame()
    {
        Vector2 play = LoadTitleAndFindPlay();
        Mouse(play.x, play.y, true);
        Assert.NotNull(Drawn("play_down"));
        Mouse(play.x, play.y, false);
        Assert.True(InScene<Game>());
    }

    [Fact]
    public void PlayNeedsPressAndReleaseOnButton()
    {
        Vector2 play = LoadTitleAndFindPlay();
        Mouse(play.x, play.y, true);
        // Pressing on the button and releasing elsewhere, then pressing elsewhere and releasing on
        // it, must both fail to start the game.
        Mouse(10, 10, false);
        Mouse(10, 10, true);
        Mouse(play.x, play.y, false);
        Engine.Step();
        Assert.False(InScene<Game>());
    }

    [Fact]
    public void EscapeQuitsTitleAndGame()
    {
        foreach (string level in new[] { "title", Rink })
        {
            Engine.Load(level);
            // Escape on one level sets Quitting, so it is cleared before the next level is
            // checked.
            Engine.Quitting = false;
            Input.Key = KeyCode.Escape;
            Engine.Step();
            Assert.True(Engine.Quitting);
        }
    }

    [Fact]
    public void TitleSetsUpAds()
    {
        // Clearing the zones and the handler first shows that loading the title sets them up
        // again.
        AdColony.Configure("", "", new string[0]);
        AdColony.OnVideoFinished = null;
        Engine.Load("title");
        Engine.Step();
        Assert.NotNull(GameObject.Find("AdmobVNTISObject(Clone)"));
        Assert.True(AdColony.IsVideoAvailable("YOUR_ADCOLONY_ZONE_ID"));
        Assert.NotNull(AdColony.OnVideoFinished);
    }

    [Fact]
    public void ClickShootsPuckTowardsGoalMouth()
    {
        Engine.Load(Rink);
        Engine.Step();
        GameObject puck = GameObject.Find("kiekko(Clone)");
        Assert.Equal(-37, puck.transform.position.x);
        Mouse(400, 240, true);
        Vector2 velocity = puck.GetComponent<Rigidbody2D>().velocity;
        Assert.Equal(150, velocity.magnitude, 1);
        // The mouth's aim points are 67 units right of the puck and 10 above or below it.
        Assert.InRange(velocity.y / velocity.x, -10f / 67, 10f / 67);
        Assert.Contains("play shot", Output.ToString());
        Assert.True(GameObject.Find("Shooter").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Shoot"));
        Mouse(400, 240, false);
        Engine.Step();
        Assert.Equal(2, Engine.Scene.Count(o => o.GetComponent<Puck>() != null));
        // A goal box set 20 units up by its centre takes the aim points with it.
        GameObject.Find("Goal").GetComponent<BoxCollider2D>().center = new Vector2(0, 20);
        puck = Engine.Scene.Last(o => o.GetComponent<Puck>() != null);
        Mouse(400, 240, true);
        velocity = puck.GetComponent<Rigidbody2D>().velocity;
        Assert.InRange(velocity.y / velocity.x, 8f / 67, 30f / 67);
    }

    [Fact]
    public void PuckInGoalScoresAndRefillsTimer()
    {
        LoadClearRink();
        Click();
        // 1.5 s is 75 frames. The puck starts at 150 units/s, and drag 2 leaves 0.96 of its speed
        // each frame. It travels 3 × (1 − 0.96^n) / 0.04 units in n frames, so reaching the net's
        // edge at x = 28 (65 units away) takes about 50 frames.
        Engine.Run(1.5f);
        Assert.Equal(1, Game.Score);
        Assert.InRange(Game.Timer, 2, Game.FullTimer);
        Assert.Contains("play goal", Output.ToString());
    }

    [Fact]
    public void ObstaclesRunToTheirMirroredStart()
    {
        UnityEngine.Random.seed = 3;
        Engine.Load(Rink);
        // With the camera at y = 5, the start y = 20 mirrored about it is −10, the low end this
        // test expects.
        GameObject.Find("Main Camera").transform.position = new Vector3(0, 5, -10);
        Transform obstacle = GameObject.Find("Obstacle0").transform;
        float low = 0, high = 0;
        // 250 frames is 5 seconds. The fixed seed keeps the random choices the same on each run.
        for (int i = 0; i < 250; i++)
        {
            Engine.Step();
            low = Math.Min(low, obstacle.position.y);
            high = Math.Max(high, obstacle.position.y);
        }
        Assert.InRange(low, -11, -9);
        Assert.InRange(high, 19, 21);
        Assert.StartsWith("obstacle", obstacle.GetComponent<SpriteRenderer>().sprite.name);
    }

    [Fact]
    public void PuckHittingObstacleMakesItScreamAndBounces()
    {
        Engine.Load(Rink);
        Engine.Step();
        GameObject puck = GameObject.Find("kiekko(Clone)");
        Transform obstacle = GameObject.Find("Obstacle1").transform;
        Click();
        // The obstacle's half width of 2 plus the puck's radius of 2 is 4, so at 5 units the two
        // do not touch yet. The next step moves the puck about 3 units and they meet. The box
        // normal is then (−1, 0), so reflecting the velocity off it turns x negative.
        obstacle.position = new Vector3(puck.transform.position.x + 5, puck.transform.position.y, 0);
        Engine.Step();
        Assert.EndsWith("_scream", obstacle.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Contains("play hit", Output.ToString());
        Assert.True(puck.GetComponent<Puck>().Collided);
        Assert.True(puck.GetComponent<Rigidbody2D>().velocity.x < 0);
    }

    [Fact]
    public void ObstaclesSpeedUpToTwentyFivePointsAndResetForNewGame()
    {
        Engine.Load(Rink);
        Engine.Step();
        Animator animator = GameObject.Find("Obstacle0").GetComponent<Animator>();
        Game.Score = 30;
        Engine.Step();
        // Even at a score of 30 the speed stays 1.05 to the 25th power, as if the score were
        // capped at 25.
        Assert.Equal(Math.Pow(1.05, 25), animator.speed, 3);
        Game.Score = 0;
        Engine.Step();
        Assert.Equal(1, animator.speed);
    }

    [Fact]
    public void SlowPuckFadesOutAndIsDestroyed()
    {
        LoadClearRink();
        GameObject puck = GameObject.Find("kiekko(Clone)");
        Click();
        // Keeping the timer full stops the game from ending while the puck slows below speed 1.
        while (puck.GetComponent<Rigidbody2D>().velocity.magnitude >= 1)
        {
            Game.Timer = Game.FullTimer;
            Engine.Step();
        }
        Engine.Run(0.5f);
        // Half a second after the puck slows, its alpha is about 0.5. After 0.6 s more the puck is
        // out of the scene.
        Assert.Equal(0.5f, puck.GetComponent<SpriteRenderer>().color.a, 1);
        Game.Timer = Game.FullTimer;
        Engine.Run(0.6f);
        Assert.DoesNotContain(puck, Engine.Scene);
    }

    [Fact]
    public void TimerBarAndScoreShowAtTop()
    {
        Engine.Load(Rink);
        Engine.Step();
        Drawing bar = Engine.Drawn.First();
        // The bar is the first drawing of the frame, and its width is the screen width times the
        // share of time left.
        Assert.Equal(800 * Game.Timer / Game.FullTimer, bar.Rect.width, 3);
        Assert.Equal(20, bar.Rect.height);
        Assert.NotNull(Drawn("0"));
    }

    [Fact]
    public void TimerBarTurnsFromGreenToRed()
    {
        Engine.Load(Rink);
        foreach (float timer in new[] { 3.02f, 1.52f, 0.06f })
        {
            Game.Timer = timer;
            Engine.Step();
            Color colour = Engine.Drawn.First().Background.GetPixel(0, 0);
            // The test expects green to be the truncated 255ths of time left, and red the rest of
            // 1.
            int index = (int)(255 * Game.Timer / Game.FullTimer);
            Assert.Equal(index / 255f, colour.g, 3);
            Assert.Equal(1 - index / 255f, colour.r, 3);
        }
    }

    [Fact]
    public void GameOverSavesBeatenBestScore()
    {
        PlayToGameOver(5);
        // A time scale of 0 freezes Time.deltaTime at game over.
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(5, PlayerPrefs.GetInt("HighScore"));
        Assert.Contains("play newhighscore", Output.ToString());
        Assert.NotNull(Drawn("gameover"));
        Assert.NotNull(Drawn("Score: 5"));
        Assert.NotNull(Drawn("newhighscore"));
    }

    [Fact]
    public void GameOverKeepsBestScoreUnlessBeaten()
    {
        PlayerPrefs.SetInt("HighScore", 5);
        // A score equal to the best one is not a new best, so neither 4 nor 5 is saved or shown as
        // new.
        foreach (int score in new[] { 4, 5 })
        {
            PlayToGameOver(score);
            Assert.Equal(5, PlayerPrefs.GetInt("HighScore"));
            Assert.Null(Drawn("newhighscore"));
        }
        Assert.Contains("play gameover", Output.ToString());
    }

    [Fact]
    public void ClickAfterGameOverReturnsToTitle()
    {
        PlayToGameOver(0);
        Click();
        Assert.True(InScene<TitleScreen>());
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void AdShowsOnlyOnceTwoMinutesHavePassed()
    {
        // Starting at 1000 s counts as more than two minutes since the last ad. The second game
        // follows only seconds later, so it must show none.
        Time.fixedTime = 1000;
        PlayToGameOver(0);
        Click();
        Assert.Contains("ad YOUR_ADCOLONY_ZONE_ID", Output.ToString());
        Assert.True(InScene<TitleScreen>());
        Output.GetStringBuilder().Clear();
        PlayToGameOver(0);
        Click();
        Assert.DoesNotContain("ad ", Output.ToString());
        Assert.True(InScene<TitleScreen>());
    }

    [Fact]
    public void GuiStackFitsTheLargestCentredSquare()
    {
        Engine.Load("title");
        Engine.Step();
        // 512 x 256 credits above a 256 x 128 button and a label: scaled by 480/512 in the
        // 480 x 480 square from x = 160.
        Assert.Equal(new Rect(160, 45, 480, 240), Drawn("solvazo").Rect);
        Screen.width = 480;
        Screen.height = 800;
        Engine.Step();
        // In portrait 480 x 800 the square runs from y = 160, so the same stack moves to x = 0 and
        // y = 45 + 160 = 205.
        Assert.Equal(new Rect(0, 205, 480, 240), Drawn("solvazo").Rect);
    }

    [Fact]
    public void CameraShowsSetWidthInLandscape()
    {
        Engine.Load("title");
        Engine.Step();
        // The camera keeps a half width of 50: 50 / (800/480) = 30, and at 1024 x 768, 50 / (4/3)
        // = 37.5.
        Assert.Equal(30, Camera.main.orthographicSize, 3);
        Screen.width = 1024;
        Screen.height = 768;
        Engine.Step();
        Assert.Equal(37.5f, Camera.main.orthographicSize, 3);
        Assert.Equal(ScreenOrientation.AutoRotation, Screen.orientation);
        Assert.True(Screen.autorotateToLandscapeLeft && Screen.autorotateToLandscapeRight);
        Assert.False(Screen.autorotateToPortrait || Screen.autorotateToPortraitUpsideDown);
    }
}
