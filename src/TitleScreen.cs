using System;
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

	public TitleScreen()
	{
	}

	private void Start()
	{
		Ads.Initialize();
		this.SceneLoadTime = Time.fixedTime;
		this.credits = (Texture2D)Resources.Load<Texture2D>("solvazo");
		this.logo = (Texture2D)Resources.Load<Texture2D>("logo");
		this.playButtonDown = (Texture2D)Resources.Load<Texture2D>("play_down");
		this.playButtonUp = (Texture2D)Resources.Load<Texture2D>("play");
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Application.Quit();
		}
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
			// A press must begin inside the button; pressing outside then dragging in does not
			// count.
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
		GUIDrawer gUIDrawer = new GUIDrawer(new Rect(0f, 0f, (float)Screen.width, (float)Screen.height));
		float fixedTime = Time.fixedTime - this.SceneLoadTime;
		if (fixedTime >= 3f)
		{
			// The logo fades in from 3 s to 4 s, then stays opaque.
			gUIDrawer.Add(this.logo, (fixedTime < 4f ? fixedTime - 3f : 1f));
		}
		else
		{
			// The credits stay fully opaque until 2 s, then fade out over one second, e.g. 2.5 s
			// gives alpha 0.5.
			gUIDrawer.Add(this.credits, (fixedTime <= 2f ? 1f : 1f - (fixedTime - 2f)));
		}
		gUIDrawer.Add((this.ButtonPressed ? this.playButtonDown : this.playButtonUp), 1f);
		gUIDrawer.Add(string.Concat("High score: ", PlayerPrefs.GetInt("HighScore")), 1f);
		// Only the second drawn rect is kept as the play button's hit area; reordering the Add
		// calls would move the hit area.
		this.PlayRect = gUIDrawer.Draw()[1];
		// GUI rects count y from the top, but Input.mousePosition counts from the bottom, so the
		// rect is flipped vertically to match.
		this.PlayRect.position = new Vector2(this.PlayRect.position.x, (float)Screen.height - this.PlayRect.yMax);
	}
}
