/*
 * Shows the player's coin count and, when clicked, calls OnShopOpen if it is set; the pointer down
 * and up handlers are empty.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace QuavaRa.UI
{
    public class CoinsFrame : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
    {
        [SerializeField]
        private Text _coinsLabel;

        /// <summary>
        /// CharacterSelect attaches this in Open and removes it in Close, so clicks reach it only
        /// while that window is open.
        /// </summary>
        public Action OnShopOpen;

        public void UpdateValue()
        {
            _coinsLabel.text = GameManager.Instance.PlayerCoins.ToString();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
        }

        public void OnPointerUp(PointerEventData eventData)
        {
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (OnShopOpen != null)
                OnShopOpen();
        }
    }
}
