/*
 * Wraps Firebase Analytics so other classes can log named events, each with a single parameter set
 * to 1.
 */
using UnityEngine;
using Firebase.Analytics;

public class MidAnalyticsManager : MonoBehaviour {
    public static void sendFirebaseEvent(string TITLE, string KEY) {
        FirebaseAnalytics.LogEvent (TITLE, KEY, 1);
    }

    public static void sendFirebaseLifeTimeEvent(string KEY) {
        FirebaseAnalytics.LogEvent ("LifeTime", KEY, 1);
    }

    /// <summary>
    /// For example, failing level 3 logs "LEVEL_3" with the parameter "Fail".
    /// </summary>
    public static void sendFirebaseLevelEvent(int lvl, bool success) {
        FirebaseAnalytics.LogEvent ("LEVEL_" + lvl, success ? "Success" : "Fail", 1);
    }
}
