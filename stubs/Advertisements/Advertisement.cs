// Stand-in for Unity Ads (UnityEngine.Advertisements): plain replacement, no network. A shown
// video prints `[ads] <placement>` to standard output and ends as the host said beforehand;
// offline none is ready.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        /// <summary>Host only: how the next video ends (default Finished); one show uses it up.</summary>
        public static ShowResult NextResult { get; set; } = ShowResult.Finished;

        /// <summary>A video is ready while the device is online.</summary>
        public static bool IsReady(string placementId)
        {
            return Application.internetReachability != NetworkReachability.NotReachable;
        }

        /// <summary>Plays the video; one that is not ready ends as Failed at once.</summary>
        public static void Show(string placementId, ShowOptions showOptions)
        {
            ShowResult result = ShowResult.Failed;
            if (IsReady(placementId))
            {
                Console.WriteLine("[ads] " + placementId);
                result = NextResult;
                NextResult = ShowResult.Finished;
            }
            if (showOptions != null && showOptions.resultCallback != null)
            {
                showOptions.resultCallback(result);
            }
        }
    }
}
