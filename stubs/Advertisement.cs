// Plain stand-in for Unity Ads: no network; an ad is ready once the service is initialised, and
// showing one records its zone and reports the result to the caller's callback.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public enum ShowResult { Failed, Skipped, Finished }

    public static class Advertisement
    {
        // the zones of the ads shown, in order
        public static readonly List<string> shown = new List<string>();

        public static bool isSupported => true;
        public static bool isInitialized { get; private set; }
        /// <summary>
        /// Ready at once here; Unity Ads initialises asynchronously after this call.
        /// </summary>
        public static void Initialize(string appId, bool testMode) => isInitialized = true;
        public static bool IsReady(string zoneId) => isInitialized;
        // how the viewer leaves every ad that is ready: watched to the end, unless a test says otherwise
        public static ShowResult result = ShowResult.Finished;

        public static void Show(string zoneId, ShowOptions options)
        {
            shown.Add(zoneId);
            options?.resultCallback?.Invoke(IsReady(zoneId) ? result : ShowResult.Failed);
        }
    }
}
