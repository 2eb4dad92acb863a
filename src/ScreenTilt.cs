/*
 * Keeps the camera's horizontal extent fixed at any aspect ratio and limits the screen to the two
 * landscape orientations. Setting OrthographicWidth recomputes orthographicSize, and so does every
 * frame, in the editor too. On the first Start in the process, the orientation snaps to the
 * device's current landscape side before auto-rotation is allowed.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ScreenTilt : MonoBehaviour
{
    [SerializeField]
    private float                   orthographicWidth;
    public  float                   OrthographicWidth
    {
        get { return orthographicWidth; }
        set { orthographicWidth = value; RefreshOrthographicSize(); }
    }
    
    /// <summary>
    /// Static, so it keeps its value across scene loads.
    /// </summary>
    private static bool OnlyOnce;
    
    // Update the camera orthographic size to show the width specified.
    private void RefreshOrthographicSize()
    {
        // orthographicSize is half the view height; dividing by aspect makes the half-width equal
        // OrthographicWidth, e.g. 10 at 16:9 gives 5.625.
        camera.orthographicSize = OrthographicWidth / camera.aspect;
    }
    
    /* Start */
    private void Start()
    {
        Screen.autorotateToLandscapeLeft = true;
        Screen.autorotateToLandscapeRight = true;
        Screen.autorotateToPortrait = false;
        Screen.autorotateToPortraitUpsideDown = false;

        if (!OnlyOnce)
        {
            OnlyOnce = true;
            // This is so that we don't do a graphical flip-turn twice.
            Screen.orientation = Input.deviceOrientation == DeviceOrientation.LandscapeRight ? ScreenOrientation.LandscapeRight : ScreenOrientation.LandscapeLeft;
        }

        Screen.orientation = ScreenOrientation.AutoRotation;
    }
    
    // Update
    private void Update()
    {
        RefreshOrthographicSize();
    }
}
