/*
 * Shows one level in the level picker; the owner sets index, icon, lock and counters, and wires
 * its click through AddListener.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace QuavaRa.UI
{
    /// <summary>
    /// One level in the level picker: number, control type, lock, deaths and gems.
    /// </summary>
    public class GridItem : MonoBehaviour
    {
        [SerializeField]
        private Button _button;

        [SerializeField]
        private Text _indexLabel;

        [SerializeField]
        private Image _controlTypeImage;

        [SerializeField]
        private GameObject _locker;

        [SerializeField]
        private Text _deathLabel;

        [SerializeField]
        private Text _gemLabel;

        private int _index;

        public int Index
        {
            get { return _index; }
            set
            {
                _index = value;
                // Index is zero-based but shown one-based: index 0 shows "1".
                _indexLabel.text = (value + 1).ToString();
            }
        }

        public Sprite ControlTypeIcon
        {
            get { return _controlTypeImage.sprite; }
            set { _controlTypeImage.sprite = value; }
        }

        public bool IsLocked
        {
            get { return _locker.activeSelf; }
            // The lock flag is simply the overlay's active state, so both always agree.
            set { _locker.SetActive(value); }
        }

        public string DeathText
        {
            get { return _deathLabel.text; }
            set { _deathLabel.text = value; }
        }

        public string GemText
        {
            get { return _gemLabel.text; }
            set { _gemLabel.text = value; }
        }

        /// <summary>
        /// Listeners accumulate; call RemoveAllListeners before rewiring a reused item, or one
        /// click runs every earlier action.
        /// </summary>
        public void AddListener(UnityAction action)
        {
            _button.onClick.AddListener(action);
        }

        /// <summary>
        /// Removes only listeners added from code; ones set in the Inspector stay.
        /// </summary>
        public void RemoveAllListeners()
        {
            _button.onClick.RemoveAllListeners();
        }
    }
}
