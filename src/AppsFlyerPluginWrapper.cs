using System.Collections.Generic;

namespace cyberio
{
    // The AppsFlyer SDK is not part of this build, so the events go nowhere.
    public class AppsFlyerPluginWrapper
    {
        public static void TrackEvent(string eventName, string eventValue)
        {
        }

        public static void TrackRichEvent(string eventName, Dictionary<string, string> eventValues)
        {
        }
    }
}
