/*
 * Runs one round of the game: a three-second countdown that Goal refills on each score, puck
 * spawning and shooting on mouse clicks, and a game-over screen that saves the high score. Score
 * and Timer are static so Goal and Obstacle can read and change them directly. Update drives the
 * round and freezes time at game over. OnGUI draws either a colour-shifting timer bar with the
 * score or the game-over overlay through GUIDrawer. A click on the game-over screen returns to the
 * "title" scene by way of Ads.
 */
using UnityEngine;

/* Game */
public class Game : MonoBehaviour
{
    public const float FullTimer = 3.0f;
    public static float Timer = FullTimer;
    
    public static int Score;
    public static int HighScore;
    /// <summary>
    /// Set only when this round beats the stored best; picks the game-over sound and adds the extra
    /// overlay texture.
    /// </summary>
    private bool NewHighScore;
    
    /// <summary>
    /// Holds 256 box styles whose 1x1 backgrounds run from red at index 0 to green at 255, indexed
    /// by the fraction of time left.
    /// </summary>
    private GUIStyle[] TimerStyle;
    
    private bool GameOver;
    private Animator MyAnimator;
    private int ShootId;
    
    private Texture2D GameOverTexture;
    private Texture2D NewHighScoreTexture;
    
    /* NextPuck */
    private GameObject NextPuck;
    
    /* Start */
    private void Start()
    {
        // PlayerPrefs.GetInt returns 0 when no high score has been saved yet.
        HighScore = PlayerPrefs.GetInt("HighScore");
        Score = 0;
        // Static values outlive scene loads, so they are reset at the start of each round.
        Timer = FullTimer;
        
        MyAnimator = GetComponent<Animator>();
        ShootId = Animator.StringToHash("Shoot");
        
        GameOverTexture = Resources.Load<Texture2D>("gameover");
        NewHighScoreTexture = Resources.Load<Texture2D>("newhighscore");
    }
    
    /* Update */
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
            Application.Quit();
        
        if (GameOver)
        {
            if (Input.GetMouseButtonDown(0))
                Ads.SceneTransition("title");
        }
        else
        {
            Timer -= Time.deltaTime;
            
            if (Timer <= 0)
            {
                if (Score > HighScore)
                {
                    NewHighScore = true;
                    HighScore = Score;
                    PlayerPrefs.SetInt("HighScore", HighScore);
                    PlayerPrefs.Save();
                }
                GameOver = true;
                // With timeScale at 0, Time.deltaTime is 0, so the timer and the obstacle movement
                // stop until Ads.LoadScene sets it back to 1.
                Time.timeScale = 0.0f;
                
                GameObject obj = new GameObject();
                AudioSource source = obj.AddComponent<AudioSource>();
                source.clip = Resources.Load<AudioClip>(NewHighScore ? "newhighscore" : "gameover");
                source.Play();
            }
            
            if (NextPuck == null)
            {
                // Spawns a new puck only after the previous one has been shot and the animator's
                // base layer is back in its "Idle" state.
                if (MyAnimator.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
                    NextPuck = Instantiate(Resources.Load("kiekko")) as GameObject;
            }
			
            if (Input.GetMouseButtonDown(0))
            {
                // A click with no puck ready does nothing; Shoot stays true only until the first
                // frame with no click.
                if (NextPuck != null)
                {
                    audio.Play();
                    MyAnimator.SetBool(ShootId, true);
                    NextPuck.GetComponent<Puck>().Shoot();
                    NextPuck = null;
                }
            }
            else
                MyAnimator.SetBool(ShootId, false);
        }
    }
    
    /* OnGUI */
    private void OnGUI()
    {
        Rect wholeScreen = new Rect(0, 0, Screen.width, Screen.height);
        
        if (TimerStyle == null) //generate style on demand (after GUI.skin is updated)
        {
            TimerStyle = new GUIStyle[256];
            for (int i = 0; i < 256; i++)
            {
                TimerStyle[i] = new GUIStyle(GUI.skin.box);
                Texture2D img = new Texture2D(1,1);
                img.SetPixel(0, 0, new Color32((byte)(255-i), (byte)i, 0, 255));
                img.Apply();
                TimerStyle[i].normal.background = img;
            }
        }
        
        if (GameOver)
        {
            GUIDrawer overlay = new GUIDrawer(new Rect(0, 0, Screen.width, Screen.height));
            overlay.Add(GameOverTexture);
            overlay.Add("Score: " + Score);
            if (NewHighScore)
                overlay.Add(NewHighScoreTexture);
            overlay.Draw();
        }
        else
        {
            // Maps time left to a style index, e.g. 1.5 of 3 seconds gives 127, about half red and
            // half green, with the bar half the screen wide; negative time is not drawn.
            int barTimer = (int)(255.0f * Timer / FullTimer);
            if (barTimer >= 0 && barTimer < TimerStyle.Length)
                GUI.Box(new Rect(0, 0, Screen.width * Timer / FullTimer, 20), string.Empty, TimerStyle[barTimer]);
            
            // Places the score below the 20-pixel timer bar.
            wholeScreen.yMin = 20;
            
            GUIDrawer scoreBoard = new GUIDrawer(wholeScreen);
            scoreBoard.Add(string.Empty + Score);
            scoreBoard.Draw();
        }
    }
}
