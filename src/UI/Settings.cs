/*
 * Runs the settings window: two volume sliders, a recording toggle, a version label, and buttons
 * for support, web pages, rating and social links. Start copies saved values into the controls
 * before attaching listeners, and OnDestroy detaches them. Each slider change goes both to the
 * live AudioManager volume and to GameSettings. Most actions play a click sound and log an
 * analytics event in the Settings category. Web links open through the shared WebView window after
 * its Url is set.
 */
using I2.Loc;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace QuavaRa.UI
{
    public class Settings : Window
    {
        //=======================================
        // Privates
        //=======================================
        
        /// <summary>
        /// Music slider.
        /// </summary>
        [SerializeField]
        private Slider _musicSlider;

        /// <summary>
        /// Sound slider.
        /// </summary>
        [SerializeField]
        private Slider _soundSlider;

        /// <summary>
        /// Record button.
        /// </summary>
        [SerializeField]
        private RecButton _recButton;

        /// <summary>
        /// Version of game.
        /// </summary>
        [SerializeField]
        private Text _versionLabel;

        /// <summary>
        /// Parent of the recording controls, hidden in Start when recording is unavailable.
        /// </summary>
        [SerializeField]
        private GameObject _recordElement;

        //=======================================
        // Unity functions
        //=======================================

        protected override void Start()
        {
            base.Start();

            // Load default values.
            _musicSlider.value = GameSettings.MusicVolume;
            _soundSlider.value = GameSettings.SoundVolume;
            // Values are loaded before the listeners are added, so these initial assignments do
            // not run the handlers, play a click sound or log an event.
            _recButton.IsOn = GameSettings.IsRecording;

            _musicSlider.onValueChanged.AddListener(OnMusicSliderValueChanged);
            _soundSlider.onValueChanged.AddListener(OnSoundSliderValueChanged);
            _recButton.OnValueChanged += OnRecordingValueChanged;
            
            _versionLabel.text = string.Format("{0} {1}", ScriptLocalization.Version, GameManager.Instance.Version);

            // Recording controls stay visible only when recording is both supported and ready;
            // this is checked once, in Start.
            _recordElement.SetActive(PluginsManager.Instance.IsRecordingSupported && PluginsManager.Instance.IsReadyForRecording);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            _musicSlider.onValueChanged.RemoveListener(OnMusicSliderValueChanged);
            _soundSlider.onValueChanged.RemoveListener(OnSoundSliderValueChanged);
            // Each listener added in Start is removed here with the same handler, so the controls
            // stop calling into this window once it is destroyed.
            _recButton.OnValueChanged -= OnRecordingValueChanged;
        }

        //=======================================
        // Functions
        //=======================================

        public override void Open()
        {
            base.Open();
        }

        public override void Close()
        {
            base.Close();
        }

        //=======================================
        // Event
        //=======================================

        public void OnBackButtonClicked()
        {
            AudioManager.Instance.PlaySfx("ButtonClicked");
            // Closes whichever window is active rather than opening a fixed one.
            UIManager.Instance.CloseActiveWindow();
        }

        

        // Event.
        public void OnMusicSliderValueChanged(float value)
        {
            // The slider value passes through unchanged, so the slider's range sets the volume
            // range.
            AudioManager.Instance.MusicVolume = value;
            GameSettings.MusicVolume = value;
        }

        // Event.
        public void OnMusicSliderClicked()
        {
            // The click handlers only play a sound and log an event; volume itself changes through
            // the value-changed handlers.
            AudioManager.Instance.PlaySfx("ButtonClicked");
            PluginsManager.Instance.LogEvent(new AnalyticsEvent() { Category = Constants.Category.Settings, Action = "Music"});
        }

        // Event.
        public void OnSoundSliderValueChanged(float value)
        {
            AudioManager.Instance.SoundVolume = value;
            GameSettings.SoundVolume = value;
        }

        // Event.
        public void OnSoundSliderClicked()
        {
            AudioManager.Instance.PlaySfx("ButtonClicked");
            PluginsManager.Instance.LogEvent(new AnalyticsEvent() { Category = Constants.Category.Settings, Action = "FX" });
        }

        // Event.
        public void OnRecordingValueChanged(bool value)
        {
            AudioManager.Instance.PlaySfx("ButtonClicked");
            // The setting is stored whether on or off. Only turning it on shows a warning popup
            // with a single OK button and no coins display.
            GameSettings.IsRecording = value;
            if (value)
            {
                SystemPopup popup = UIManager.Instance.GetWindow<SystemPopup>();
                popup.TitleText = ScriptLocalization.Warning;
                popup.BodyActive = true;
                popup.BodyText = ScriptLocalization.FpsMessage;
                popup.Type = SystemPopupType.Fps;
                popup.OkTitle = ScriptLocalization.Ok;
                popup.CancelActive = false;
                popup.CoinsActive = false;
                UIManager.Instance.OpenWindow(popup);
            }
            // Logged for both values, labelled On or Off.
            PluginsManager.Instance.LogEvent(new AnalyticsEvent() { Category = Constants.Category.Settings, Action = "Record", Label = value ? "On" : "Off"});
        }

        // Event.
        public void OnEmailSupportButtonClicked()
        {
            AudioManager.Instance.PlaySfx("ButtonClicked");
            PluginsManager.Instance.EmailSupport();
            PluginsManager.Instance.LogEvent(new AnalyticsEvent() { Category = Constants.Category.Settings, Action = "Support" });
        }

        // Event.
        public void OnPrivacyPolicyButtonClicked()
        {
            AudioManager.Instance.PlaySfx("ButtonClicked");
            WebView popup = UIManager.Instance.GetWindow<WebView>();
            // Url is assigned before OpenWindow, so the page is known when the window opens.
            popup.Url = Constants.PrivacyUrl;
            UIManager.Instance.OpenWindow(popup);
            PluginsManager.Instance.LogEvent(new AnalyticsEvent() { Category = Constants.Category.Settings, Action = "Privacy" });
        }

        /// <summary>
        /// Same steps as the privacy button, with a different Url and analytics action.
        /// </summary>
        public void OnFacebookButtonClicked()
        {
            AudioManager.Instance.PlaySfx("ButtonClicked");
            WebView popup = UIManager.Instance.GetWindow<WebView>();
            popup.Url = Constants.FBUrl;
            UIManager.Instance.OpenWindow(popup);
            PluginsManager.Instance.LogEvent(new AnalyticsEvent() { Category = Constants.Category.Settings, Action = "FB" });
        }

        public void OnTwitterButtonClicked()
        {
            AudioManager.Instance.PlaySfx("ButtonClicked");
            WebView popup = UIManager.Instance.GetWindow<WebView>();
            popup.Url = Constants.TwitterUrl;
            UIManager.Instance.OpenWindow(popup);
            PluginsManager.Instance.LogEvent(new AnalyticsEvent() { Category = Constants.Category.Settings, Action = "Twitter" });
        }

        public void OnRateButtonClicked()
        {
            AudioManager.Instance.PlaySfx("ButtonClicked");
            UniRate.Instance.RateIfNetworkAvailable();
            PluginsManager.Instance.LogEvent(new AnalyticsEvent() { Category = Constants.Category.Settings, Action = "RateMe" });
        }
    }
}
