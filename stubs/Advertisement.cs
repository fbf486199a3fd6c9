// Plain stand-in for Unity Ads: no network; an ad is ready once the service is initialised, and
// showing one only records its zone.
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
    public class ShowOptions { }

    public static class Advertisement
    {
        // the zones of the ads shown, in order
        public static readonly List<string> shown = new List<string>();

        public static bool isSupported => true;
        public static bool isInitialized { get; private set; }
        public static void Initialize(string appId, bool testMode) => isInitialized = true;
        public static bool IsReady(string zoneId) => isInitialized;
        public static void Show(string zoneId) => Show(zoneId, null);
        public static void Show(string zoneId, ShowOptions options) => shown.Add(zoneId);
    }
}
