// Stand-in for Google Mobile Ads (GoogleMobileAds.Api): MobileAds, AdRequest, AdSize and the event
// arguments. The ad service is not rebuilt: no network, every load succeeds, and every ad shown is
// written with Debug.Log.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId)
        {
            Debug.Log("MobileAds: initialized with app id " + appId);
        }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize(320, 50);

        public int Width;
        public int Height;

        public AdSize(int width, int height)
        {
            Width = width;
            Height = height;
        }
    }

    public class Reward : EventArgs
    {
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message;
    }

    public class CustomNativeEventArgs : EventArgs
    {
    }
}
