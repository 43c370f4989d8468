/*
 * Declares a byte flag for auto-translated entries and a plain struct carrying one translation
 * request: the term, its source text and language code, the target codes, and a results array.
 */
using UnityEngine;

namespace I2.Loc
{
	/// <summary>
	/// AutoTranslated_All is 255, with every bit set, so a bitwise test against it covers both
	/// Normal (1) and Touch (2).
	/// </summary>
	public enum TranslationFlag : byte { AutoTranslated_Normal = 1, AutoTranslated_Touch=2, AutoTranslated_All = 255 };

	public struct TranslationRequest
	{
		public string Term;
		public string Text;
		public string LanguageCode;
		public string[] TargetLanguagesCode;
		public string[] Results;
	}
}
