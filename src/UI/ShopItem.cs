/*
 * Shows one shop entry's title, price and button. Shop fills it in and stores in Index the
 * product's position in the store list. Disabled toggles the _disabler object, which Shop turns on
 * for bought or unavailable entries.
 */
using UnityEngine;
using UnityEngine.UI;

namespace QuavaRa.UI
{
	public class ShopItem : MonoBehaviour
	{
		#region Variables
		private int _index;

		[SerializeField]
		private Text _titleLabel;
		[SerializeField]
		private Text _priceLabel;
		[SerializeField]
		private Button _button;
		[SerializeField]
		private GameObject _disabler;

		public int Index { get { return _index; } set { _index = value; } }

		public string TitleText { get { return _titleLabel.text; } set { _titleLabel.text = value; } }
		public int FontSize { get { return _titleLabel.fontSize; } set { _titleLabel.fontSize = value; } }
		public string PriceText { get { return _priceLabel.text; } set { _priceLabel.text = value; } }

		public Button Button { get { return _button; } }

		public bool Disabled { get { return _disabler.activeSelf; } set { _disabler.SetActive(value); } }
		#endregion
	}
}
