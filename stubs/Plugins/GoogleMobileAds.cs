// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api): a blank placeholder banner that loads, shows and hides.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public enum AdPosition { Top }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize(320, 50);
        public int Width { get; }
        public int Height { get; }
        public AdSize(int width, int height) { Width = width; Height = height; }
    }

    public class AdRequest
    {
        public const string TestDeviceSimulator = "SIMULATOR";

        public class Builder
        {
            public Builder AddTestDevice(string deviceId) => this;
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
    }

    public class BannerView
    {
        readonly string unitId;
        readonly AdSize size;
        readonly AdPosition position;

        public event EventHandler<EventArgs> OnAdLoaded;
#pragma warning disable CS0067 // never raised: the placeholder banner always loads
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
#pragma warning restore CS0067

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            unitId = adUnitId;
            size = adSize;
            this.position = position;
        }

        /// <summary>
        /// OnAdLoaded is raised inside LoadAd, before it returns. The real SDK loads over the
        /// network and raises OnAdLoaded or OnAdFailedToLoad later.
        /// </summary>
        public void LoadAd(AdRequest request)
        {
            Debug.Log($"BannerView: loaded {size.Width}x{size.Height} banner \"{unitId}\" at {position} (blank placeholder)");
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public void Show() => Debug.Log("BannerView: banner shown");
        public void Hide() => Debug.Log("BannerView: banner hidden");
    }
}
