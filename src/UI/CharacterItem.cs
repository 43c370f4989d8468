/*
 * Drives one character page in the picker: a lock overlay whose active state is the lock flag, a
 * selection mark, an Animator bool for the idle animation and a price label filled from the
 * Inspector price.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace QuavaRa.UI
{
    /// <summary>
    /// One character page: its lock, selection mark, idle animation and price.
    /// </summary>
    public class CharacterItem : MonoBehaviour
    {
        private const string IsAnimatingKey = "IsAnimating";

        [SerializeField]
        private Button _button;

        [SerializeField]
        private GameObject _locker;

        [SerializeField]
        private GameObject _selectedMark;

        [SerializeField]
        private Animator _animator;

        [SerializeField]
        private Text _priceLabel;

        [SerializeField]
        private int _price;

        public int Index { get; set; }

        public int Price
        {
            get { return _price; }
        }

        public bool IsLocked
        {
            get { return _locker.activeSelf; }
            set
            {
                // Setting the lock either way also rewrites the price text, so the label shows
                // _price after the first assignment.
                _locker.SetActive(value);
                _priceLabel.text = _price.ToString();
            }
        }

        public bool IsSelected
        {
            get { return _selectedMark.activeSelf; }
            set { _selectedMark.SetActive(value); }
        }

        public bool IsAnimating
        {
            // The item's Animator controller must define a bool parameter named IsAnimating.
            get { return _animator.GetBool(IsAnimatingKey); }
            set { _animator.SetBool(IsAnimatingKey, value); }
        }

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
