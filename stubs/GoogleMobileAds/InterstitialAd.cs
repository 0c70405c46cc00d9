// Stand-in for Google Mobile Ads' full-screen ad (GoogleMobileAds.Api.InterstitialAd). The ad service is
// not rebuilt: a load succeeds at once and raises OnAdLoaded; Show writes the ad with Debug.Log and
// raises OnAdClosed; Destroy drops the loaded ad.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class InterstitialAd
    {
        // Loads never fail here, so OnAdFailedToLoad is never raised.
#pragma warning disable CS0067
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
#pragma warning restore CS0067
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<EventArgs> OnAdClosed;

        private string adUnitId;
        private bool loaded;

        public InterstitialAd(string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            loaded = true;
            if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            if (!loaded)
            {
                Debug.Log("InterstitialAd: Show called with no ad loaded; nothing shown");
                return;
            }
            loaded = false;
            Debug.Log("InterstitialAd: interstitial " + adUnitId + " shown and closed");
            if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
        }

        public void Destroy()
        {
            loaded = false;
        }
    }
}
