// Stand-in for Firebase Analytics: events are written to the engine log (the SDK's own log, not the game's Debug log) instead of being sent.
using UnityEngine;

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        static bool _Enabled = true;

        public static void SetAnalyticsCollectionEnabled(bool enabled)
        {
            _Enabled = enabled;
            Engine.Log("[Analytics] collection " + (enabled ? "enabled" : "disabled"));
        }

        public static void LogEvent(string name, string parameterName, string parameterValue)
        {
            if (_Enabled) Engine.Log("[Analytics] " + name + " " + parameterName + "=" + parameterValue);
        }
    }
}
