/*
 * Stores a level's character settings for JSON: asset name, control type, move speed, jump height
 * and time to jump apex. The preset constructor copies all five values at once, so a level can
 * start from a preset and then change single values through the setters.
 */
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace QuavaRa.LevelCreator {
	public class CharacterData : ICharacterData {
		private string _assetName;
		private ControlType _control;		
		private float _moveSpeed;
		private float _jumpHeight;
		private float _timeToJumpApex;

		public CharacterData () {}

		public CharacterData (CharacterPreset preset) {
			_assetName = preset.AssetName;
			_control = preset.Control;
			_moveSpeed = preset.MoveSpeed;
			_jumpHeight = preset.JumpHeight;
			_timeToJumpApex = preset.TimeToJumpApex;
		}

		#region Properties

		[ JsonProperty ("assetName") ]
		public string AssetName {
			get { return _assetName; }
			set { _assetName = value; }
		}
		
		[ JsonProperty ("control") ]
		public ControlType Control {
			get { return _control; }
			set { _control = value; }
		}
		
		[ JsonProperty ("moveSpeed") ]
		public float MoveSpeed {
			get { return _moveSpeed; }
			set { _moveSpeed = value; }
		}
		
		[ JsonProperty ("jumpHeight") ]
		public float JumpHeight {
			get { return _jumpHeight; }
			set { _jumpHeight = value; }
		}

		[ JsonProperty ("timeToJumpApex") ]
		public float TimeToJumpApex {
			get { return _timeToJumpApex; }
			set { _timeToJumpApex = value; }
		}

		#endregion

		#region Overriden methods

		/// <summary>
		/// Prints only the three numeric movement values, leaving out AssetName and Control, so
		/// those need checking separately when debugging.
		/// </summary>
		public override string ToString () {
			return string.Format ("[CharacterData: MoveSpeed={0}, JumpHeight={1}, TimeToJumpApex={2}]", 
				MoveSpeed, 
				JumpHeight,
				TimeToJumpApex);
		}

		#endregion

	}
}
