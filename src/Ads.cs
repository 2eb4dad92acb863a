/*
 * Routes scene changes through an optional AdColony video ad, showing at most one ad per two
 * minutes of fixed time and loading the requested scene either right away or when the video
 * finishes. Initialize must run first: it spawns the AdMob object from Resources and registers
 * LoadScene as the video-finished callback. SceneTransition keeps the target scene in static state
 * that LoadScene reads later.
 */
using UnityEngine;

/* Ads */
public class Ads
{
	private const string AdColonyId = "YOUR_ADCOLONY_APP_ID";
    private const string AdColonyZone = "YOUR_ADCOLONY_ZONE_ID";
    private const float MinAdInterval = 2.0f * 60.0f;

    private static string NextScene;
    private static float LastAdPlayed;
	
	/* Initialize */
	public static void Initialize()
	{
        GameObject admob = Resources.Load("AdmobVNTISObject") as GameObject;
		GameObject.Instantiate(admob);

        AdColony.Configure("1.0", AdColonyId, new string[] { AdColonyZone });
        AdColony.OnVideoFinished = new AdColony.VideoFinishedDelegate(LoadScene);
    }

    /* SceneTransition */
    public static void SceneTransition(string nextScene)
    {
        NextScene = nextScene;

        // LastAdPlayed starts at 0, so no ad can show before 120 seconds of fixed time have
        // passed.
        if (LastAdPlayed + MinAdInterval < Time.fixedTime && AdColony.IsVideoAvailable(AdColonyZone))
        {
            AdColony.ShowVideoAd(AdColonyZone);
            LastAdPlayed = Time.fixedTime;
        }
        else
        {
            LoadScene(false);
        }
    }

    /* LoadScene */
    private static void LoadScene(bool adShown)
    {
        // Game sets timeScale to 0 at game over before coming here, so it is restored before the
        // next scene runs.
        Time.timeScale = 1.0f;
        Application.LoadLevel(NextScene);
    }
}
