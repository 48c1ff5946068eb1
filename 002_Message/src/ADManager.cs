/*
 * Sets up the AnyThink ad SDK once and plays rewarded video ads on request, passing each granted
 * reward on to whatever is subscribed to OnRewardAction. Start runs InitAD, which sets the
 * channel, logging and location check, starts the SDK, registers one shared callback listener and
 * begins loading every placement id. ShowAD plays a ready ad, or requests a load and raises
 * ADLoadedNeedShowAd. The nested listener reaches this object through Instance and clears that
 * flag on the next load result. A successful load shows the ad, and a failed load grants the
 * reward directly.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using AnyThinkAds.Api;

public class ADManager : MonoSingleton<ADManager>
{
    /// <summary>
    /// Guards Start so InitAD runs only once; calling InitAD directly does not set it.
    /// </summary>
    public bool Inited = false;
    List<string> ids = new List<string>();
    /// <summary>
    /// Raised when ShowAD had to request a load; the next load callback consumes it, either
    /// retrying ShowAD or invoking the reward.
    /// </summary>
    bool ADLoadedNeedShowAd = false;

    /// <summary>
    /// Invoked on each reward callback and on a load failure while a show is pending; a null value
    /// is skipped.
    /// </summary>
    public Action OnRewardAction;

    void Start()
    {
        if (!Inited)
        {
            InitAD();
            Inited = !Inited;
        }
    }

    public void InitAD()
    {
        //自有参数设置（如果需要，请传入从 Android 工程获取的有效渠道及子渠道信息，如果不需要，则忽略）
        ATSDKAPI.setChannel("unity3d_test_channel");
        ATSDKAPI.setSubChannel("unity3d_test_subchannel");

        //SDK log日志
        ATSDKAPI.setLogDebug(true);

        //用户地理信息获取回调（海外用户开启个性化广告开关，需先获取用户地理位置进行判断）
        ATSDKAPI.getUserLocation(new GetLocationListener());

        //初始化SDK
        //参数1:您在myoffer后台生成的应用 appid
        //参数2:您在myoffer后台生成的应用 appkey
        ATSDKAPI.initSDK("YOUR_APP_ID", "YOUR_APP_KEY");

        //激励视频AD设置监听
        ATRewardedVideo.Instance.setListener(new ATCallbackListener());
        // ShowAD picks from this list, so it must hold at least one id first; with an empty list
        // Next(0) returns 0 and ids[0] would throw.
        ids.Add("YOUR_PLACEMENT_ID");

        // Loading starts for every id up front so hasAdReady can already be true when ShowAD runs.
        foreach (string id in ids)
        {
            ATRewardedVideo.Instance.loadVideoAd(id, new Dictionary<string, string>());
        }
    }

    /// <summary>
    /// Acts only for users located in the EU whose GDPR level is still unknown; every other result
    /// is just logged.
    /// </summary>
    class GetLocationListener : ATGetUserLocationListener
    {
        public void didGetUserLocation(int location)
        {
            Debug.Log("Developer callback didGetUserLocation(): " + location);

            if (location == ATSDKAPI.kATUserLocationInEU
                && ATSDKAPI.getGDPRLevel()==ATSDKAPI.UNKNOWN)
            {
                ATSDKAPI.showGDPRAuth(); // 在首次获取UMP SDK的授权状态时，如需显示GDPR授权弹窗，必须由开发者调用此接口，来触发显示窗口
            }
        }
    }

    ///<summary>
    /// 展示激励视频广告
    ///</summary>
    public void ShowAD()
    {
        System.Random random = new System.Random();
        // With n ids, Next(n) yields an index from 0 to n-1; with the single id added in InitAD it
        // is always index 0.
        var id = ids[random.Next(ids.Count)];
        if (ATRewardedVideo.Instance.hasAdReady(id))
        {
            ATRewardedVideo.Instance.showAd(id, new Dictionary<string, string>());
        }
        else
        {
            Debug.Log(id + "广告还没有加载完成");
            // The ad is not ready, so a fresh load is requested and the flag makes
            // onRewardedVideoAdLoaded call ShowAD again when it arrives.
            ATRewardedVideo.Instance.loadVideoAd(id, new Dictionary<string, string>());
            ADLoadedNeedShowAd = true;
        }
    }

    public void OnReward()
    {
        OnRewardAction?.Invoke();
    }

    class ATCallbackListener : ATRewardedVideoListener
    {
        #region onRewardedVideoAdLoaded
        public void onRewardedVideoAdLoaded(string placementId)
        {
            Debug.Log("Developer onRewardedVideoAdLoaded------");
            if (ADManager.Instance.ADLoadedNeedShowAd)
            {
                // Cleared before ShowAD so a further load callback does not trigger another show;
                // ShowAD raises it again if the chosen ad is still not ready.
                ADManager.Instance.ADLoadedNeedShowAd = false;
                ADManager.Instance.ShowAD();
            }
        }
        #endregion

        #region onRewardedVideoAdLoadFail
        // Failure Callback from Developer
        public void onRewardedVideoAdLoadFail(string placementId, string code, string message)
        {
            Debug.Log("Developer onRewardedVideoAdLoadFail------:code" + code + "--message:" + message);
            if (ADManager.Instance.ADLoadedNeedShowAd)
            {
                ADManager.Instance.ADLoadedNeedShowAd = false;
                // With a show pending, the failure still ends in OnReward, so the subscriber gets
                // its reward without an ad having played.
                ADManager.Instance.OnReward();
            }
        }
        #endregion

        #region onRewardedVideoAdPlayStart
        public void onRewardedVideoAdPlayStart(string placementId, ATCallbackInfo callbackInfo)
        {
            Debug.Log("Developer onRewardedVideoAdPlayStart------");
        }
        #endregion

        #region onRewardedVideoAdPlayEnd
        public void onRewardedVideoAdPlayEnd(string placementId, ATCallbackInfo callbackInfo)
        {
            Debug.Log("Developer onRewardedVideoAdPlayEnd------");
        }
        #endregion

        #region onRewardedVideoAdPlayFail
        // 视频播放失败
        public void onRewardedVideoAdPlayFail(string placementId, string code, string message)
        {
            Debug.Log("Developer onRewardedVideoAdPlayFail------code:" + code + "---message:" + message);
        }
        #endregion

        #region onRewardedVideoAdPlayClosed
        //关闭广告
        public void onRewardedVideoAdPlayClosed(string placementId, bool isReward, ATCallbackInfo callbackInfo)
        {
            Debug.Log("Developer onRewardedVideoAdPlayClosed------isReward:" + isReward);
        }
        #endregion

        #region onRewardedVideoAdPlayClicked
        //广告点击
        public void onRewardedVideoAdPlayClicked(string placementId, ATCallbackInfo callbackInfo)
        {
            Debug.Log("Developer onRewardVideoAdPlayClicked------");
        }
        #endregion

        #region onReward
        //广告奖励
        public void onReward(string placementId, ATCallbackInfo callbackInfo)
        {
            Debug.Log("Developer onReward------");
            // The reward path after an ad plays; it forwards to OnRewardAction through the shared
            // instance.
            ADManager.Instance.OnReward();
        }
        #endregion
    }
}
