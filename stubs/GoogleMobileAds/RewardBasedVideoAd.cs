// Stand-in for Google Mobile Ads' rewarded video (GoogleMobileAds.Api.RewardBasedVideoAd). The ad service
// is not rebuilt: a load succeeds at once; a loaded video, when shown, raises OnAdOpening, OnAdRewarded
// and OnAdClosed in that order and is used up.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class RewardBasedVideoAd
    {
        // One per process, as on a device; tests reset it by reflection.
        private static RewardBasedVideoAd instance;

        public static RewardBasedVideoAd Instance
        {
            get
            {
                if (instance == null)
                    instance = new RewardBasedVideoAd();
                return instance;
            }
        }

        // Loads never fail here, so OnAdFailedToLoad is never raised.
#pragma warning disable CS0067
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
#pragma warning restore CS0067
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;

        private bool loaded;

        private RewardBasedVideoAd()
        {
        }

        public void LoadAd(AdRequest request, string adUnitId)
        {
            loaded = true;
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            if (!loaded)
            {
                Debug.Log("RewardBasedVideoAd: Show called with no video loaded; nothing shown");
                return;
            }
            // Used up before the events, so a load asked for in OnAdClosed stands.
            loaded = false;
            Debug.Log("RewardBasedVideoAd: rewarded video shown and watched to the end");
            if (OnAdOpening != null) OnAdOpening(this, EventArgs.Empty);
            if (OnAdRewarded != null) OnAdRewarded(this, new Reward());
            if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
        }
    }
}
