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
        /// <summary>
        /// Empty in this stub; the real HeyzapAds.HideDebugLogs turns off the SDK's log output.
        /// </summary>
        public static void HideDebugLogs() { }
        public static void ShowMediationTestSuite() { Engine.Log("Heyzap mediation test suite"); }
    }

    /// <summary>One ad placement: fetched or not, and the listener its display reports to.</summary>
    internal sealed class AdUnit
    {
        readonly string kind;
        readonly bool rewarded;
        internal Action<string, string> listener;
        internal bool available;

        internal AdUnit(string kind, bool rewarded)
        {
            this.kind = kind;
            this.rewarded = rewarded;
        }

        internal void Show()
        {
            Engine.Log("Heyzap " + kind + " " + (available ? "shown" : "failed"));
            bool had = available;
            available = false;
            if (listener == null) return;
            if (!had) { listener("failed", null); return; }
            listener("show", null);
            if (rewarded) listener("incentivized_result_complete", null);
            listener("hide", null);
        }
    }

    public static class HZInterstitialAd
    {
        public delegate void AdDisplayListener(string adState, string adTag);
        static readonly AdUnit unit = new AdUnit("interstitial", false);

        internal static void Reset() { unit.listener = null; unit.available = false; }
        public static void SetDisplayListener(AdDisplayListener displayListener) { unit.listener = displayListener.Invoke; }
        /// <summary>
        /// Marks the ad ready at once in this stub; a real Heyzap fetch loads over the network and
        /// can fail later.
        /// </summary>
        public static void Fetch() { unit.available = true; }
        public static bool IsAvailable() { return unit.available; }
        public static void Show() { unit.Show(); }
    }

    public static class HZIncentivizedAd
    {
        public delegate void AdDisplayListener(string adState, string adTag);
        static readonly AdUnit unit = new AdUnit("rewarded video", true);

        internal static void Reset() { unit.listener = null; unit.available = false; }
        public static void SetDisplayListener(AdDisplayListener displayListener) { unit.listener = displayListener.Invoke; }
        public static void Fetch() { unit.available = true; }
        public static bool IsAvailable() { return unit.available; }
        public static void Show() { unit.Show(); }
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

        /// <summary>
        /// Ignored in this stub; Chartboost uses it to show or hide a loading view before More
        /// Apps.
        /// </summary>
        public static void setShouldDisplayLoadingViewForMoreApps(bool value) { }
        public static bool hasInterstitial(CBLocation location) { return interstitial; }
        public static bool hasMoreApps(CBLocation location) { return moreApps; }

        public static void cacheInterstitial(CBLocation location)
        {
            // Cached at once here, and didFailToLoadInterstitial is never raised, while the real
            // SDK loads over the network and may report failure.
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
