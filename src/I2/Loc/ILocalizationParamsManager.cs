/*
 * Declares one lookup that takes a parameter name and returns that parameter's value as a string.
 */
namespace I2.Loc
{
	public interface ILocalizationParamsManager
	{
		string GetParameterValue( string Param );
	}
}
