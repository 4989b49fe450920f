using UnityEngine;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;

public class AdManager : MonoBehaviour, IInterstitialAdListener, IRewardedVideoAdListener {
    /// <summary>
    /// The large negative start value means the 35-second gap already counts as passed before any
    /// ad is shown.
    /// </summary>
    static float last_rewarded_time = -999999;
    /// <summary>
    /// The UI sets answer to true when the continue offer is resolved, whether by timeout, watching
    /// or declining.
    /// </summary>
    public static bool answer = false;
    public static bool isRewardedUsed = false;
    public static bool isWatchingRewarded = false;

    private const string id_ios = "YOUR_APPODEAL_IOS_APP_KEY";
    private const string id_android = "YOUR_APPODEAL_ANDROID_APP_KEY";

    void Start() {
        string id = Application.platform == RuntimePlatform.IPhonePlayer ? id_ios : id_android;

        Appodeal.disableLocationPermissionCheck ();
        // Only interstitial and rewarded formats are set up, so other ad types are never loaded
        // here.
        Appodeal.initialize (id, Appodeal.INTERSTITIAL | Appodeal.REWARDED_VIDEO);

        Appodeal.setRewardedVideoCallbacks (this);
        Appodeal.setInterstitialCallbacks (this);
    }

    public static bool canShowRewarded() {
        // The rewarded offer needs more than two saved attempts. It is also denied while
        // isRewardedUsed is true; this class never changes that flag.
        if(SaveLoadManager.getAttempt() <= 2) {
            return false;
        } else {
            return Appodeal.isLoaded(Appodeal.REWARDED_VIDEO) && !isRewardedUsed;
        }
    }

    public static void showInterstitial() {
        // Interstitials wait until at least 35 seconds of real time have passed since the last
        // interstitial shown or rewarded video finished. Real time keeps counting while the game
        // is paused.
        if(Time.realtimeSinceStartup - last_rewarded_time < 35) {
            return;
        }

        if (isInterstitialReady ()) {
            Appodeal.show (Appodeal.INTERSTITIAL);
        }
    }

    public static void showRewarded() {
        // This does not check whether a video has loaded; callers use canShowRewarded first.
        Appodeal.show (Appodeal.REWARDED_VIDEO);
    }

    void OnApplicationFocus(bool hasFocus) {
        if(hasFocus) {
            Appodeal.onResume();
        } 
    }

    public static bool isInterstitialReady() {
        return Appodeal.isLoaded (Appodeal.INTERSTITIAL);
    }

    /// <summary>
    /// Callback method when interstitial loaded
    /// </summary>
    /// <param name="isPrecache">True if precache loaded</param>
    public void onInterstitialLoaded (bool isPrecache) {
        print ("Interstitial loaded");
    }

    /// <summary>
    /// Callback method when interstitial failed to load
    /// </summary>
    public void onInterstitialFailedToLoad () {}

    /// <summary>
    /// Callback method when interstitial showed
    /// </summary>
    public void onInterstitialShown () {
        MidAnalyticsManager.sendFirebaseEvent("INTERSTITIAL_S", "Show");
        // Showing an interstitial restarts the same 35-second gap used after rewarded videos.
        last_rewarded_time = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Callback method when interstitial closed
    /// </summary>
    public void onInterstitialClosed () {}

    /// <summary>
    /// Callback method when interstitial is clicked
    /// </summary>
    public void onInterstitialClicked () {
        MidAnalyticsManager.sendFirebaseEvent("INTERSTITIAL_C", "Click");
    }

    // Called when rewarded video is loaded
    public void onRewardedVideoLoaded() {
        print("Video loaded");
    }

    // Called when rewarded video failed to load
    public void onRewardedVideoFailedToLoad (){
        print("Video failed");
    }

    // Called when rewarded video is shown
    public void onRewardedVideoShown() {
        MidAnalyticsManager.sendFirebaseEvent("REWARDED_S", "Show");
    }

    // Called when rewarded video is closed. Finished flag will be true is the video was watched until the end
    public void onRewardedVideoClosed(bool finished) {
        // Only a fully watched video grants the continue. A video closed early ends the run as a
        // game over with true passed.
        if(finished) {
            UIManager.instance.onContinue();
            last_rewarded_time = Time.realtimeSinceStartup;
        } else {
            GameManager.GameOver(true);
        }
    }

    // Called when rewarded video is finished and user can be rewarded
    public void onRewardedVideoFinished(int amount, string name) {
        print("Reward: " + amount + " " + name);
    }
}
