// Stand-in for the Appodeal ad service: no ad network is reached. A format that was initialized
// counts as loaded, and the app key is kept; show prints the ad and answers as a finished ad does.
using System;
using AppodealAds.Unity.Common;

namespace AppodealAds.Unity.Common {
    public interface IInterstitialAdListener {
        void onInterstitialShown();
        void onInterstitialClosed();
    }

    public interface IRewardedVideoAdListener {
        void onRewardedVideoShown();
        void onRewardedVideoFinished(int amount, string name);
        void onRewardedVideoClosed(bool finished);
    }
}

namespace AppodealAds.Unity.Api {
    public static class Appodeal {
        public const int INTERSTITIAL = 1;
        public const int REWARDED_VIDEO = 2;

        public static string appKey { get; private set; }
        static int formats;
        static IInterstitialAdListener interstitialListener;
        static IRewardedVideoAdListener rewardedListener;

        public static void disableLocationPermissionCheck() {}

        public static void initialize(string key, int adTypes) {
            appKey = key;
            formats |= adTypes;
        }

        public static void setInterstitialCallbacks(IInterstitialAdListener listener) => interstitialListener = listener;

        public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener) => rewardedListener = listener;

        public static bool isLoaded(int adType) => (formats & adType) == adType;

        /// <summary>
        /// Every callback runs inside this call, one after another, with a fixed reward; the real
        /// service plays the ad and calls back later.
        /// </summary>
        public static void show(int adType) {
            if (adType == INTERSTITIAL) {
                Console.WriteLine("Ad: interstitial played");
                interstitialListener.onInterstitialShown();
                interstitialListener.onInterstitialClosed();
            } else {
                Console.WriteLine("Ad: rewarded video played");
                rewardedListener.onRewardedVideoShown();
                rewardedListener.onRewardedVideoFinished(1, "continue");
                rewardedListener.onRewardedVideoClosed(true);
            }
        }

        public static void onResume() => Console.WriteLine("Ad: service resumed");
    }
}
