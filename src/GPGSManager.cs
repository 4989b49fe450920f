/*
 * Starts Google Play Games services when the component starts and tries to sign the local user in
 * if the device reports network access. Scores are reported and the leaderboard is shown only for
 * an authenticated user. isConnected becomes true only from a successful sign-in callback.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class GPGSManager : MonoBehaviour {
    void Start() {
        Init ();
    }

    const string id_ANDROID_LB = "leaderboard";
    static string id_IOS_LB = "com.dalrolia.webslinger.leaderboard";

    /// <summary>
    /// A failed platform setup is caught and logged, so the sign-in attempt below still runs.
    /// </summary>
    static void Init() {
        try {
            PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
            PlayGamesPlatform.InitializeInstance(config);
            PlayGamesPlatform.Activate();
        } catch(Exception) {
            Debug.Log ("**************** GPGS INIT ERROR **************");
        }

        if(!isConnected) {
            Login ();
        }
    }

    static bool isConnected;

    /// <summary>
    /// Authentication is skipped when reachability is NotReachable, and its result arrives
    /// asynchronously through the callback.
    /// </summary>
    static void Login() {
        if(hasConnection()) {
            Social.localUser.Authenticate((bool suc) => {
	            if(suc) {
                    afterLogin ();
	            }
	        });
        }
    }

    static void afterLogin() {
        isConnected = true;
    }

    static Action<bool> ez, fa;
    /// <summary>
    /// When the user is not authenticated, the score is dropped without any message, and the report
    /// callback ignores its result.
    /// </summary>
    public static void sendHighScore(int score) {
        if(Social.localUser.authenticated) {
            Social.ReportScore(score, "YOUR_LEADERBOARD_ID", (bool suc) => {
            });
        }
    }

   /// <summary>
   /// An unauthenticated call starts a sign-in instead of opening the UI, so the user has to call
   /// again after sign-in succeeds.
   /// </summary>
   public static void showLeaderboard() {
        if(Social.localUser.authenticated) {
            ((GooglePlayGames.PlayGamesPlatform)Social.Active).ShowLeaderboardUI("YOUR_LEADERBOARD_ID");
        } else if(hasConnection()) {
            Login ();
        }
    }

    private static bool hasConnection() {
        return (Application.internetReachability != NetworkReachability.NotReachable);    
    }
}
