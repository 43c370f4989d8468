/*
 * Runs the fortune wheel window: opening it re-enables the spin button, and one spin disables it,
 * picks a random entry from the remote wheel list and shows the system popup with either a coin
 * amount or a character unlock. The popup's OK button then calls OnUpdateCoinsValue, which this
 * class only passes on.
 */
using I2.Loc;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace QuavaRa.UI
{
    /// <summary>
    /// One spin per opening: grants a random wheel item, coins through the coins popup or the
    /// character it names, then raises OnUpdateCoinsValue.
    /// </summary>
    public class FortuneWheel : Window
    {
        [SerializeField]
        private UIButton _spinButton;

        public Action OnUpdateCoinsValue;

        public override void Open()
        {
            base.Open();

            _spinButton.Interactable = true;
        }

        // Event.
        public void OnSpinButtonClicked()
        {
            AudioManager.Instance.PlaySfx("GoldenButtonClicked");
            _spinButton.Interactable = false;

            List<WheelItem> items = PluginsManager.Instance.RemoteData.WheelItems;
            // Uniform pick; the integer Random.Range excludes its upper bound, so every index
            // 0..Count-1 is possible and the list must not be empty.
            WheelItem item = items[UnityEngine.Random.Range(0, items.Count)];

            SystemPopup popup = UIManager.Instance.GetWindow<SystemPopup>();
            popup.OkTitle = ScriptLocalization.Ok;
            popup.CancelActive = false;

            if (item.Type == WheelItemType.Coins)
            {
                popup.TitleText = ScriptLocalization.CoinsReceived;
                popup.BodyActive = false;
                popup.Type = SystemPopupType.CoinsReceived;
                popup.CoinsActive = true;
                popup.CoinsAmount = item.Value;
            }
            else
            {
                // An already owned character is not unlocked again, but the popup still appears.
                if (!GameManager.Instance.IsCharacterUnlocked(item.Value))
                {
                    GameManager.Instance.UnlockCharacter(item.Value);
                }

                AudioManager.Instance.PlaySfx("NewCharacterUnlocked");
                popup.TitleText = ScriptLocalization.Info;
                popup.BodyActive = true;
                popup.BodyText = ScriptLocalization.NewCharacter;
                // The popup type is the Character name plus "Unlocked", so SystemPopupType needs
                // such a member for each character the wheel can give.
                popup.Type = string.Format("{0}Unlocked", (Character)item.Value).ToEnum<SystemPopupType>();
                popup.CoinsActive = false;
            }

            popup.OnOkClicked = OnUpdateCoinsValue;
            UIManager.Instance.OpenWindow(popup);
        }

        // Event.
        public void OnCloseButtonClicked()
        {
            AudioManager.Instance.PlaySfx("ButtonClicked");
            UIManager.Instance.CloseActiveWindow();
        }
    }
}
