// Stands in for the Google Mobile Ads (AdMob) plugin's MobileAds, AdRequest, InterstitialAd and
// CustomNativeTemplateAd: a load reports the ad loaded, Show reports it opened and then closed. Answers come
// on the next frame, as from the SDK.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class MobileAds
    {
        public static void Initialize(string appId)
        {
            Debug.Log("Mobile Ads: initialized");
        }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class CustomNativeTemplateAd
    {
    }

    public class InterstitialAd
    {
        bool loaded, destroyed;

        public InterstitialAd(string adUnitId)
        {
        }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;

        /// <summary>Next frame: OnAdLoaded.</summary>
        public void LoadAd(AdRequest request)
        {
            NextFrame.Run(() =>
            {
                if (destroyed) return;
                loaded = true;
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            });
        }

        /// <summary>Next frame: OnAdOpening then OnAdClosed, if an ad is loaded.</summary>
        public void Show()
        {
            NextFrame.Run(() =>
            {
                if (destroyed || !loaded)
                {
                    Debug.Log("Mobile Ads: the interstitial is not ready");
                    return;
                }
                loaded = false;
                OnAdOpening?.Invoke(this, EventArgs.Empty);
                OnAdClosed?.Invoke(this, EventArgs.Empty);
            });
        }

        public void Destroy()
        {
            destroyed = true;
        }
    }
}
