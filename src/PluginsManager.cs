/*
 * Gathers every third-party service the game talks to behind one singleton: ads, Chartboost, Unity
 * IAP, Google Play Games, Facebook deep links, AppsFlyer, Google Analytics, Everyplay recording,
 * OneSignal and local notifications, rating prompts, sharing and support mail. Init must be called
 * once at startup. It records whether this is the first launch, builds the cached remote data that
 * the store setup reads, and then starts each service in a fixed order. Later callers use the
 * public methods and subscribe to the Action fields. Plugin callbacks come back through private
 * handlers and raise those fields. The rewarded-video cooldown is shared state: a coroutine counts
 * it down, it is saved to GameSettings on pause and rebuilt from elapsed wall-clock seconds on
 * resume.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnitySimpleNotifier;
using UnityEngine.Purchasing;
using I2.Loc;
using System;
using Heyzap;
using ChartboostSDK;
using QuavaRa.LevelCreator;
using Newtonsoft.Json;
using Facebook.Unity;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using System.Collections.Specialized;
using System.Text.RegularExpressions;

namespace QuavaRa
{
    /// <summary>
    /// Singleton component that is also the Unity IAP store listener, so
    /// UnityPurchasing.Initialize(this, ...) delivers OnInitialized, OnInitializeFailed,
    /// ProcessPurchase and OnPurchaseFailed directly to this instance.
    /// </summary>
    [Prefab("PluginsManager")]
    public class PluginsManager : SingletonMonoBehaviour<PluginsManager>, IStoreListener
    {
        #region Constants

        /// <summary>
        /// Share-sheet activity type identifiers; ShareWithNativeIntent uses a subset of them as
        /// its exclusion list.
        /// </summary>
        private static class UIConstants
        {
            public const string FacebookActivity = "com.apple.UIKit.activity.PostToFacebook";
            public const string TwitterActivity = "com.apple.UIKit.activity.PostToTwitter";
            public const string WeiboActivity = "com.apple.UIKit.activity.PostToWeibo";
            public const string MessageActivity = "com.apple.UIKit.activity.Message";
            public const string MailActivity = "com.apple.UIKit.activity.Mail";
            public const string PrintActivity = "com.apple.UIKit.activity.Print";
            public const string CopyActivity = "com.apple.UIKit.activity.CopyToPasteboard";
            public const string ContactActivity = "com.apple.UIKit.activity.AssignToContact";
            public const string CameraActivity = "com.apple.UIKit.activity.SaveToCameraRoll";
            public const string FlickrActivity = "com.apple.UIKit.activity.PsotToFlickr";
        }
        /// <summary>
        /// Query-string and push-payload key whose value is handed to
        /// GameManager.MakeDeeplinkAction by the Facebook app-link callbacks and by
        /// HandleNotification.
        /// </summary>
        public const string ActionKey = "action";
        public const string ShopKey = "shop";
        /// <summary>
        /// Seconds per countdown step in RewardedVideoTimerRoutine; the cooldown drops by this much
        /// after each wait.
        /// </summary>
        private const int _timerTick = 1;

        #endregion Constants

        #region Fields

        /// <summary>
        /// Seconds ShowInterstitialWithTimeout waits after showing an interstitial before raising
        /// OnInterstitialAdHide itself if no "show" or "failed" callback arrived.
        /// </summary>
        [SerializeField]
        private float _interstitialTimeout;

        /// <summary>
        /// Address RemoteDataUpdateRoutine downloads JSON from to replace the cached RemoteData.
        /// </summary>
        [SerializeField]
        private string _remoteDataUrl;

        #region MobileApp

        [SerializeField, HideInInspector]
        private string _appAppleId;

        [SerializeField, HideInInspector]
        private string _androidPackageId;

        #endregion MobileApp

        #region HeyZap

        [SerializeField, HideInInspector]
        private string _heyzapPublisherId;

        #endregion HeyZap

        #region AppsFlyer Analytics

        [SerializeField, HideInInspector]
        private string _appsFlyerDevKey;

        #endregion AppsFlyer Analytics

        #region OneSignal Notification

        [SerializeField, HideInInspector]
        private string _oneSignalAppId;

        [SerializeField, HideInInspector]
        private string _googleProjectNumber;

        #endregion OneSignal Notification

        #region Simple Notifier Notification

        [SerializeField, HideInInspector]
        private string _appLink;

        [SerializeField, HideInInspector]
        private string _appInvitePreviewLink;

        #endregion Simple Notifier Notification

        #region InAppPurchase

        /// <summary>
        /// Inspector defaults used only when no RemoteData file exists yet; RemoteDataInit builds
        /// the first RemoteData from this list and _wheelItems.
        /// </summary>
        [SerializeField]
        private List<InAppDataWithId> _inAppItems;

        #endregion InAppPurchase

        #region Wheel

        [SerializeField]
        private List<WheelItem> _wheelItems;

        #endregion Wheel

		#region RemoteData

		/// <summary>
		/// Current RemoteData, first loaded from or written to the local "RemoteData.dat" file and
		/// later replaced by a successful download; InAppPurchasesInit reads its InAppItems, so it
		/// must be set before that call.
		/// </summary>
		private RemoteData _remoteData;

		#endregion RemoteData

        #region First Launch

        /// <summary>
        /// Snapshot of GameSettings.IsFirstLaunch taken in Init before the stored flag is cleared,
        /// so this stays true for the whole first session while the persisted value is already
        /// false.
        /// </summary>
        private bool _isFirstLaunch;

        #endregion First Launch

        #endregion Fields

        #region Properties

        /// <summary>
        /// Plain pass-through accessors over the serialized configuration fields, set in the
        /// inspector or by editor tooling and read by the Init methods.
        /// </summary>
        public string AppAppleId
        {
            get { return _appAppleId; }
            set { _appAppleId = value; }
        }

        public string AndroidPackageId
        {
            get { return _androidPackageId; }
            set { _androidPackageId = value; }
        }

        public string HeyzapPublisherId
        {
            get { return _heyzapPublisherId; }
            set { _heyzapPublisherId = value; }
        }

        public string AppsFlyerDevKey
        {
            get { return _appsFlyerDevKey; }
            set { _appsFlyerDevKey = value; }
        }

        public string OneSignalAppId
        {
            get { return _oneSignalAppId; }
            set { _oneSignalAppId = value; }
        }

        public string GoogleProjectNumber
        {
            get { return _googleProjectNumber; }
            set { _googleProjectNumber = value; }
        }

        public string AppLink
        {
            get { return _appLink; }
            set { _appLink = value; }
        }

        public string AppInvitePreviewLink
        {
            get { return _appInvitePreviewLink; }
            set { _appInvitePreviewLink = value; }
        }

        public List<InAppDataWithId> InAppItems
        {
            get { return _inAppItems; }
            set { _inAppItems = value; }
        }

		public RemoteData RemoteData
		{
			get { return _remoteData; }
			set { _remoteData = value; }
		}

        /// <summary>
        /// Read-only; it reflects the value captured in Init and is false before Init runs.
        /// </summary>
        public bool IsFirstLaunch
        {
            get { return _isFirstLaunch; }
        }

        #endregion Properties

        // Events

        #region Events

        public Action OnEveryPlayUploaded;

        /// <summary>
        /// Raised when an interstitial flow ends for any reason: ad hidden, ad failed, no ad
        /// available, or the timeout passed without a show callback. Callers can therefore rely on
        /// it to resume the game.
        /// </summary>
        public Action OnInterstitialAdHide;

        /// <summary>
        /// Raised on the "incentivized_result_complete" callback only, that is, when the user
        /// watched the whole rewarded video.
        /// </summary>
        public Action OnRewardedVideoCompleted;

        /// <summary>
        /// Raised once RewardedVideoTimerRoutine has counted the cooldown down to zero and
        /// requested a new rewarded video.
        /// </summary>
        public Action OnRewardedVideoTimerExpired;

        public Action<Product> OnPurchaseInAppCompleted;

        public Action<Product, PurchaseFailureReason> OnPurchaseInAppFailed;

        /// <summary>
        /// Raised by RestorePurchases and OnTransactionsRestored with the reported success flag.
        /// </summary>
        public Action<bool> OnPurchasesRestored;

        /// <summary>
        /// Forwarded from OnApplicationPause after the music, cooldown and deep-link handling for
        /// that transition is done.
        /// </summary>
        public Action<bool> OnGamePause;

        #endregion Events

        #region Heyzap

        /// <summary>
        /// Seconds left before a rewarded video may be offered again; zero means no cooldown. The
        /// timer coroutine decrements it, and OnApplicationPause saves and restores it.
        /// </summary>
        private int _rewardedVideoCooldown;

        /// <summary>
        /// Handle of the running countdown coroutine; OnApplicationPause checks it to decide
        /// between starting a new timer and adjusting the running one.
        /// </summary>
        private Coroutine _rewardedVideoTimer;

        /// <summary>
        /// Set by the interstitial listener on "show" or "failed" and cleared at the start of
        /// ShowInterstitialWithTimeout; it tells the timeout whether a callback already handled the
        /// ad.
        /// </summary>
        private bool _didShowedInterstitial;

		#endregion Heyzap

		#region Chartboost

		/// <summary>
		/// Chartboost locations used both for caching and for showing, so a cached ad is always
		/// looked up under the same location it was requested for.
		/// </summary>
		private CBLocation _interstitialLocation = CBLocation.Startup;

		private CBLocation _moreAppsLocation = CBLocation.HomeScreen;

		#endregion Chartboost

		#region InAppPurchase

		/// <summary>
		/// Set only in OnInitialized; it stays null until the store finishes initializing, so
		/// PurchaseItem must not be called before then.
		/// </summary>
		private IStoreController _storeController;

		private IAppleExtensions _appleExtensions;
		
		#endregion InAppPurchase

		#region Google Analytics

		[SerializeField]
		private GoogleAnalyticsV4 _googleAnalytics;

		#endregion Google Analytics

  		#region Sharing

        [SerializeField]
        private string _shareLink;

        [SerializeField]
        private PlatformDependentData _freeGameLink;

        [SerializeField]
        private string[] hashTags;

        #endregion Sharing

        #region Singleton

        /// <summary>
        /// Protected so instances come only through the singleton base class and not from outside
        /// code.
        /// </summary>
        protected PluginsManager() { }

        #endregion Singleton

        #region Mono

        /// <summary>
        /// Undoes the event subscriptions made in EveryPlayInit and UniRateInit so a destroyed
        /// instance is not called back by those plugins.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            Everyplay.ReadyForRecording-=OnReadyForRecording;
            Everyplay.UploadDidComplete -= OnUploadDidComplete;
            UniRate.Instance.OnUserAttemptToRate -= OnUserAttemptToRate;
            UniRate.Instance.OnUserDeclinedToRate -= OnUserDeclinedToRate;
            UniRate.Instance.OnUserWantReminderToRate -= OnUserWantReminderToRate;
        }

        #endregion Main

        #region Init

        /// <summary>
        /// Call once at startup. The order matters: RemoteDataInit must run before
        /// InAppPurchasesInit, which builds store products from _remoteData. The download in
        /// RemoteDataUpdate is only started afterwards, so the store is configured from the cached
        /// or default data and not from the fresh download.
        /// </summary>
        public void Init()
        {
            // The stored flag is cleared right after it is read. The local _isFirstLaunch keeps
            // the first-run value for GoogleAnalyticsInit and OnFacebookInitialized later in this
            // call.
            _isFirstLaunch = GameSettings.IsFirstLaunch;

            if (_isFirstLaunch)
            {
                GameSettings.IsFirstLaunch = !_isFirstLaunch;
            }

            #region Init Plugins

            GameServiceInit();

            HeyZapInit();

            ChartboostInit();

            RemoteDataInit();

            InAppPurchasesInit();

            RemoteDataUpdate();

            FB.Init(OnFacebookInitialized, OnHideUnity);

            AppsFlyerInit();

            GoogleAnalyticsInit();

            EveryPlayInit();

            SimpleNotifier.RegisterForNotifications();

            OneSignalInit();

            UniRateInit();

            #endregion Init Plugins
        }

        #endregion Init

        #region Pause/Unpause

        /// <summary>
        /// Unity calls this with true when the app goes to the background and false when it
        /// returns. The cooldown survives backgrounding by saving the remaining seconds and a
        /// wall-clock timestamp, then subtracting the elapsed seconds on resume.
        /// </summary>
        void OnApplicationPause(bool pause)
        {
            AudioManager.Instance.PauseMusic(pause);

            if (pause)
            {
                // Timer

                if (_rewardedVideoCooldown > 0)
                {
                    // Only a positive cooldown is saved, together with the current epoch seconds
                    // and a local notification timed to fire when the cooldown would end.
                    GameSettings.RewardedVideoCooldown = _rewardedVideoCooldown;
                    GameSettings.LastTimestamp = ConvertToTimestamp(DateTime.Now).ToString();
                    GameSettings.Sync();

                    ScheduleLocalNotification(_rewardedVideoCooldown);
                }
            }
            else
            {
                #region Deep Linking

                // On every resume the Facebook app link is checked again, so a link that reopened
                // the app triggers its deep-link action.
                if (FB.IsInitialized)
                {
                    FB.GetAppLink(GetAppLinkCallback);
                }

                #endregion Deep Linking

                #region Timer

                if (GameSettings.RewardedVideoCooldown > 0)
                {
                    double lastTimestamp;
                    double.TryParse(GameSettings.LastTimestamp, out lastTimestamp);
                    double currentTimestamp = ConvertToTimestamp(System.DateTime.Now);
                    int delta = (int)(currentTimestamp - lastTimestamp);
                    // Remaining seconds, clamped at zero. Example: a saved cooldown of 120 with 45
                    // seconds away gives delta 45 and timeInterval 75; 200 seconds away gives -80,
                    // which becomes 0.
                    int timeInterval = GameSettings.RewardedVideoCooldown - delta > 0 ? GameSettings.RewardedVideoCooldown - delta : 0;

                    // With no timer running, a new countdown starts only when time remains; with a
                    // timer running, its shared counter is overwritten so the loop continues from
                    // the adjusted value.
                    if (_rewardedVideoTimer == null)
                    {
                        if (timeInterval > 0)
                        {
                            RewardedVideoTimer(timeInterval);
                        }
                    }
                    else if (_rewardedVideoTimer != null)
                    {
                        _rewardedVideoCooldown = timeInterval;
                    }

                    // The saved state is cleared and pending notifications are cancelled, so the
                    // next resume does not count the same cooldown twice.
                    GameSettings.RewardedVideoCooldown = 0;
                    GameSettings.LastTimestamp = "0";
                    GameSettings.Sync();

                    CancelAllNotificaions();
                }

                #endregion Timer
            }

            if (OnGamePause != null)
            {
                OnGamePause(pause);
            }
        }

        /// <summary>
        /// Seconds since the Unix epoch measured against local midnight of the epoch; pause and
        /// resume both use DateTime.Now with it, so only the difference between two values is
        /// meaningful.
        /// </summary>
        public double ConvertToTimestamp(DateTime value)
        {
            TimeSpan t = value - new DateTime(1970, 1, 1, 0, 0, 0, 0).ToLocalTime();
            return t.TotalSeconds;
        }

        #endregion Pause/Unpause

		#region RemoteData

		#region Init

		/// <summary>
		/// Loads RemoteData from the local "RemoteData.dat" file when it exists. Otherwise it
		/// builds one from the inspector lists and saves it, so later launches always find a file.
		/// </summary>
		private void RemoteDataInit()
		{
			if (ResourcesUtility.CheckIfDataFileExists("RemoteData", "dat"))
			{
				_remoteData = ResourcesUtility.LoadDataFromBson<RemoteData>("RemoteData", "dat");
			}
			else
			{
                _remoteData = new RemoteData(_inAppItems, _wheelItems);
				ResourcesUtility.SaveDataToBson(_remoteData, "RemoteData", "dat");
			}
		}

		#endregion Init

		#region Sync

		private void RemoteDataUpdate()
		{
			StartCoroutine(RemoteDataUpdateRoutine());
		}

		/// <summary>
		/// Downloads the remote JSON once. Only a response with no error, non-null text and valid
		/// JSON replaces _remoteData and the cached file; any failure keeps the data loaded by
		/// RemoteDataInit.
		/// </summary>
		private IEnumerator RemoteDataUpdateRoutine()
		{
			WWW www = new WWW(_remoteDataUrl);

			if (www == null)
			{
				yield break;
			}

			yield return www;

			if (string.IsNullOrEmpty(www.error) && www.text != null)
			{
				string jsonString = www.text;

				if (ResourcesUtility.IsValidJSON(jsonString))
				{
					_remoteData = ResourcesUtility.ConvertJsonToData<RemoteData>(jsonString);
					ResourcesUtility.SaveDataToBson(_remoteData, "RemoteData", "dat");
				}
			}

			// Runs on every path that got past the yield, releasing the request whether or not the
			// data was used.
			www.Dispose();
		}

		#endregion Sync

		#endregion RemoteData
        
        #region EveryPlay

        /// <summary>
        /// Subscriptions made here are removed in OnDestroy; single-core devices are excluded from
        /// recording.
        /// </summary>
        private void EveryPlayInit()
        {
            Everyplay.ReadyForRecording += OnReadyForRecording;

            Everyplay.UploadDidComplete += OnUploadDidComplete;

            Everyplay.SetDisableSingleCoreDevices(true);
        }

        public void ShowEveryPlay()
        {
            Everyplay.Show();
        }

        public bool IsRecordingSupported
        {
            get { return Everyplay.IsSupported(); }
        }

        public bool IsReadyForRecording
        {
            get { return Everyplay.IsReadyForRecording(); }
        }

        public Coroutine StartRecording(Action done)
        {
            return StartCoroutine(StartRecordingRoutine(done));
        }

        /// <summary>
        /// When recording is enabled in settings, supported and ready, this waits frame by frame
        /// until the plugin reports it is recording and then calls done. Otherwise done runs
        /// immediately, before StartRecording returns, because the coroutine reaches it without
        /// yielding.
        /// </summary>
        private IEnumerator StartRecordingRoutine(Action done)
        {
            if (GameSettings.IsRecording && PluginsManager.Instance.IsRecordingSupported && PluginsManager.Instance.IsReadyForRecording)
            {
                Everyplay.StartRecording();

                while (!Everyplay.IsRecording())
                {
                    yield return null;
                }
            }

            done();
        }

        /// <summary>
        /// Pause and resume act only when recording is enabled in settings and the plugin is in the
        /// matching state, so calling either one at the wrong time does nothing.
        /// </summary>
        public void PauseRecording()
        {
            if (GameSettings.IsRecording && Everyplay.IsRecording())
            {
                Everyplay.PauseRecording();
            }
        }

        public void ResumeRecording()
        {
            if (GameSettings.IsRecording && Everyplay.IsPaused())
            {
                Everyplay.ResumeRecording();
            }
        }

        public Coroutine StopRecording(Action done)
        {
            return StartCoroutine(StopRecordingRoutine(done));
        }

        /// <summary>
        /// Waits until the plugin no longer reports recording before calling done, so the caller
        /// can act on a finished clip; with recording disabled, done is called at once.
        /// </summary>
        private IEnumerator StopRecordingRoutine(Action done)
        {
            if (GameSettings.IsRecording)
            {
                Everyplay.StopRecording();

                while (Everyplay.IsRecording())
                {
                    yield return null;
                }
            }

            done();
        }

        public bool IsRecording
        {
            get { return Everyplay.IsRecording(); }
        }

        public bool IsPaused
        {
            get { return Everyplay.IsPaused(); }
        }

        /// <summary>
        /// The level details are attached as metadata to the recorded clip before the sharing modal
        /// opens; levelIndex goes under "level_index".
        /// </summary>
        public void ShowSharingModal(string worldName, string levelName, int levelIndex, int deaths, int gemsCollected, int totalGems)
        {
            Dictionary<string, object> additionalData = new Dictionary<string, object>
            {
                { "world_name", worldName },
                { "level_index", levelIndex },
                { "deaths", deaths },
                { "gems_collected", gemsCollected },
                { "gems_total", totalGems }
            };

            Everyplay.SetMetadata(additionalData);
            Everyplay.ShowSharingModal();
        }

        private void OnReadyForRecording(bool enabled)
        {

        }

        private void OnUploadDidComplete(int videoId)
        {
            if (OnEveryPlayUploaded != null)
            {
                OnEveryPlayUploaded();
            }
        }

        #endregion EveryPlay

        #region HeyZap

        #region Props

        public int RewardedVideoCooldown
        {
            get
            {
                return _rewardedVideoCooldown;
            }
            set
            {
                _rewardedVideoCooldown = value;
            }
        }

        #endregion Props

        #region Init

        /// <summary>
        /// Starts the ad SDK with the publisher id and fixed start options, then installs display
        /// listeners for interstitials and rewarded videos. It ends by prefetching a rewarded video
        /// so one can be ready at first use.
        /// </summary>
        private void HeyZapInit()
        {
            #region Start Options

            int startOptions = 1;

            #endregion Start Options

            #region Initialize Heyzap

            HeyzapAds.Start(_heyzapPublisherId, startOptions);

            #endregion Initialize Heyzap

            HeyzapAds.HideDebugLogs();

            #region Interstitial Init

            // Interstitial callbacks keep music paused during the ad and make sure
            // OnInterstitialAdHide fires when the ad closes or fails to show.
            HZInterstitialAd.AdDisplayListener interstitialAdDisplayListener = delegate (string adState, string adTag)
            {
                switch (adState)
                {
                    case "show":
                        // Marking the ad as shown stops ShowInterstitialWithTimeout from raising
                        // OnInterstitialAdHide a second time when its timeout elapses.
                        _didShowedInterstitial = true;
                        AudioManager.Instance.PauseMusic(true);
                        break;

                    case "hide":
                        AudioManager.Instance.PauseMusic(false);

                        if (OnInterstitialAdHide != null)
                        {
                            OnInterstitialAdHide();
                        }

                        break;

                    case "click":
                        // Occurs when an ad has been clicked
                        break;

                    case "failed":
                        _didShowedInterstitial = true;

                        if (OnInterstitialAdHide != null)
                        {
                            OnInterstitialAdHide();
                        }
                        // Ad has failed to show. This will always be preceded by an "hide" event, so clean-up should generally be done there.
                        // In this case, we received a "failed" event because we called HZInterstitialAd.show() without an ad being available.
                        break;

                    case "available":
                        // In this case, new content has been preloaded and is ready for display.
                        break;

                    case "fetch_failed":
                        // Attempted to preload new content, but failed.
                        break;
                }
            };

            HZInterstitialAd.SetDisplayListener(interstitialAdDisplayListener);

            #endregion Interstitial Init

            #region Rewarded Video Init

            // Rewarded-video callbacks pause music while the video is visible and prefetch the
            // next video as soon as one is hidden, so availability recovers without a separate
            // call.
            HZIncentivizedAd.AdDisplayListener videoAdDisplayListener = delegate (string adState, string adTag)
            {
                switch (adState)
                {
                    case "show":
                        AudioManager.Instance.PauseMusic(true);
                        break;

                    case "hide":
                        AudioManager.Instance.PauseMusic(false);
                        HZIncentivizedAd.Fetch();
                        break;

                    case "click":
                        break;

                    case "failed":
                        break;

                    case "available":
                        break;

                    case "fetch_failed":
                        break;

                    case "incentivized_result_complete":

                        if (OnRewardedVideoCompleted != null)
                        {
                            OnRewardedVideoCompleted();
                        }

                        // The user has watched the entire video and should be given a reward.
                        break;

                    case "incentivized_result_incomplete":
                        // The user did not watch the complete video and should not be given a reward.
                        break;
                }
            };

            HZIncentivizedAd.SetDisplayListener(videoAdDisplayListener);

            #endregion Rewarded Video Init

            #region Fetch Rewarded Video

            HZIncentivizedAd.Fetch();

            #endregion Fetch Rewarded Video
        }

        public void ShowHeyZapTestSuite()
        {
            HeyzapAds.ShowMediationTestSuite();
        }

        #endregion Init

        #region Rewarded Video

        /// <summary>
        /// Reading this property has a side effect: when no video is ready, it starts a fetch, so
        /// polling it also refills the ad.
        /// </summary>
        public bool RewardedVideoAvailable
        {
            get
            {
                bool isAvailable = HZIncentivizedAd.IsAvailable();

                if (!isAvailable)
                {
                    HZIncentivizedAd.Fetch();
                }

                return isAvailable;
            }
        }

        /// <summary>
        /// Does nothing when no video is ready, apart from the fetch started by
        /// RewardedVideoAvailable; no event is raised in that case.
        /// </summary>
        public void ShowRewardedVideo()
        {
            if (RewardedVideoAvailable)
            {
                HZIncentivizedAd.Show();
            }
        }

        #endregion Rewarded Video

        #region Interstitial Fullscreen

        public void FetchInterstitialAd()
        {
            HZInterstitialAd.Fetch();
        }

        public void ShowInterstitialAd()
        {
            StartCoroutine(ShowInterstitialWithTimeout());
        }

        /// <summary>
        /// Waits one frame end, then shows an available interstitial and waits _interstitialTimeout
        /// seconds. If neither a "show" nor a "failed" callback arrived by then, it raises
        /// OnInterstitialAdHide itself so the caller is never left waiting. With no ad available,
        /// the event fires right away.
        /// </summary>
        private IEnumerator ShowInterstitialWithTimeout()
        {
            yield return new WaitForEndOfFrame();

            _didShowedInterstitial = false;

            if (HZInterstitialAd.IsAvailable())
            {                
                HZInterstitialAd.Show();

                yield return new WaitForSeconds(_interstitialTimeout);

                if (!_didShowedInterstitial)
                {
                    if (OnInterstitialAdHide != null)
                    {
                        OnInterstitialAdHide();
                    }
                }
            }
            else
            {
                if (OnInterstitialAdHide != null)
                {
                    OnInterstitialAdHide();
                }
            }
        }
        #endregion Interstitial Fullscreen

        #region Timer for rewarded video

        /// <summary>
        /// Starts the countdown and keeps its handle in _rewardedVideoTimer for OnApplicationPause.
        /// </summary>
        public void RewardedVideoTimer(int time)
        {
            _rewardedVideoTimer = StartCoroutine(RewardedVideoTimerRoutine(time));
        }

        /// <summary>
        /// Counts the shared cooldown down one tick per second. Example: time 3 runs three waits
        /// (3, 2, 1, 0). A value changed from outside, such as by OnApplicationPause, is picked up
        /// at the next check. At the end it prefetches a rewarded video and raises
        /// OnRewardedVideoTimerExpired.
        /// </summary>
        private IEnumerator RewardedVideoTimerRoutine(int time)
        {
            _rewardedVideoCooldown = time;

            while (_rewardedVideoCooldown > 0)
            {
                yield return new WaitForSeconds(_timerTick);
                _rewardedVideoCooldown -= _timerTick;
            }

            // Forces the counter to exactly zero in case an outside change pushed it below zero.
            _rewardedVideoCooldown = 0;
            HZIncentivizedAd.Fetch();

            if (OnRewardedVideoTimerExpired != null)
            {
                OnRewardedVideoTimerExpired();
            }
        }

        #endregion Timer for rewarded video

        #endregion Heyzap

        #region Chartboost

        #region Init

        /// <summary>
        /// Only subscribes; the handler runs once when the Chartboost SDK reports that it has
        /// initialized.
        /// </summary>
        private void ChartboostInit()
        {
            Chartboost.didInitialize += OnChartboostDidInitialized;
        }

        /// <summary>
        /// Unsubscribes first, so this is one-shot. On success it caches an interstitial and the
        /// more-apps page at their fixed locations so the first show can be instant.
        /// </summary>
        private void OnChartboostDidInitialized(bool status)
        {
            Chartboost.didInitialize -= OnChartboostDidInitialized;

            if (status)
            {
                Chartboost.cacheInterstitial(_interstitialLocation);
                Chartboost.setShouldDisplayLoadingViewForMoreApps(false);
                Chartboost.cacheMoreApps(_moreAppsLocation);
            }
        }
        #endregion Init

        #region Inerstitial

        /// <summary>
        /// Shows a cached interstitial at once. Otherwise it subscribes to the cache-success and
        /// cache-failure events and requests a cache, so the ad appears as soon as it loads.
        /// </summary>
        public void ShowChartboostInterstitial()
        {
            if (Chartboost.hasInterstitial(_interstitialLocation))
            {
                Chartboost.showInterstitial(_interstitialLocation);
            }
            else
            {
                Chartboost.didCacheInterstitial += OnChartboostCacheInterstitial;

                Chartboost.didFailToLoadInterstitial += OnChartboostFailedToCacheInterstitial;

                Chartboost.cacheInterstitial(_interstitialLocation);
            }
        }

        /// <summary>
        /// Both events are removed on either outcome, so each pending request shows at most one ad
        /// and leaves no handler behind.
        /// </summary>
        private void OnChartboostCacheInterstitial(CBLocation location)
        {
            Chartboost.didCacheInterstitial -= OnChartboostCacheInterstitial;
            Chartboost.didFailToLoadInterstitial -= OnChartboostFailedToCacheInterstitial;
  
            Chartboost.showInterstitial(_interstitialLocation);
        }

        private void OnChartboostFailedToCacheInterstitial(CBLocation location, CBImpressionError error)
        {
            Chartboost.didCacheInterstitial -= OnChartboostCacheInterstitial;
            Chartboost.didFailToLoadInterstitial -= OnChartboostFailedToCacheInterstitial;
        }

        #endregion Inerstitial

        #region More Apps
        /// <summary>
        /// Same cache-then-show pattern as ShowChartboostInterstitial, for the more-apps page.
        /// </summary>
        public void ShowChartboostMoreApps()
        {
            if (Chartboost.hasMoreApps(_moreAppsLocation))
            {
                Chartboost.showMoreApps(_moreAppsLocation);
            }
            else
            {
                Chartboost.didCacheMoreApps += OnChartboostCachedMoreApps;

                Chartboost.didFailToLoadMoreApps += OnChartboostFailedToCacheMoreApps;

                Chartboost.cacheMoreApps(_moreAppsLocation);
            }
        }

        private void OnChartboostCachedMoreApps(CBLocation location)
        {
            Chartboost.didCacheMoreApps -= OnChartboostCachedMoreApps;
            Chartboost.didFailToLoadMoreApps -= OnChartboostFailedToCacheMoreApps;
  
            Chartboost.showMoreApps(_moreAppsLocation);
        }

        private void OnChartboostFailedToCacheMoreApps(CBLocation location, CBImpressionError error)
        {
            Chartboost.didCacheMoreApps -= OnChartboostCachedMoreApps;
            Chartboost.didFailToLoadMoreApps -= OnChartboostFailedToCacheMoreApps;
        }
        #endregion More Apps

        #endregion Chartboost

        #region Local Notifications

        public void RegisterForNotifications()
        {
            SimpleNotifier.RegisterForNotifications();
        }

        /// <summary>
        /// Fires the localized notification scheduleTime seconds from now. For example, the 120
        /// seconds saved on pause make the notification fire two minutes later, when the
        /// rewarded-video cooldown would end.
        /// </summary>
        public void ScheduleLocalNotification(int scheduleTime)
        {
            DateTime localTime = DateTime.UtcNow.AddSeconds(scheduleTime);
            SimpleNotifier.ScheduleNotification(localTime, ScriptLocalization.NotificationTitle, ScriptLocalization.NotificationBody);
        }

        public void CancelAllNotificaions()
        {
            SimpleNotifier.CancelAllNotifications();
        }
        #endregion Local Notifications

        #region GameSerivces

        #region Init

        /// <summary>
        /// Sets up and activates Play Games as the Social platform, so the Social calls below go to
        /// it.
        /// </summary>
        private void GameServiceInit()
        {
		    PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();

		    PlayGamesPlatform.InitializeInstance(config);

		    PlayGamesPlatform.Activate();
        }

        #endregion Init

        #region Auth

        /// <summary>
        /// Authentication result arrives through callback; the leaderboard, achievement and score
        /// methods below do nothing until it succeeds.
        /// </summary>
        public void AuthenticateAtGameService(Action<bool> callback)
        {
            Social.localUser.Authenticate(callback);
        }

        #endregion Auth

        #region Leaderboard

        public void ShowLeaderboards()
        {
            if (Social.localUser.authenticated)
            {
                Social.ShowLeaderboardUI();
            }
        }

        public void ShowAchievements()
        {
            if (Social.localUser.authenticated)
            {
                Social.ShowAchievementsUI();
            }
        }

        /// <summary>
        /// When not authenticated, nothing is sent and callback is never invoked, so callers must
        /// not wait on it.
        /// </summary>
        public void IncrementAchievement(string id, float progress, Action<bool> callback)
        {
            if (Social.localUser.authenticated)
            {
                Social.ReportProgress(id, progress, callback);
            }
        }

        /// <summary>
        /// Social.ReportScore takes the score first and the board id second, which is why the
        /// argument order differs from this method's.
        /// </summary>
        public void ReportScore(string id, int score, Action<bool> callback)
        {
            if (Social.localUser.authenticated)
            {
                Social.ReportScore(score, id, callback);
            }
        }

        #endregion Leaderboard

        #endregion GameServices

        #region In App Purchase

        public IStoreController StoreController
        {
            get { return _storeController; }
        }

        #region Init

        /// <summary>
        /// Registers one product per RemoteData in-app entry, using the dictionary key as product
        /// id and the entry's Type as product type, then starts asynchronous store initialization
        /// with this object as listener.
        /// </summary>
        private void InAppPurchasesInit()
        {
            var module = StandardPurchasingModule.Instance();

            var builder = ConfigurationBuilder.Instance(module);

			foreach (var item in _remoteData.InAppItems)
			{
				builder.AddProduct(item.Key, item.Value.Type);
			}

            UnityPurchasing.Initialize(this, builder);
        }

        /// <summary>
        /// Stores the controller that PurchaseItem needs and registers OnDeferred with the Apple
        /// extensions for deferred purchases.
        /// </summary>
        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            _storeController = controller;

            // Set up item provider
            _appleExtensions = extensions.GetExtension<IAppleExtensions>();

            _appleExtensions.RegisterPurchaseDeferredListener(OnDeferred);
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            switch (error)
            {
                case InitializationFailureReason.AppNotKnown:

                    break;

                case InitializationFailureReason.PurchasingUnavailable:
                    // Ask the user if billing is disabled in device settings.
                    
                    break;

                case InitializationFailureReason.NoProductsAvailable:
                    // Developer configuration error; check product metadata.
                   
                    break;
            }
        }

        /// <summary>
        /// Requires a completed OnInitialized; before that _storeController is null and this call
        /// throws.
        /// </summary>
        public void PurchaseItem(Product product)
        {
            _storeController.InitiatePurchase(product);
        }

        void OnDeferred(Product item)
        {

        }

        /// <summary>
        /// Raises OnPurchaseInAppCompleted and then returns Complete, so the store treats the
        /// transaction as finished; handlers must grant the item during this call.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            if (OnPurchaseInAppCompleted != null)
            {
                OnPurchaseInAppCompleted(e.purchasedProduct);
            }

            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
        {
            if (OnPurchaseInAppFailed != null)
            {
                OnPurchaseInAppFailed(product, reason);
            }
        }

        /// <summary>
        /// Raises OnPurchasesRestored with true directly, without contacting the store.
        /// </summary>
        public void RestorePurchases()
        {
            if (OnPurchasesRestored != null)
            {
                OnPurchasesRestored(true);
            }
        }

        private void OnTransactionsRestored(bool success)
        {
            if (OnPurchasesRestored != null)
            {
                OnPurchasesRestored(success);
            }
        }

        #endregion Init

        #endregion InAppPurchase

        #region Deep Linking

        #region Facebook

        /// <summary>
        /// After the first launch, the current app link is read. On the first launch on mobile, the
        /// deferred link is fetched instead, so a link followed before install can still trigger
        /// its action.
        /// </summary>
        private void OnFacebookInitialized()
        {
            if (FB.IsInitialized)
            {
                if (!_isFirstLaunch)
                {
                    FB.GetAppLink(GetAppLinkCallback);
                }
                else
                {
                    if (Constants.IsMobile)
                    {
                        FB.Mobile.FetchDeferredAppLinkData(GetDeferredAppLinkCallback);
                    }
                }
            }
            else
            {
                // FB Init was not successful
            }
        }

        /// <summary>
        /// Reads the "action" parameter from the link URL and hands it to GameManager. Links
        /// without that parameter, and failed or empty results, are ignored.
        /// </summary>
        private void GetAppLinkCallback(IAppLinkResult result)
        {
            if (CheckFacebookResult(result) && !string.IsNullOrEmpty(result.Url))
            {
                NameValueCollection collection = ParseQueryString(result.Url);

                string action = collection[ActionKey];

                if (!string.IsNullOrEmpty(action))
                {
                    GameManager.Instance.MakeDeeplinkAction(action);
                }
            }
        }

        /// <summary>
        /// Same as GetAppLinkCallback but reads TargetUrl, which is where a deferred link carries
        /// its destination.
        /// </summary>
        private void GetDeferredAppLinkCallback(IAppLinkResult result)
        {
            if (CheckFacebookResult(result) && !string.IsNullOrEmpty(result.TargetUrl))
            {
                NameValueCollection collection = ParseQueryString(result.TargetUrl);

                string action = collection[ActionKey];

                if (!string.IsNullOrEmpty(action))
                {
                    GameManager.Instance.MakeDeeplinkAction(action);
                }
            }
        }

        /// <summary>
        /// Accepts a result only when it exists, has no error, was not cancelled and has a
        /// non-empty RawResult; any other case counts as failure.
        /// </summary>
        private bool CheckFacebookResult(IResult result)
        {
            if (result == null)
            {
                return false;
            }

            if (!string.IsNullOrEmpty(result.Error))
            {
                return false;
            }

            if (result.Cancelled)
            {
                return false;
            }

            if (!string.IsNullOrEmpty(result.RawResult))
            {
                return true;
            }

            return false;
        }

        public NameValueCollection ParseQueryString(string s)
        {
            System.Collections.Specialized.NameValueCollection nvc = new NameValueCollection();

            if (s.Contains("?"))
            {
                s = s.Substring(s.IndexOf('?') + 1);
            }

            foreach (string vp in Regex.Split(s, "&"))
            {
                string[] singlePair = Regex.Split(vp, "=");

                if (singlePair.Length == 2)
                {
                    nvc.Add(singlePair[0], singlePair[1]);
                }
                else
                {
                    // only one key with no value specified in query string
                    nvc.Add(singlePair[0], string.Empty);
                }
            }

            return nvc;
        }

        private void OnHideUnity(bool isGameShown)
        {

        }

        /// <summary>
        /// Sends an app invite with the configured link and preview image; the callback gets the
        /// CheckFacebookResult verdict. Both links must be valid absolute URIs, or the Uri
        /// constructors throw.
        /// </summary>
        public void FacebookAppInvite(Action<bool> succes)
        {
            FB.Mobile.AppInvite(new Uri(_appLink), new Uri(_appInvitePreviewLink), delegate (IAppInviteResult result) { succes(CheckFacebookResult(result)); });
        }

        #endregion Facebook

        #endregion Deep Linking

        #region Analytics

        #region Facebook

        /// <summary>
        /// Builds Facebook event parameters: Category always, Label and Value only when present,
        /// and the three game stats only for the Game category. The event name is ae.Action.
        /// </summary>
        private void FacebookLogEvent(AnalyticsEvent ae)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();

            parameters.Add("Category", ae.Category);

            if (!string.IsNullOrEmpty(ae.Label))
            {
                parameters.Add("Label", ae.Label);
            }

            if (ae.Value.HasValue)
            {
                parameters.Add("Value", ae.Value);
            }

            if (ae.Category == Constants.Category.Game)
            {
                if (!string.IsNullOrEmpty(ae.Deaths))
                {
                    parameters.Add("Deaths", ae.Deaths);
                }

                if (!string.IsNullOrEmpty(ae.TotalGems))
                {
                    parameters.Add("TotalGems", ae.TotalGems);
                }

                if (!string.IsNullOrEmpty(ae.CollectedGems))
                {
                    parameters.Add("CollectedGems", ae.CollectedGems);
                }
            }

            FB.LogAppEvent(ae.Action, null, parameters);
        }

        private void FacebookLogInApp(AnalyticsInApp aip)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();

            parameters.Add("Quantity", aip.Quantity);
            parameters.Add("ContentType", aip.Category);
            parameters.Add("ContentId", aip.SKU);

            // Revenue is narrowed to float for the Facebook call, while quantity, category and SKU
            // travel as parameters.
            FB.LogPurchase((float)aip.Revenue, aip.Currency, parameters);
        }

        #endregion Facebook

        #region AppsFlyer
        
        /// <summary>
        /// The AppsFlyer app id is set from the Android package id, and the launch is tracked
        /// immediately.
        /// </summary>
        private void AppsFlyerInit()
        {
            AppsFlyer.init(_appsFlyerDevKey);
            AppsFlyer.setAppID(_androidPackageId);
            AppsFlyer.setIsDebug(false);
            AppsFlyer.trackAppLaunch();
        }

        /// <summary>
        /// Same field selection as FacebookLogEvent, but every value is converted to a string
        /// because this dictionary holds only strings.
        /// </summary>
        private void AppsFlyerTrackEvent(AnalyticsEvent ae)
        {
            Dictionary<string, string> eventValue = new Dictionary<string, string>();

            eventValue.Add("Category", ae.Category);

            if (!string.IsNullOrEmpty(ae.Label))
            {
                eventValue.Add("Label", ae.Label);
            }

            if (ae.Value.HasValue)
            {
                eventValue.Add("Value", ae.Value.ToString());
            }

            if (ae.Category == Constants.Category.Game)
            {
                if (!string.IsNullOrEmpty(ae.Deaths))
                {
                    eventValue.Add("Deaths", ae.Deaths);
                }

                if (!string.IsNullOrEmpty(ae.TotalGems))
                {
                    eventValue.Add("TotalGems", ae.TotalGems);
                }

                if (!string.IsNullOrEmpty(ae.CollectedGems))
                {
                    eventValue.Add("CollectedGems", ae.CollectedGems);
                }
            }

            AppsFlyer.trackRichEvent(ae.Action, eventValue);
        }

        /// <summary>
        /// Fills AppsFlyer's predefined purchase keys and sends them under the "af_purchase" event
        /// name.
        /// </summary>
        private void AppsFlyerTrackInApp(AnalyticsInApp aip)
        {
            Dictionary<string, string> eventValue = new Dictionary<string, string>();

            #region https://support.appsflyer.com/hc/en-us/articles/213375226

            eventValue.Add("af_currency", aip.Currency);
            eventValue.Add("af_revenue", aip.Revenue.ToString());
            eventValue.Add("af_quantity", aip.Quantity.ToString());
            eventValue.Add("af_content_type", aip.Category);
            eventValue.Add("af_content_id", aip.SKU);

            #endregion https://support.appsflyer.com/hc/en-us/articles/213375226

            AppsFlyer.trackRichEvent("af_purchase", eventValue);
        }

        #endregion AppsFlyer

        #region Google Analytics

        #region Init

        /// <summary>
        /// Sends "Install" only during the first session, then "Launch" every time; both are
        /// labelled with device model and operating system.
        /// </summary>
        private void GoogleAnalyticsInit()
        {
            if (_isFirstLaunch)
            {
                GoogleAnalyticsInstall();
            }

            GoogleAnalyticsLaunch();
        }

        #endregion Init

        #region Log Event

        private void GoogleAnalyticsLaunch()
        {
            EventHitBuilder hitBuilder = new EventHitBuilder();

            hitBuilder.SetEventCategory("App");
            hitBuilder.SetEventAction("Launch");
            hitBuilder.SetEventLabel(DeviceInfo.Model + ", " + DeviceInfo.OperatingSystem);

            _googleAnalytics.LogEvent(hitBuilder);
        }

        public void GoogleAnalyticsInstall()
        {
            EventHitBuilder hitBuilder = new EventHitBuilder();

            hitBuilder.SetEventCategory("App");
            hitBuilder.SetEventAction("Install");
            hitBuilder.SetEventLabel(DeviceInfo.Model + ", " + DeviceInfo.OperatingSystem);

            _googleAnalytics.LogEvent(hitBuilder);
        }

        /// <summary>
        /// Maps the event to a GA hit: category and action always, label and value when present,
        /// and the game stats as custom metrics at the indexes from Constants for Game events. It
        /// dispatches at once rather than waiting for the batch.
        /// </summary>
        private void GoogleAnalyticsLogEvent(AnalyticsEvent ae)
        {
            EventHitBuilder hitBuilder = new EventHitBuilder();

            hitBuilder.SetEventCategory(ae.Category);
            hitBuilder.SetEventAction(ae.Action);

            if (!string.IsNullOrEmpty(ae.Label))
            {
                hitBuilder.SetEventLabel(ae.Label);
            }

            if (ae.Value.HasValue)
            {
                hitBuilder.SetEventValue(ae.Value.Value);
            }

            if (ae.Category == Constants.Category.Game)
            {
                if (!string.IsNullOrEmpty(ae.Deaths))
                {
                    hitBuilder.SetCustomMetric(Constants.CustomMetrics.DeathsIndex, ae.Deaths);
                }

                if (!string.IsNullOrEmpty(ae.TotalGems))
                {
                    hitBuilder.SetCustomMetric(Constants.CustomMetrics.TotalGemsIndex, ae.TotalGems);
                }

                if (!string.IsNullOrEmpty(ae.CollectedGems))
                {
                    hitBuilder.SetCustomMetric(Constants.CustomMetrics.GemsCollectedIndex, ae.CollectedGems);
                }
            }

            _googleAnalytics.LogEvent(hitBuilder);
            _googleAnalytics.DispatchHits();
        }

        /// <summary>
        /// Logs the purchase as a GA item hit keyed by the transaction id, then dispatches at once.
        /// </summary>
        private void GoogleAnalyticsLogPurchase(AnalyticsInApp aip)
        {
            ItemHitBuilder hitBuilder = new ItemHitBuilder();

            hitBuilder.SetTransactionID(aip.TransactionId);
            hitBuilder.SetName(aip.Name);
            hitBuilder.SetSKU(aip.SKU);
            hitBuilder.SetCategory(aip.Category);
            hitBuilder.SetPrice(aip.Revenue);
            hitBuilder.SetQuantity(aip.Quantity);
            hitBuilder.SetCurrencyCode(aip.Currency);

            _googleAnalytics.LogItem(hitBuilder);
            _googleAnalytics.DispatchHits();
        }

        #endregion Log Event

        #endregion Google Analytics

        #region Common

        /// <summary>
        /// Single entry point that sends one event to Google Analytics, AppsFlyer and Facebook, in
        /// that order.
        /// </summary>
        public void LogEvent(AnalyticsEvent ae)
        {
            GoogleAnalyticsLogEvent(ae);
            AppsFlyerTrackEvent(ae);
            FacebookLogEvent(ae);
        }

        /// <summary>
        /// Purchase counterpart of LogEvent, fanning one purchase out to the same three services.
        /// </summary>
        public void LogInApp(AnalyticsInApp aip)
        {
            GoogleAnalyticsLogPurchase(aip);
            AppsFlyerTrackInApp(aip);
            FacebookLogInApp(aip);
        }

        #endregion Common

        #endregion Analytics

        #region Sharing

        #region Native Intent

        /// <summary>
        /// Format arguments map as {0} world name, {1} level index, {2} deaths, {3} gems collected,
        /// {4} total gems, {5} share link and {6} the hashtags joined by spaces;
        /// ScriptLocalization.ShareText must use these positions.
        /// </summary>
        public void ShareWithNativeIntent(string worldName, string levelName, int levelIndex, int deaths, int gemsCollected, int totalGems)
        {
            string[] excludeData = { UIConstants.WeiboActivity, UIConstants.MessageActivity, UIConstants.PrintActivity, UIConstants.CopyActivity, UIConstants.ContactActivity, UIConstants.CameraActivity, UIConstants.FlickrActivity };
            string message = string.Format(ScriptLocalization.ShareText, worldName, levelIndex, deaths, gemsCollected, totalGems, _shareLink, string.Join(" ", hashTags));
            ShowUIActivityVC(message, Application.productName, excludeData, excludeData.Length);
        }

        /// <summary>
        /// Builds an Android ACTION_SEND intent with plain-text subject and body and starts it from
        /// Unity's current activity, which opens the system share chooser. It relies on Android
        /// Java classes, so it only works in an Android build.
        /// </summary>
        private void ShowUIActivityVC(string message, string subject, string[] excludeActivityTypes, int typesCount)
        {
            AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
            AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
            intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
            intentObject.Call<AndroidJavaObject>("setType", "text/plain");
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subject);
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), message);

            AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
            currentActivity.Call("startActivity", intentObject);
        }

        #endregion Native Intent

        #endregion Sharing

        #region Support

        /// <summary>
        /// Opens a mailto URL to the support address. The subject is the product name plus the
        /// localized "Support" word, and the body is a comma-separated line with platform, game
        /// version, device name, model, type and resolution, OS, system language and whether
        /// Everyplay recording is on. Subject and body are URL-escaped separately so the query
        /// stays well formed.
        /// </summary>
        public void EmailSupport()
        {
            string subject = string.Format("{0} {1}", Application.productName, ScriptLocalization.Support);
            subject = subject.EscapeUrl();
            string platform = MobilePlatformUtility.MobilePlatform.ToString();
            string version = GameManager.Instance.Version;
            string device = string.Format("{0}, {1}, {2}, {3}", DeviceInfo.Name, DeviceInfo.Model, DeviceInfo.Type, DeviceInfo.ScreenResolution);
            string OS = DeviceInfo.OperatingSystem;
            string language = Application.systemLanguage.ToString();
            string recording = GameSettings.IsRecording ? "EP On" : "EP Off";
            string body = string.Format("{0}, {1}, {2}, {3}, {4}, {5}", platform, version, device, OS, language, recording);
            body = body.EscapeUrl();
            string url = String.Format("mailto:{0}?subject={1}&body={2}", Constants.SupportEmailAddress, subject, body);
            Application.OpenURL(url);
        }

        #endregion Support

        #region Free Game

        /// <summary>
        /// Opens the platform-specific link stored in _freeGameLink.
        /// </summary>
        public void FreeGame()
        {
            Application.OpenURL(_freeGameLink.Value);
        }

        #endregion Free Game
        
        #region OneSignal

        #region Init

        /// <summary>
        /// Starts OneSignal with the app id and project number; opened pushes are delivered to
        /// HandleNotification.
        /// </summary>
        private void OneSignalInit()
        {
            OneSignal.Init(_oneSignalAppId, _googleProjectNumber, HandleNotification);
        }

        #endregion Init

        #region Callback

        /// <summary>
        /// Static because it is handed to the push plugin, so it reaches the instance through
        /// PluginsManager.Instance. A non-empty "action" value in the payload runs that deep-link
        /// action and logs a System "PushOpen" event labelled with it. Missing data, a missing key
        /// or an empty or null value is ignored.
        /// </summary>
        private static void HandleNotification(string message, Dictionary<string, object> additionalData, bool isActive)
        {
            if (additionalData != null)
            {
                if (additionalData.ContainsKey(ActionKey))
                {
                    object actionObject = additionalData[ActionKey];
                    string action = actionObject == null ? string.Empty : actionObject.ToString();

                    if (!string.IsNullOrEmpty(action))
                    {
                        GameManager.Instance.MakeDeeplinkAction(action);

                        AnalyticsEvent ae = new AnalyticsEvent();
                        ae.Category = Constants.Category.System;
                        ae.Action = "PushOpen";
                        ae.Label = action;

                        PluginsManager.Instance.LogEvent(ae);
                    }
                }
            }
        }

        #endregion Callback

        #endregion OneSignal

        #region UniRate

        #region Init

        /// <summary>
        /// Subscriptions made here are removed in OnDestroy.
        /// </summary>
        private void UniRateInit()
        {
            UniRate.Instance.OnUserAttemptToRate += OnUserAttemptToRate;
            UniRate.Instance.OnUserDeclinedToRate += OnUserDeclinedToRate;
            UniRate.Instance.OnUserWantReminderToRate += OnUserWantReminderToRate;
        }

        #endregion Init

        #region Callback

        /// <summary>
        /// Each rating callback logs one System "UniRate" event; only the label changes: Rate,
        /// Cancel or Remind.
        /// </summary>
        private void OnUserAttemptToRate()
        {
            AnalyticsEvent ae = new AnalyticsEvent();
            ae.Category = Constants.Category.System;
            ae.Action = "UniRate";
            ae.Label = "Rate";

            LogEvent(ae);
        }

        private void OnUserDeclinedToRate()
        {
            AnalyticsEvent ae = new AnalyticsEvent();
            ae.Category = Constants.Category.System;
            ae.Action = "UniRate";
            ae.Label = "Cancel";

            LogEvent(ae);
        }

        private void OnUserWantReminderToRate()
        {
            AnalyticsEvent ae = new AnalyticsEvent();
            ae.Category = Constants.Category.System;
            ae.Action = "UniRate";
            ae.Label = "Remind";

            LogEvent(ae);
        }

        #endregion Callback

        #region Log Event

        /// <summary>
        /// Passes true to UniRate's LogEvent; the game calls this to count an event toward the
        /// rating prompt.
        /// </summary>
        public void UniRateLogEvent()
        {
            UniRate.Instance.LogEvent(true);
        }

        #endregion Log Event

        #endregion UniRate
    }
}
