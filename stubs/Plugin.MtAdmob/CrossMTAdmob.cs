// Stand-in for the MTAdmob plugin (Plugin.MtAdmob, not served here), an ad service: no ad is fetched.
// Loading an ad makes it loaded; showing a loaded one prints that it played and raises its events.
using System;
using System.Collections.Generic;
using MarcTron.Plugin.CustomEventArgs;
using Xamarin.Forms;

namespace MarcTron.Plugin
{
    public static class CrossMTAdmob
    {
        /// <summary>
        /// The host sets a new one for each phone it starts.
        /// </summary>
        public static MTAdmobImplementation Current { get; internal set; } = new MTAdmobImplementation();
    }

    public class MTAdmobImplementation
    {
        private bool _rewardedVideoLoaded;
        private bool _interstitialLoaded;

        public event EventHandler<MTEventArgs> OnRewarded;
        public event EventHandler OnRewardedVideoAdClosed;
        public event EventHandler OnInterstitialClosed;

        public string AdsId { get; set; }
        public bool UserPersonalizedAds { get; set; }
        public List<string> TestDevices { get; set; }

        public void LoadRewardedVideo(string adUnitId) => _rewardedVideoLoaded = true;

        public void LoadInterstitial(string adUnitId) => _interstitialLoaded = true;

        public bool IsRewardedVideoLoaded() => _rewardedVideoLoaded;

        public bool IsInterstitialLoaded() => _interstitialLoaded;

        public void ShowRewardedVideo()
        {
            if (!_rewardedVideoLoaded)
                return;
            _rewardedVideoLoaded = false;
            Console.WriteLine("[ad] rewarded video played");
            OnRewarded?.Invoke(this, new MTEventArgs());
            OnRewardedVideoAdClosed?.Invoke(this, EventArgs.Empty);
        }

        public void ShowInterstitial()
        {
            if (!_interstitialLoaded)
                return;
            _interstitialLoaded = false;
            Console.WriteLine("[ad] interstitial played");
            OnInterstitialClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}

namespace MarcTron.Plugin.CustomEventArgs
{
    public class MTEventArgs : EventArgs
    {
    }
}

namespace MarcTron.Plugin.Controls
{
    public class MTAdView : View
    {
    }
}
