/*
 * Runs the in-game pause window and reports the player's choice through events. Resume, replay and
 * skip-level are raised for outside listeners, while going to the menu loads the menu scene
 * directly. Open subscribes to the coins frame's shop request and refreshes the coin display and
 * skip price; Close unsubscribes again. Skipping costs coins at a remotely supplied price and goes
 * through a confirmation popup. When coins fall short, the shop opens instead.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace QuavaRa.UI
{
    public class PauseMenu : Window
    {
        //=======================================
        // Privates
        //=======================================

        [SerializeField]
        private CoinsFrame _coinsFrame;

        [SerializeField]
        private SkipLevelButton _skipLevelButton;

        /// <summary>
        /// Set by callers through DeathCount; in this class it is read only when logging a restart.
        /// </summary>
        private int _deathCount;
        
        //=======================================
        // Events
        //=======================================
        
        public event System.Action OnGameResume;
        public event System.Action OnSkipLevel;
        public event System.Action OnGameReplay;

        //=======================================
        // Properties
        //=======================================

        public int DeathCount
        {
            get { return _deathCount; }
            set { _deathCount = value; }
        }

        //=======================================
        // Functions
        //=======================================

        public override void Open()
        {
            base.Open();

            // Prepare events.
            _coinsFrame.OnShopOpen += OnShopOpened;

            _coinsFrame.UpdateValue();
            _skipLevelButton.PriceText = PluginsManager.Instance.RemoteData.SkipLevelPrice.ToString();
        }

        public override void Close()
        {
            base.Close();

            _coinsFrame.OnShopOpen -= OnShopOpened;
        }

        //=======================================
        // Event
        //=======================================

        public void OnResumeButtonClicked()
        {
            AudioManager.Instance.PlaySfx("ButtonClicked");

            if (OnGameResume != null)
            {
                OnGameResume();
            }
        }

        public void OnSkipLevelButtonClicked()
        {
            // Compares coins with the remote price, e.g. 40 coins against a price of 50 opens the
            // shop instead of the popup.
            if (GameManager.Instance.PlayerCoins >= PluginsManager.Instance.RemoteData.SkipLevelPrice)
            {
                AudioManager.Instance.PlaySfx("GoldenButtonClicked");
                SystemPopup popup = UIManager.Instance.GetWindow<SystemPopup>();
                popup.TitleText = ScriptLocalization.SpendCoins;
                popup.BodyActive = false;
                popup.Type = SystemPopupType.CoinsSpend;
                popup.OkTitle = ScriptLocalization.Ok;
                popup.CancelActive = true;
                popup.CancelText = ScriptLocalization.Cancel;
                popup.CoinsActive = true;
                // Negative so the popup shows a spend, e.g. a price of 50 shows as -50.
                popup.CoinsAmount = -PluginsManager.Instance.RemoteData.SkipLevelPrice;
                popup.OnOkClicked = () =>
                {
                    // Runs only when the player confirms. The coin display is refreshed before
                    // OnSkipLevel is raised, and the label records world and level as world-level,
                    // e.g. 2-7.
                    _coinsFrame.UpdateValue();
                    PluginsManager.Instance.LogEvent(new AnalyticsEvent() { Category = Constants.Category.Game, Action = "LevelSkipped", Label = string.Format("{0}-{1}", GameManager.Instance.WorldIndex, GameManager.Instance.LevelNumber), Value = -PluginsManager.Instance.RemoteData.SkipLevelPrice });

                    if (OnSkipLevel != null)
                    {
                        OnSkipLevel();
                    }
                };
                UIManager.Instance.OpenWindow(popup);
            }
            else
            {
                OnShopOpened();
            }
        }

        // Event.
        public void OnRestartButtonClicked()
        {
            AudioManager.Instance.PlaySfx("ButtonClicked");
            PluginsManager.Instance.LogEvent(new AnalyticsEvent() { Category = Constants.Category.Game, Action = "LevelResetPause", Label = string.Format("{0}-{1}", GameManager.Instance.WorldIndex, GameManager.Instance.LevelNumber), Deaths = DeathCount.ToString() });
            
            if (OnGameReplay != null)
            {
                OnGameReplay();
            }
        }

        // Event.
        public void OnMenuButtonClicked()
        {
            // Stop EveryPlay recording.
            PluginsManager.Instance.StopRecording(() =>
            {
                // Everything in this callback waits until StopRecording invokes it.
                AudioManager.Instance.StopCharacterSound();
                AudioManager.Instance.PlaySfx("ButtonClicked");
                // Time.timeScale persists across scene loads, so it is set back to normal speed
                // before the menu loads.
                Time.timeScale = 1.0f;
                // Makes the menu come up on level select. LevelSelect.Open then keeps this
                // LevelNumber, since it only auto-picks a level when the default menu is the main
                // menu.
                GameManager.Instance.DefaultMenu = MenuType.LevelSelect;
                GameManager.Instance.LoadSceneAsync(GameScenes.Menu);
            });
            
        }
        
        // Event.

        private void OnShopOpened()
        {
            AudioManager.Instance.PlaySfx("BagOfCoinsClicked");

            Shop shop = UIManager.Instance.GetWindow<Shop>();
            // Assignment replaces any earlier callback on the shared Shop window, so coin changes
            // made in the shop refresh this frame.
            shop.OnUpdateCoinsValue = () =>
            {
                _coinsFrame.UpdateValue();
            };
            UIManager.Instance.OpenWindow(shop);
        }
    }
}
