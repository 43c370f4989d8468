/*
 * Declares the kinds of value a term can hold, with Text at zero, and the modes for updating from
 * a spreadsheet.
 */
namespace I2.Loc
{
	public enum eTermType
	{
		Text = 0,
		Font,
		Texture,
		AudioClip,
		GameObject,
		Sprite,
		Material,
		Object,
	};
	
	public enum eSpreadsheetUpdateMode
	{ 
		None, Replace, Merge, AddNewTerms
	}
}
