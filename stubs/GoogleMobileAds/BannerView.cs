// Stand-in for Google Mobile Ads' banner (GoogleMobileAds.Api.BannerView). The ad service is not rebuilt:
// LoadAd shows the banner at once, Hide hides it and Destroy removes it, each written with Debug.Log.
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class BannerView
    {
        private string adUnitId;
        private AdSize size;
        private AdPosition position;
        private bool shown;

        public BannerView(string adUnitId, AdSize size, AdPosition position)
        {
            this.adUnitId = adUnitId;
            this.size = size;
            this.position = position;
        }

        public void LoadAd(AdRequest request)
        {
            shown = true;
            Debug.Log("BannerView: banner " + adUnitId + " (" + size.Width + "x" + size.Height + ") shown at " + position);
        }

        public void Hide()
        {
            if (!shown)
                return;
            shown = false;
            Debug.Log("BannerView: banner " + adUnitId + " hidden");
        }

        public void Destroy()
        {
            shown = false;
            Debug.Log("BannerView: banner " + adUnitId + " destroyed");
        }
    }
}
