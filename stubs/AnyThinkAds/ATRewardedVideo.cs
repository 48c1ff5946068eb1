// Stand-in for the AnyThink ad SDK, written for this project: nothing is shown; a rewarded video
// loads by the next frame (reported then, as the SDK reports on the main thread) and, when shown,
// plays through and reports the reward and the close to the listener.
using System.Collections.Generic;

namespace AnyThinkAds.Api
{
    public class ATCallbackInfo { }

    public interface ATGetUserLocationListener
    {
        void didGetUserLocation(int location);
    }

    public interface ATRewardedVideoListener
    {
        void onRewardedVideoAdLoaded(string placementId);
        void onRewardedVideoAdLoadFail(string placementId, string code, string message);
        void onRewardedVideoAdPlayStart(string placementId, ATCallbackInfo callbackInfo);
        void onRewardedVideoAdPlayEnd(string placementId, ATCallbackInfo callbackInfo);
        void onRewardedVideoAdPlayFail(string placementId, string code, string message);
        void onRewardedVideoAdPlayClosed(string placementId, bool isReward, ATCallbackInfo callbackInfo);
        void onRewardedVideoAdPlayClicked(string placementId, ATCallbackInfo callbackInfo);
        void onReward(string placementId, ATCallbackInfo callbackInfo);
    }

    public static class ATSDKAPI
    {
        public const int kATUserLocationUnknown = 0;
        public const int kATUserLocationInEU = 1;
        public const int UNKNOWN = 2;

        public static void setChannel(string channel) { }
        public static void setSubChannel(string subchannel) { }
        public static void setLogDebug(bool isDebug) { }
        public static void initSDK(string appId, string appKey) { }
        public static int getGDPRLevel() => UNKNOWN;
        public static void showGDPRAuth() { }

        public static void getUserLocation(ATGetUserLocationListener listener)
        {
            listener.didGetUserLocation(kATUserLocationUnknown);
        }
    }

    public class ATRewardedVideo
    {
        public static ATRewardedVideo Instance { get; } = new ATRewardedVideo();

        ATRewardedVideoListener listener;
        readonly HashSet<string> ready = new HashSet<string>();

        public void setListener(ATRewardedVideoListener listener)
        {
            this.listener = listener;
        }

        public void loadVideoAd(string placementId, Dictionary<string, string> pairs)
        {
            UnityEngine.PlayerLoop.Post(() =>
            {
                ready.Add(placementId);
                // Loading here always succeeds and never calls onRewardedVideoAdLoadFail, whereas
                // the real SDK can report a failed load.
                listener?.onRewardedVideoAdLoaded(placementId);
            });
        }

        public bool hasAdReady(string placementId) => ready.Contains(placementId);

        public void showAd(string placementId, Dictionary<string, string> pairs)
        {
            if (!ready.Remove(placementId))
            {
                listener?.onRewardedVideoAdPlayFail(placementId, "-1", "no ad loaded");
                return;
            }
            var info = new ATCallbackInfo();
            // All four callbacks run synchronously inside showAd, with isReward true. The real SDK
            // reports them later, as the user watches and closes the video.
            listener?.onRewardedVideoAdPlayStart(placementId, info);
            listener?.onRewardedVideoAdPlayEnd(placementId, info);
            listener?.onReward(placementId, info);
            listener?.onRewardedVideoAdPlayClosed(placementId, true, info);
        }
    }
}
