// Stand-ins for the ad service (UnityEngine.Advertisements) and the vibration plugin (Vibration).
// There is no ad network or device here: by default no ad is ready, the host says what a shown ad
// reports, and each show and vibration is printed.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        /// <summary>What a shown ad reports; null when none is ready. Set by the host.</summary>
        internal static ShowResult? answer;
        public static bool isShowing => false;
        public static bool IsReady(string placementId = null) => answer != null;

        public static void Show(string placementId = null, ShowOptions showOptions = null)
        {
            var result = answer ?? ShowResult.Failed;
            Console.WriteLine($"[ad] {placementId}: {result}");
            showOptions?.resultCallback?.Invoke(result);
        }
    }
}

namespace Vibration
{
    public static class VibrateLib
    {
        public static void Vibrate(long milliseconds) => Console.WriteLine($"[vibrate] {milliseconds} ms");
    }
}
