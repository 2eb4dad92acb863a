/*
 * Shows a title screen with a credits image that fades out, then a logo that fades in, a play
 * button and the stored high score. It loads the "slappypuck" scene when a click that started on
 * the button is released over it. OnGUI stores the button's rectangle, and Update uses it for hit
 * testing on the next frame.
 */
using UnityEngine;

public class TitleScreen : MonoBehaviour
{
	private Texture2D credits;

	private Texture2D logo;

	private Texture2D playButtonDown;

	private Texture2D playButtonUp;

	private bool ButtonFocused;

	private bool ButtonPressed;

	private float SceneLoadTime;

	private GUIStyle TextStyle;

	private Rect PlayRect;

	private void Start()
	{
		Ads.Initialize();
		this.SceneLoadTime = Time.fixedTime;
		this.credits = Resources.Load<Texture2D>("solvazo");
		this.logo = Resources.Load<Texture2D>("logo");
		this.playButtonDown = Resources.Load<Texture2D>("play_down");
		this.playButtonUp = Resources.Load<Texture2D>("play");
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Application.Quit();
		}
		// PlayRect stays at its default zero rectangle until the first OnGUI pass sets it.
		if (!this.PlayRect.Contains(Input.mousePosition))
		{
			this.ButtonPressed = false;
		}
		else
		{
			if (Input.GetMouseButtonDown(0))
			{
				this.ButtonFocused = true;
			}
			// Dragging onto the button with the mouse already held doesn't press it, because focus
			// is only set by a press that starts inside.
			this.ButtonPressed = this.ButtonFocused;
			if (Input.GetMouseButtonUp(0) && this.ButtonPressed)
			{
				Application.LoadLevel("slappypuck");
			}
		}
		if (Input.GetMouseButtonUp(0))
		{
			this.ButtonPressed = this.ButtonFocused = false;
		}
	}

	private void OnGUI()
	{
		GUIDrawer drawer = new GUIDrawer(new Rect(0f, 0f, Screen.width, Screen.height));
		float timeSinceLoad = Time.fixedTime - this.SceneLoadTime;
		// Example: at 2.5 s the credits are drawn at 0.5 alpha, and at 3.5 s the logo is drawn at
		// 0.5.
		if (timeSinceLoad >= 3f)
		{
			drawer.Add(this.logo, timeSinceLoad < 4f ? timeSinceLoad - 3f : 1f);
		}
		else
		{
			drawer.Add(this.credits, timeSinceLoad <= 2f ? 1f : 1f - (timeSinceLoad - 2f));
		}
		drawer.Add(this.ButtonPressed ? this.playButtonDown : this.playButtonUp, 1f);
		drawer.Add("High score: " + PlayerPrefs.GetInt("HighScore"), 1f);
		// Element 1 is taken as the play button's rectangle.
		this.PlayRect = drawer.Draw()[1];
		// Flips y because GUI coordinates count from the top, while Input.mousePosition counts
		// from the bottom.
		this.PlayRect.position = new Vector2(this.PlayRect.position.x, Screen.height - this.PlayRect.yMax);
	}
}
