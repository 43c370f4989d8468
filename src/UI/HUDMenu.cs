/*
 * Lets game code write the HUD texts, enable the pause button and hear about pause clicks through
 * OnGamePause.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace QuavaRa.UI
{
    /// <summary>
    /// In-level overlay: level title, gem and death counters and the pause button.
    /// </summary>
    public class HUDMenu : Window
    {
        [SerializeField]
        private Text _titleLabel;

        [SerializeField]
        private Text _gemLabel;

        [SerializeField]
        private Text _deathLabel;

        [SerializeField]
        private Button _pauseButton;

        public event Action OnGamePause;

        public string TitleText
        {
            get { return _titleLabel.text; }
            set { _titleLabel.text = value; }
        }

        /// <summary>
        /// Labels are handed out whole, so callers set text and any other Text property directly.
        /// </summary>
        public Text GemLabel
        {
            get { return _gemLabel; }
        }

        public Text DeathLabel
        {
            get { return _deathLabel; }
        }

        public bool PauseButtonEnabled
        {
            get { return _pauseButton.interactable; }
            set { _pauseButton.interactable = value; }
        }

        // Event.
        public void OnPauseButtonClicked()
        {
            AudioManager.Instance.PlaySfx("ButtonClicked");

            // The click sound plays even with no subscriber; the null check keeps an unsubscribed
            // event from throwing.
            if (OnGamePause != null)
            {
                OnGamePause();
            }
        }
    }
}
