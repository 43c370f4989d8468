/*
 * Runs a character selection window where the player scrolls through character pages, selects
 * unlocked characters, buys locked ones with coins, and watches rewarded videos for coins. Awake
 * seeds _currentPage from the saved selection. The scroll snap's page event drives the select
 * button label and which item animates. Open sets the free coins button from the plugin cooldown
 * and availability, subscribes to plugin and coin frame events, and attaches item click listeners.
 * Close removes those subscriptions and stops the button timer.
 */
using I2.Loc;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace QuavaRa.UI
{
    public class CharacterSelect : Window
    {
        [SerializeField]
        private UnityEngine.UI.Extensions.HorizontalScrollSnap _horizontalScrollSnap;
        [SerializeField]
        private List<CharacterItem> _characters;
        [SerializeField]
        private UIButton _selectButton;
        [SerializeField]
        private RewardedVideoButton _freeCoinsButton;
        [SerializeField]
        private CoinsFrame _coinsFrame;

        /// <summary>
        /// Page whose item animates and whose lock state sets the select button text; starts at the
        /// saved character.
        /// </summary>
        private int _currentPage;

        protected override void Awake()
        {
            base.Awake();

            _currentPage = (int)GameManager.Instance.PlayerData.SelectedCharacter;
        }

        protected override void Start()
        {
            base.Start();

            // Subscribed once for the component's lifetime and removed in OnDestroy, unlike the
            // plugin events, which are tied to Open and Close.
            _horizontalScrollSnap.OnPageChanged += OnScrollRectDidChangedPage;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            _horizontalScrollSnap.OnPageChanged -= OnScrollRectDidChangedPage;
        }

        public override void Open()
        {
            base.Open();

            // A nonzero cooldown comes first, so a running timer wins even when a video is
            // available; for example, a cooldown of 30 calls ApplyTimer(30) and disables the
            // button.
            if (PluginsManager.Instance.RewardedVideoCooldown != 0)
            {
                _freeCoinsButton.ApplyTimer(PluginsManager.Instance.RewardedVideoCooldown);
                _freeCoinsButton.Interactable = false;
            }
            else if (PluginsManager.Instance.RewardedVideoAvailable)
            {
                _freeCoinsButton.Text = string.Format("+{0}", PluginsManager.Instance.RemoteData.WatchVideoReward);
                _freeCoinsButton.Interactable = true;
            }
            else
            {
                _freeCoinsButton.Text = ScriptLocalization.NotAvailable;
                _freeCoinsButton.Interactable = false;
            }

            // Close removes each of these subscriptions, so Open and Close must alternate or
            // handlers run twice.
            PluginsManager.Instance.OnRewardedVideoCompleted += OnRewardedVideoCompleted;
            PluginsManager.Instance.OnRewardedVideoTimerExpired += OnRewardedVideoTimerExpired;

            PluginsManager.Instance.OnGamePause += OnPause;

            _coinsFrame.OnShopOpen += OnShopOpened;

            // The listener of an earlier Open is removed, so each item keeps one.
            for (int i = 0; i < _characters.Count; i++)
            {
                CharacterItem item = _characters[i];
                // The lambda captures the per-iteration local item, not the shared for-loop
                // variable i, so each listener reads its own Index when clicked.
                item.Index = i;

                item.IsLocked = !GameManager.Instance.IsCharacterUnlocked(i);

                UnityEngine.Events.UnityAction action = () => {
                    OnCharacterItemClicked(item.Index);
                };
                item.RemoveAllListeners();
                item.AddListener(action);
            }

            // Without sync this only moves the IsSelected flags, with no scrolling, sound, save or
            // analytics.
            SelectCharacter((int)GameManager.Instance.PlayerData.SelectedCharacter);

            _horizontalScrollSnap.DefaultPage = _currentPage;
            // Calling the handler directly with the current page refreshes the button and
            // animation without the slide sound, because the page doesn't change.
            OnScrollRectDidChangedPage(_currentPage);

            _coinsFrame.UpdateValue();
        }

        public override void Close()
        {
            base.Close();

            PluginsManager.Instance.OnRewardedVideoCompleted -= OnRewardedVideoCompleted;
            PluginsManager.Instance.OnRewardedVideoTimerExpired -= OnRewardedVideoTimerExpired;

            PluginsManager.Instance.OnGamePause -= OnPause;

            _coinsFrame.OnShopOpen -= OnShopOpened;

            // Open restarts the timer from the current cooldown.
            _freeCoinsButton.StopTimer();
        }

        public void OnBackButtonClicked()
        {
            AudioManager.Instance.PlaySfx("ButtonClicked");

            UIManager.Instance.OpenWindow(UIManager.Instance.GetWindow<MainMenu>());
        }

        public void OnRewardedVideoButtonClicked()
        {
            AudioManager.Instance.PlaySfx("GoldenButtonClicked");

            PluginsManager.Instance.ShowRewardedVideo();

            PluginsManager.Instance.LogEvent(new AnalyticsEvent
            {
                Category = Constants.Category.Characters,
                Action = "GetCoins"
            });
        }

        public void OnSelectButtonClicked()
        {
            AudioManager.Instance.PlaySfx("ButtonClicked");

            int currentScreen = _horizontalScrollSnap.CurrentScreen();

            // Pressing Select on the page that is already selected only plays the click sound.
            if (currentScreen == (int)GameManager.Instance.PlayerData.SelectedCharacter)
                return;

            SelectCharacter(currentScreen, true);
        }

        private void OnCharacterItemClicked(int index)
        {
            if (index == (int)GameManager.Instance.PlayerData.SelectedCharacter)
                return;

            SelectCharacter(index, true);
        }

        /// <summary>
        /// Locked characters go to purchase, and unlocked ones become selected. With a price of
        /// 500, 600 coins opens a confirm popup showing -500, while 300 coins opens the shop
        /// instead. Only sync adds scrolling, sound, saving and logging.
        /// </summary>
        private void SelectCharacter(int index, bool sync = false)
        {
            if (_characters[index].IsLocked)
            {
                if (GameManager.Instance.PlayerCoins >= _characters[index].Price)
                {
                    SystemPopup popup = UIManager.Instance.GetWindow<SystemPopup>();
                    popup.TitleText = ScriptLocalization.SpendCoins;
                    popup.BodyActive = false;
                    popup.Type = SystemPopupType.CoinsSpend;
                    popup.OkTitle = ScriptLocalization.Ok;
                    popup.CancelActive = true;
                    popup.CancelText = ScriptLocalization.Cancel;
                    popup.CoinsActive = true;
                    // Negative so the popup shows the coins as spent.
                    popup.CoinsAmount = -_characters[index].Price;
                    popup.OnOkClicked = () => {
                        AudioManager.Instance.PlaySfx("NewCharacterUnlocked");

                        _coinsFrame.UpdateValue();

                        GameManager.Instance.UnlockCharacter(index);
                        // Unlocking doesn't select the character; it only clears the lock flag.
                        _characters[index].IsLocked = false;

                        // Relabels only when the bought character is on screen; other pages get
                        // their label when scrolled to.
                        if (_currentPage == index)
                            _selectButton.Text = ScriptLocalization.Select;

                        PluginsManager.Instance.LogEvent(new AnalyticsEvent
                        {
                            Category = Constants.Category.Characters,
                            Action = "CharacterUnlock",
                            Label = ((Character)index).ToString(),
                            Value = -_characters[index].Price
                        });
                    };
                    UIManager.Instance.OpenWindow(popup);
                }
                else
                    OnShopOpened();
            }
            else
            {
                // The old flag is cleared before SelectedCharacter is overwritten, because both
                // lines index through it; swapped, the new item would lose its flag.
                _characters[(int)GameManager.Instance.PlayerData.SelectedCharacter].IsSelected = false;
                GameManager.Instance.PlayerData.SelectedCharacter = (Character)index;
                _characters[(int)GameManager.Instance.PlayerData.SelectedCharacter].IsSelected = true;

                if (sync)
                {
                    // Scrolls to the chosen page, since a tapped item need not be the one in view.
                    _horizontalScrollSnap.ChangeScreen(index, true);

                    AudioManager.Instance.PlaySfx("TankSelected");

                    GameManager.Instance.SyncPlayerData();

                    PluginsManager.Instance.LogEvent(new AnalyticsEvent
                    {
                        Category = Constants.Category.Characters,
                        Action = "CharacterSelect",
                        Label = ((Character)index).ToString()
                    });
                }
            }
        }

        private void OnScrollRectDidChangedPage(int pageIndex)
        {
            // Silent when the page is unchanged, as in Open's direct call.
            if (_currentPage != pageIndex)
                AudioManager.Instance.PlaySfx("TankSlide");

            // The previous item stops animating before _currentPage moves, so only the visible
            // item animates.
            _characters[_currentPage].IsAnimating = false;

            _currentPage = pageIndex;

            _characters[_currentPage].IsAnimating = true;

            // Both branches show the button; only the text depends on the lock state.
            if (_characters[_currentPage].IsLocked)
            {
                _selectButton.Active = true;
                _selectButton.Text = ScriptLocalization.Unlock;
            }
            else
            {
                _selectButton.Active = true;
                _selectButton.Text = ScriptLocalization.Select;
            }
        }

        private void OnRewardedVideoCompleted()
        {
            // With the Shop open, no popup appears, and this handler doesn't start the cooldown.
            if (!UIManager.Instance.IsWindowOpen(UIManager.Instance.GetWindow<Shop>()))
            {
                SystemPopup popup = UIManager.Instance.GetWindow<SystemPopup>();
                popup.TitleText = ScriptLocalization.CoinsReceived;
                popup.BodyActive = false;
                popup.Type = SystemPopupType.CoinsReceived;
                popup.OkTitle = ScriptLocalization.Ok;
                popup.CancelActive = false;
                popup.CoinsActive = true;
                popup.CoinsAmount = PluginsManager.Instance.RemoteData.WatchVideoReward;
                popup.OnOkClicked = () => {
                    _coinsFrame.UpdateValue();

                    // The cooldown is read after this call, so the button timer uses whatever
                    // value the call leaves.
                    PluginsManager.Instance.RewardedVideoTimer(PluginsManager.Instance.RemoteData.DelayBetweenRewardedVideo);

                    _freeCoinsButton.Interactable = false;
                    _freeCoinsButton.ApplyTimer(PluginsManager.Instance.RewardedVideoCooldown);

                    PluginsManager.Instance.LogEvent(new AnalyticsEvent
                    {
                        Category = Constants.Category.Characters,
                        Action = "ReceivedCoins",
                        Value = PluginsManager.Instance.RemoteData.WatchVideoReward
                    });
                };
                UIManager.Instance.OpenWindow(popup);
            }
        }

        private void OnRewardedVideoTimerExpired()
        {
            _freeCoinsButton.StopTimer();
            _freeCoinsButton.Interactable = true;
            _freeCoinsButton.Text = string.Format("+{0}", PluginsManager.Instance.RemoteData.WatchVideoReward);
            // When no video is available the button is hidden rather than left enabled.
            _freeCoinsButton.Active = PluginsManager.Instance.RewardedVideoAvailable;
        }

        private void OnShopOpened()
        {
            AudioManager.Instance.PlaySfx("BagOfCoinsClicked");

            Shop shop = UIManager.Instance.GetWindow<Shop>();
            // Replaced each time the shop is opened from here. Lock states are re-read for all
            // items, since shop purchases may unlock characters. The button text only ever moves
            // to Select here.
            shop.OnUpdateCoinsValue = () => {
                // Same cooldown check as Open, but with no else, so the button's state is
                // untouched when the cooldown is zero.
                if (PluginsManager.Instance.RewardedVideoCooldown != 0)
                {
                    _freeCoinsButton.ApplyTimer(PluginsManager.Instance.RewardedVideoCooldown);
                    _freeCoinsButton.Interactable = false;
                }

                _coinsFrame.UpdateValue();

                for (int i = 0; i < _characters.Count; i++)
                {
                    CharacterItem item = _characters[i];
                    item.IsLocked = !GameManager.Instance.IsCharacterUnlocked(i);

                    if (_currentPage == i && GameManager.Instance.IsCharacterUnlocked(i))
                        _selectButton.Text = ScriptLocalization.Select;
                }
            };
            UIManager.Instance.OpenWindow(shop);
        }

        private void OnPause(bool pause)
        {
            // Stops the countdown on pause and restarts it from the current cooldown on resume; a
            // zero cooldown does nothing.
            if (PluginsManager.Instance.RewardedVideoCooldown != 0)
            {
                if (pause)
                    _freeCoinsButton.StopTimer();
                else
                    _freeCoinsButton.ApplyTimer(PluginsManager.Instance.RewardedVideoCooldown);
            }
        }
    }
}
