/*
 * Types the developer and publisher credits once Unity's own splash screen ends. Each label first
 * flashes the blink characters one by one, then types its text a few characters per step with a
 * key sound. The publisher label starts only when the developer label is done. Both use one step
 * length, chosen so the whole sequence fills the splash time minus the closing delay.
 */
using System;
using System.Collections;

using UnityEngine;
using UnityEngine.UI;


namespace QuavaRa.UI
{
	public class SplashScreen : Window
	{
		#region Variables
		[SerializeField]
		private Text _developerLabel;
		[SerializeField]
		private Text _publisherLabel;

		[SerializeField]
		private string _developerText;
		[SerializeField]
		private string _publisherText;

		[SerializeField]
		private string _blinkText;
		[SerializeField]
		private float _delayAfterFinished;

		[SerializeField]
		private int _developerCharsPerTime;
		[SerializeField]
		private int _publishCharsPerTime;
		#endregion

		#region Unity methods
		protected override void Start()
		{
			base.Start();
		}
		#endregion

		#region Window methods
		public override void Open()
		{
			base.Open();

			StartCoroutine(WaitForSplashScreen());
		}

		private IEnumerator WaitForSplashScreen()
		{
			while (Application.isShowingSplashScreen)
				yield return null;

			// Counted twice because both labels play the blink sequence.
			int blinkCharsCount = _blinkText.Length * 2;
			// Rounded up to the steps the loop below takes, e.g. 10 characters at 3 per step give 4.
			int developerCharsCount = (_developerText.Length + _developerCharsPerTime - 1) / _developerCharsPerTime;
			int publisherCharsCount = (_publisherText.Length + _publishCharsPerTime - 1) / _publishCharsPerTime;
			int totalCharsCount = blinkCharsCount + developerCharsCount + publisherCharsCount;
			// Example: a 5 s splash time, a 1 s delay, 4 blink characters, 10 developer characters
			// at 3 per step and 6 publisher characters at 2 give 8 + 4 + 3 = 15 steps of 4 / 15 ≈
			// 0.27 s. Both per-step counts must be above zero.
			float typeSpeed = (GameManager.Instance.SplashScreenTime - _delayAfterFinished) / totalCharsCount;

			StartCoroutine(TextAnimation(_developerLabel, _developerText, typeSpeed, _developerCharsPerTime,
				() => StartCoroutine(TextAnimation(_publisherLabel, _publisherText, typeSpeed, _publishCharsPerTime))));
		}

		public override void Close()
		{
			base.Close();
		}
		#endregion

		#region Methods
		IEnumerator TextAnimation(Text label, string text, float speed, int lettersPerType, Action done = null)
		{
			string gradualText = string.Empty;

			for (int i = 0; i < _blinkText.Length; ++i)
			{
				label.text = _blinkText[i].ToString();
				yield return new WaitForSeconds(speed);
			}

			label.text = string.Empty;

			for (int i = 0; i < text.Length; i += lettersPerType)
			{
				for (int j = 0; j < lettersPerType && i + j < text.Length; j++)
				{
					gradualText += text[i + j];
				}

				// The trailing underscore acts as a cursor. The final text swaps it for a space,
				// which keeps the length the same.
				label.text = string.Format("{0}_", gradualText);
				AudioManager.Instance.PlayRandomKeyPressSound();
				yield return new WaitForSeconds(speed);
			}

			label.text = string.Format("{0} ", text);

			if (done != null)
				done();
		}
		#endregion
	}
}
