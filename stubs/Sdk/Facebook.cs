// Stand-in for the Facebook SDK (Facebook.Unity; an outside service, not rebuilt): Init calls
// back at once; the app link that the host's `link` command set comes back once from GetAppLink
// or FetchDeferredAppLinkData; app events and purchases are printed.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
    }

    public interface IAppLinkResult : IResult
    {
        string Url { get; }
        string TargetUrl { get; }
    }

    public interface IAppInviteResult : IResult { }

    sealed class Result : IAppLinkResult, IAppInviteResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public string RawResult { get; set; }
        public string Url { get; set; }
        public string TargetUrl { get; set; }
    }

    public static class FB
    {
        static string appLink;

        public static bool IsInitialized { get; private set; }

        /// <summary>Host-facing: the link that opened the app, answered once.</summary>
        public static void OpenAppLink(string url) { appLink = url; }

        internal static void Reset() { appLink = null; IsInitialized = false; }

        internal static IAppLinkResult TakeAppLink()
        {
            string url = appLink;
            appLink = null;
            return url == null
                ? new Result { RawResult = string.Empty }
                : new Result { Url = url, TargetUrl = url, RawResult = "{\"url\":\"" + url + "\"}" };
        }

        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null)
        {
            IsInitialized = true;
            Engine.Log("Facebook initialized");
            if (onInitComplete != null) onInitComplete();
        }

        public static void GetAppLink(FacebookDelegate<IAppLinkResult> callback) { callback(TakeAppLink()); }

        /// <summary>
        /// valueToSum is dropped and not printed, while the Facebook SDK sends it with the event.
        /// </summary>
        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            Engine.Log("Facebook event " + logEvent + Format(parameters));
        }

        public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
        {
            Engine.Log(string.Format("Facebook purchase {0} {1}{2}", logPurchase, currency, Format(parameters)));
        }

        static string Format(Dictionary<string, object> parameters)
        {
            return parameters == null ? string.Empty : " " + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value));
        }

        public static class Mobile
        {
            public static void FetchDeferredAppLinkData(FacebookDelegate<IAppLinkResult> callback) { callback(TakeAppLink()); }

            public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl, FacebookDelegate<IAppInviteResult> callback)
            {
                Engine.Log("Facebook app invite " + appLinkUrl);
                // No invite dialog is shown, and the callback always gets a completed result,
                // whatever a user would have chosen.
                callback(new Result { RawResult = "{\"didComplete\":true}" });
            }
        }
    }
}
