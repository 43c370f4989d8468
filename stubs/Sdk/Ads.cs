// Stand-in for the Heyzap and Chartboost ad SDKs (ad services, not rebuilt). Fetch or cache
// makes an ad available; showing one drives the display listener as a real ad does: "show",
// then for a rewarded video "incentivized_result_complete", then "hide". Showing with nothing
// fetched reports "failed".
using System;
using UnityEngine;

namespace Heyzap
{
    public static class HeyzapAds
    {
        public static void Start(string publisherId, int options) { Engine.Log("Heyzap started"); }
        public static void HideDebugLogs() { }
        public static void ShowMediationTestSuite() { Engine.Log("Heyzap mediation test suite"); }
    }

    public static class HZInterstitialAd
    {
        public delegate void AdDisplayListener(string adState, string adTag);
        static AdDisplayListener listener;
        static bool available;

        internal static void Reset() { listener = null; available = false; }
        public static void SetDisplayListener(AdDisplayListener displayListener) { listener = displayListener; }
        public static void Fetch() { available = true; }
        public static bool IsAvailable() { return available; }

        public static void Show()
        {
            Engine.Log("Heyzap interstitial " + (available ? "shown" : "failed"));
            bool had = available;
            available = false;
            if (listener == null) return;
            if (!had) { listener("failed", null); return; }
            listener("show", null);
            listener("hide", null);
        }
    }

    public static class HZIncentivizedAd
    {
        public delegate void AdDisplayListener(string adState, string adTag);
        static AdDisplayListener listener;
        static bool available;

        internal static void Reset() { listener = null; available = false; }
        public static void SetDisplayListener(AdDisplayListener displayListener) { listener = displayListener; }
        public static void Fetch() { available = true; }
        public static bool IsAvailable() { return available; }

        public static void Show()
        {
            Engine.Log("Heyzap rewarded video " + (available ? "shown" : "failed"));
            bool had = available;
            available = false;
            if (listener == null) return;
            if (!had) { listener("failed", null); return; }
            listener("show", null);
            listener("incentivized_result_complete", null);
            listener("hide", null);
        }
    }
}

namespace ChartboostSDK
{
    public enum CBImpressionError { Internal, NoAdFound }

    public sealed class CBLocation
    {
        public static readonly CBLocation Startup = new CBLocation("Startup");
        public static readonly CBLocation HomeScreen = new CBLocation("Home Screen");
        readonly string name;
        CBLocation(string name) { this.name = name; }
        public override string ToString() { return name; }
    }

    /// <summary>The SDK starts itself: didInitialize is raised on the frame after it is subscribed.</summary>
    public static class Chartboost
    {
        static Action<bool> initialized;
        static bool interstitial, moreApps;

        public static event Action<bool> didInitialize
        {
            add { initialized += value; Engine.Later(() => { if (initialized != null) initialized(true); }); }
            remove { initialized -= value; }
        }

        public static event Action<CBLocation> didCacheInterstitial;
        public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;
        public static event Action<CBLocation> didCacheMoreApps;
        public static event Action<CBLocation, CBImpressionError> didFailToLoadMoreApps;

        internal static void Reset()
        {
            initialized = null;
            didCacheInterstitial = null;
            didFailToLoadInterstitial = null;
            didCacheMoreApps = null;
            didFailToLoadMoreApps = null;
            interstitial = moreApps = false;
        }

        public static void setShouldDisplayLoadingViewForMoreApps(bool value) { }
        public static bool hasInterstitial(CBLocation location) { return interstitial; }
        public static bool hasMoreApps(CBLocation location) { return moreApps; }

        public static void cacheInterstitial(CBLocation location)
        {
            interstitial = true;
            if (didCacheInterstitial != null) didCacheInterstitial(location);
        }

        public static void cacheMoreApps(CBLocation location)
        {
            moreApps = true;
            if (didCacheMoreApps != null) didCacheMoreApps(location);
        }

        public static void showInterstitial(CBLocation location)
        {
            interstitial = false;
            Engine.Log("Chartboost interstitial shown at " + location);
        }

        public static void showMoreApps(CBLocation location)
        {
            moreApps = false;
            Engine.Log("Chartboost more apps shown at " + location);
        }
    }
}
