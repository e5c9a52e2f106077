// Stand-in for the Appodeal ads plug-in: no ad is ever loaded unless a test's own call loads one.
using UnityEngine;
using AppodealAds.Unity.Common;

namespace AppodealAds.Unity.Common
{
    public interface IRewardedVideoAdListener
    {
        void onRewardedVideoLoaded();
        void onRewardedVideoFailedToLoad();
        void onRewardedVideoShown();
        void onRewardedVideoFinished(int amount, string name);
        void onRewardedVideoClosed();
    }
}

namespace AppodealAds.Unity.Api
{
    public static class Appodeal
    {
        public const int INTERSTITIAL = 1, SKIPPABLE_VIDEO = 2, REWARDED_VIDEO = 128;

        static int loaded;
        static IRewardedVideoAdListener rewardedListener;

        public static void setTesting(bool test) { }
        public static void setLogging(bool logging) { }
        public static void confirm(int adTypes) { }
        public static void initialize(string appKey, int adTypes) { }
        public static void cache(int adTypes) { }
        public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener) { rewardedListener = listener; }
        public static bool isLoaded(int adTypes) { return (loaded & adTypes) != 0; }

        // Not part of the plug-in: a test makes ads of these types loaded.
        public static void LoadForTest(int adTypes)
        {
            loaded |= adTypes;
            if ((adTypes & REWARDED_VIDEO) != 0 && rewardedListener != null) rewardedListener.onRewardedVideoLoaded();
        }

        // Shows the first loaded ad of the given types; a shown ad is used up.
        public static bool show(int adTypes)
        {
            int type = loaded & adTypes & -(loaded & adTypes);
            if (type == 0) return false;
            loaded &= ~type;
            Debug.Log("[Appodeal] ad shown: " + type);
            if (type == REWARDED_VIDEO && rewardedListener != null)
            {
                rewardedListener.onRewardedVideoShown();
                rewardedListener.onRewardedVideoFinished(1, string.Empty);
                rewardedListener.onRewardedVideoClosed();
            }
            return true;
        }
    }
}
