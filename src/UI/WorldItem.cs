/*
 * Button for one world in the world-select list, showing gem and death counts and, while locked, a
 * locker with unlock progress and a price. Selecting an unlocked world records it in GameManager
 * and opens LevelSelect. Selecting a locked one runs the unlock flow, which either asks to spend
 * coins through SystemPopup or opens the Shop when coins are short.
 */
using I2.Loc;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace QuavaRa.UI
{
    public class WorldItem : MonoBehaviour
    {
        [SerializeField]
        private Text _gemsLabel;
        [SerializeField]
        private Text _deathsLabel;
        [SerializeField]
        private GameObject _locker;
        [SerializeField]
        private Color _pressedColorNormal;
        [SerializeField]
        private Color _pressedColorLocked;
        [SerializeField]
        private GameScenes _worldIndex;
        [SerializeField]
        private ProgressBar _progressBar;
        [SerializeField]
        private Text _progressLabel;
        [SerializeField]
        private SkipLevelButton _unlockButton;
        [SerializeField]
        private int _unlockPrice;

        private Button _button;

        public GameScenes WorldIndex { get { return _worldIndex; } }

        /// <summary>
        /// Set these before Locked = true, because the setter reads them to fill the progress bar.
        /// </summary>
        public int LastUnlockedLevel { get; set; }
        public int TotalLevels { get; set; }

        public bool Locked
        {
            get
            {
                return _locker.activeSelf;
            }
            set
            {
                // Also swaps the pressed tint, so a locked item uses its own pressed color.
                _locker.SetActive(value);
                ColorBlock colors = _button.colors;
                colors.pressedColor = value ? _pressedColorLocked : _pressedColorNormal;
                _button.colors = colors;

                // Progress is measured against half of TotalLevels using integer division:
                // LastUnlockedLevel 7 and TotalLevels 21 give 21/2=10, a bar value of 0.7 and the
                // label "7/10".
                if (value)
                {
                    _progressBar.Value = (float)LastUnlockedLevel / (TotalLevels / 2);
                    _progressLabel.text = string.Format("{0}/{1}", LastUnlockedLevel, TotalLevels / 2);
                    _unlockButton.PriceText = _unlockPrice.ToString();
                }
            }
        }

        public string GemText { get { return _gemsLabel.text; } set { _gemsLabel.text = value; } }
        public string DeathText { get { return _deathsLabel.text; } set { _deathsLabel.text = value; } }

        private void Awake()
        {
            _button = GetComponent<Button>();
            // Clicks go to OnWorldItemSelected; OnDestroy removes every listener from this button.
            _button.onClick.AddListener(() => { OnWorldItemSelected(); });
        }

        private void OnDestroy()
        {
            _button.onClick.RemoveAllListeners();
        }

        public void OnWorldItemSelected()
        {
            if (!Locked)
            {
                AudioManager.Instance.PlaySfx("ButtonClicked");
                GameManager.Instance.WorldScene = _worldIndex;
                GameManager.Instance.DefaultMenu = MenuType.MainMenu;
                UIManager.Instance.OpenWindow(UIManager.Instance.GetWindow<LevelSelect>());
            }
            else
            {
                OnUnlockButtonClicked();
            }
        }

        public void OnUnlockButtonClicked()
        {
            AudioManager.Instance.PlaySfx("ButtonClicked");

            // Coins equal to the price are enough; the popup shows the price as a negative amount,
            // and the world unlocks only when OK is pressed.
            if (GameManager.Instance.PlayerCoins >= _unlockPrice)
            {
                SystemPopup popup = UIManager.Instance.GetWindow<SystemPopup>();
                popup.TitleText = ScriptLocalization.SpendCoins;
                popup.BodyActive = false;
                popup.Type = SystemPopupType.CoinsSpend;
                popup.OkTitle = ScriptLocalization.Ok;
                popup.CancelActive = true;
                popup.CancelText = ScriptLocalization.Cancel;
                popup.CoinsActive = true;
                popup.CoinsAmount = -_unlockPrice;
                popup.OnOkClicked = () =>
                {
                    AudioManager.Instance.PlaySfx("NewCharacterUnlocked");
                    GameManager.Instance.UnlockWorld(_worldIndex);
                    // Clearing Locked hides the locker and restores the normal pressed tint, but
                    // leaves the progress bar and label as they were.
                    Locked = false;
                    PluginsManager.Instance.LogEvent(new AnalyticsEvent() { Category = Constants.Category.Game, Action = "WorldUnlockBuy", Label = string.Format("{0}", _worldIndex) });
                };
                UIManager.Instance.OpenWindow(popup);
            }
            else
            {
                AudioManager.Instance.PlaySfx("BagOfCoinsClicked");
                UIManager.Instance.OpenWindow(UIManager.Instance.GetWindow<Shop>());
            }
        }
    }
}
