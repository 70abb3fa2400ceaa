// Stand-in for Unity Ads (UnityEngine.Advertisements): plain replacement, no network. A shown
// video prints `[ads] <placement>` to standard output and ends as the host said beforehand.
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
        /// <summary>Host only: whether a video is ready to show (default true).</summary>
        public static bool Ready { get; set; } = true;

        /// <summary>Host only: how the next video ends (default Finished); one show uses it up.</summary>
        public static ShowResult NextResult { get; set; } = ShowResult.Finished;

        public static bool IsReady(string placementId)
        {
            return Ready;
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            ShowResult result = ShowResult.Failed;
            if (Ready)
            {
                Console.WriteLine("[ads] " + placementId);
                result = NextResult;
                NextResult = ShowResult.Finished;
            }
            else
            {
                Debug.LogWarning("No video ready for " + placementId);
            }
            if (showOptions != null && showOptions.resultCallback != null)
            {
                showOptions.resultCallback(result);
            }
        }
    }
}
