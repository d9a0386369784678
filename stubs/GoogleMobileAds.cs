// Stand-in for the Google Mobile Ads SDK (interstitials) and the AppLovin SDK: no ad network is
// reached. A load marks the ad loaded; Show prints, then closes the ad (raises OnAdClosed).
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class InterstitialAd
    {
        private readonly string _AdUnitId;
        private bool _IsLoaded;

        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string adUnitId) { _AdUnitId = adUnitId; }

        public void LoadAd(AdRequest request) { _IsLoaded = true; }
        public bool IsLoaded() { return _IsLoaded; }
        public void Destroy() { _IsLoaded = false; }

        public void Show()
        {
            Debug.Log("Interstitial ad shown: " + _AdUnitId);
            _IsLoaded = false;
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}

public static class AppLovin
{
    public static void InitializeSdk() { Debug.Log("AppLovin initialized"); }
}
