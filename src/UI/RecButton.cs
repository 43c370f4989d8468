/*
 * Wraps a Toggle on the same object as an on/off button. Each value change swaps the icon sprite
 * and passes the new value to OnValueChanged. RequireComponent ensures the Toggle that Awake
 * fetches is present.
 */
using UnityEngine;
using UnityEngine.UI;

namespace QuavaRa.UI
{
    [RequireComponent(typeof(Toggle))]
    public class RecButton : MonoBehaviour
    {
        //=======================================
        // Privates
        //=======================================

        [SerializeField]
        private Sprite _on;

        [SerializeField]
        private Sprite _off;

        [SerializeField]
        private Image _icon;

        //=======================================
        // Privates
        //=======================================

        private Toggle _toggle;

        //=======================================
        // Events
        //=======================================

        /// <summary>
        /// Event. Event, the button value has changed.
        /// </summary>
        public System.Action<bool> OnValueChanged;

        //=======================================
        // Unity functions
        //=======================================

        private void Awake()
        {
            _toggle = GetComponent<Toggle>();
            // Added in Awake and removed in OnDestroy, so the Toggle never calls back into a
            // destroyed component.
            _toggle.onValueChanged.AddListener(OnToggleValueChanged);
        }

        private void OnDestroy()
        {
            _toggle.onValueChanged.RemoveListener(OnToggleValueChanged);
        }
        
        //=======================================
        // Properties
        //=======================================

        public bool IsOn
        {
            get { return _toggle.isOn; }
            set
            {
                // Setting isOn to a different value fires the toggle's change event, so the icon
                // and OnValueChanged subscribers update as well.
                _toggle.isOn = value;
            }
        }

        // Event.
        private void OnToggleValueChanged(bool value)
        {
            _icon.sprite = value ? _on : _off;

            if (OnValueChanged != null)
            {
                OnValueChanged(value);
            }
        }
    }
}
