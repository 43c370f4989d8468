/*
 * Wraps a Text reference. Active shows or hides the whole GameObject, which SystemPopup uses for
 * its body and coin labels.
 */
using UnityEngine;
using UnityEngine.UI;

namespace QuavaRa.UI
{
	public class UILabel : MonoBehaviour
	{
		#region Variables
		[SerializeField]
		private Text _label;
		#endregion

		#region Properties
		public bool Active { get { return gameObject.activeSelf; } set { gameObject.SetActive(value); } }
		public string Text { get { return _label.text; } set { _label.text = value; } }
		public Color Color { get { return _label.color; } set { _label.color = value; } }
		#endregion
	}
}
