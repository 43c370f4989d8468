/*
 * One shared dialog that callers set up field by field before opening it through UIManager. Type
 * picks the icon, and CoinsAmount sets a signed, coloured amount. For coin types, OK adds that
 * amount to the player's coins and saves them before the window closes and OnOkClicked runs.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

namespace QuavaRa.UI {
	public class SystemPopup : Window
    {
        #region Variables
		[SerializeField]
		private Text _titleLabel;

		[SerializeField]
		private UILabel _bodyLabel;

		[SerializeField]
		private Image _icon;
		[SerializeField]
		private Sprite[] _icons;

		[SerializeField] 
		private UIButton _okButton;
		[SerializeField]
		private UIButton _cancelButton;

		[SerializeField]
		private UILabel _coinsLabel;
		[SerializeField]
		private Color _coinsReceivedColor;
		[SerializeField]
		private Color _coinsSpendColor;

		private SystemPopupType _type;
		private int _coinsAmount;

		/// <summary>
		/// Plain fields that keep their last value, so each caller assigns its own handlers before
		/// opening.
		/// </summary>
		public Action OnOkClicked;
		public Action OnCancelClicked;
		#endregion
		#region Properties
		public string TitleText { get { return _titleLabel.text; } set { _titleLabel.text = value; } }
		public string BodyText { get { return _bodyLabel.Text; } set { _bodyLabel.Text = value; } }
		public string OkTitle { get { return _okButton.Text; } set { _okButton.Text = value; } }
		public string CancelText { get { return _cancelButton.Text; } set { _cancelButton.Text = value; } }
		public SystemPopupType Type { get { return _type; }
			set
			{
				_type = value;
				// _icons must follow the order of SystemPopupType, since the enum value is the
				// array index.
				_icon.sprite = _icons[(int)_type];
				_icon.SetNativeSize();
			}
		}

		public int CoinsAmount
		{
			get { return _coinsAmount; }
			set
			{
				_coinsAmount = value;
				// "+0;-0" prints 5 as "+5" and -5 as "-5". Zero takes the first section and prints
				// "+0".
				_coinsLabel.Text = _coinsAmount.ToString("+0;-0");
				// Only amounts above zero get the received colour; zero and negatives get the
				// spend colour.
				_coinsLabel.Color = _coinsAmount > 0 ? _coinsReceivedColor : _coinsSpendColor;
			}
		}

		public bool BodyActive { get { return _bodyLabel.Active; } set { _bodyLabel.Active = value; } }
		public bool CoinsActive { get { return _coinsLabel.Active; } set { _coinsLabel.Active = value; } }
		public bool CancelActive { get { return _cancelButton.Active; } set { _cancelButton.Active = value; } }
		#endregion

		#region Unity methods
		protected override void Awake()
		{
			base.Awake();
		}
		#endregion

		#region Window
		public override void Open()
		{
			base.Open();
		}

		public override void Close()
		{
			base.Close();
		}
		#endregion

		#region Callbacks
		public void OnOkButtonClicked()
		{
			// Sound
			string sound = "ButtonClicked";
			if (_type == SystemPopupType.CoinsReceived || _type == SystemPopupType.CoinsSpend)
			{
				sound = _coinsAmount > 0 ? "CoinsEearned" : "CoinsSpent";
				UpdateCoinsValue();
			}
			AudioManager.Instance.PlaySfx(sound);

			// Coins are credited before the window closes and before the callback, so callbacks
			// already see the updated total.
			UIManager.Instance.CloseActiveWindow();
			if (OnOkClicked != null)
				OnOkClicked();
		}

		public void OnCancelButtonClicked()
		{
			AudioManager.Instance.PlaySfx("ButtonClicked");
			UIManager.Instance.CloseActiveWindow();
			if (OnCancelClicked != null)
				OnCancelClicked();
		}
		#endregion

		#region Methods
		private void UpdateCoinsValue()
		{
			GameManager.Instance.PlayerCoins += _coinsAmount;
			GameManager.Instance.SyncPlayerData();
		}
		#endregion
	}
}
