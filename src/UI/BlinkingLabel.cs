/*
 * Wraps a Text label whose blinking is driven by an Animator bool parameter. Awake fetches the
 * Animator, Text and RectTransform from the same GameObject, so the properties work only after
 * Awake has run.
 */
using UnityEngine;
using UnityEngine.UI;

namespace QuavaRa.UI
{
	public class BlinkingLabel : MonoBehaviour
	{
		#region Variables
		/// <summary>
		/// Name of the Animator bool parameter that both IsBlinking accessors read and write.
		/// </summary>
		private const string IsBlinkingKey = "IsBlinking";

		private Animator _animator;
		private Text _label;
		private RectTransform _rectTransform;
		#endregion
		#region Properties
		public string Text { get { return _label.text; } set { _label.text = value; } }
		public RectTransform RectTransform { get { return _rectTransform; } }

		public bool IsBlinking { get { return _animator.GetBool(IsBlinkingKey); } set { _animator.SetBool(IsBlinkingKey, value); } }
		#endregion
		#region Unity methods
		void Awake()
		{
			_animator = GetComponent<Animator>();
			_label = GetComponent<Text>();
			_rectTransform = GetComponent<RectTransform>();
		}
		#endregion 
	}
}
