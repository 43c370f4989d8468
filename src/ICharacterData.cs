/*
 * Describes one character's read-write settings: asset name, control scheme, move speed, and jump
 * height together with the time to reach the jump's apex.
 */
namespace QuavaRa
{
	public interface ICharacterData
	{
		string AssetName
		{
			get;
			set;
		}

		ControlType Control
		{
			get;
			set;
		}

		float MoveSpeed
		{
			get;
			set;
		}

		float JumpHeight
		{
			get;
			set;
		}

		float TimeToJumpApex
		{
			get;
			set;
		}
	}
}
