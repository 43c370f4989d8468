/*
 * Shows a randomly chosen item icon inside the portal device and plays its working sounds.
 * OnAnimationStarted picks the item index and sprite. IsItemStone compares that index with the
 * configured stone slot, which lets the main menu tell when the stone is shown.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace QuavaRa.UI
{
    public class PortalDevice : MonoBehaviour
    {
        //=======================================
        // Privates
        //=======================================

        [SerializeField]
        private List<Sprite> _itemIcons;

        [SerializeField]
        private Image _icon;

        /// <summary>
        /// Position of the stone sprite in _itemIcons; IsItemStone is true only while this index is
        /// the one drawn.
        /// </summary>
        [SerializeField]
        private int _stoneIndex;

        private int _itemIndex;

        /// <summary>
        /// Animator.
        /// </summary>
        private Animator _animator;

        //=======================================
        // Unity functions
        //=======================================

        private void Awake()
        {
            // Cached once here; MainMenu reaches it through the Animator property to fire the Work
            // trigger.
            _animator = GetComponent<Animator>();
        }

        //=======================================
        // Properties
        //=======================================

        public Animator Animator
        {
            get { return _animator; }
        }

        //=======================================
        // Properties
        //=======================================

        public bool IsItemStone
        {
            get { return _itemIndex == _stoneIndex; }
        }

        //=======================================
        // Event
        //=======================================

        public void OnAnimationStarted()
        {
            AudioManager.Instance.PlaySfx("PortalDeviceWorking0");

            // The integer Random.Range excludes its upper bound, so with 5 icons the index is 0 to
            // 4.
            _itemIndex = Random.Range(0, _itemIcons.Count);
            _icon.sprite = _itemIcons[_itemIndex];
            // Resizes the image to the new sprite's own pixel size, because successive icons can
            // differ in size.
            _icon.SetNativeSize();
        }

        private void OnPortalDeviceRotate()
        {
            AudioManager.Instance.PlaySfx("PortalDeviceWorking0");
        }

        private void OnPortalDeviceOpen()
        {
            AudioManager.Instance.PlaySfx("PortalDeviceWorking1");
        }

        private void OnPortalDeviceClose()
        {
            AudioManager.Instance.PlaySfx("PortalDeviceWorking1");
        }
    }
}
