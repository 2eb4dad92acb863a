// Stand-in for the AdColony ad plug-in: it shows no ads. Configure keeps the zones, a configured
// zone always has a video, and ShowVideoAd prints one line and reports the video finished at once.
using System;
using System.Collections.Generic;

/* AdColony */
public class AdColony
{
    public delegate void VideoFinishedDelegate(bool adShown);

    public static VideoFinishedDelegate OnVideoFinished;

    private static List<string> Zones = new List<string>();

    /* Configure */
    public static void Configure(string version, string appId, string[] zoneIds)
    {
        Zones = new List<string>(zoneIds);
    }

    /* IsVideoAvailable */
    public static bool IsVideoAvailable(string zoneId)
    {
        return Zones.Contains(zoneId);
    }

    /* ShowVideoAd */
    public static void ShowVideoAd(string zoneId)
    {
        Console.WriteLine("ad " + zoneId);
        OnVideoFinished(true);
    }
}
