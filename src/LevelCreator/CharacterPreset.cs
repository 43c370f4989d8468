/*
 * Holds one character tuning in private fields Unity serializes, so they are saved with the object
 * holding the preset, and exposes them through the ICharacterData properties.
 */
using System;
using UnityEngine;

namespace QuavaRa.LevelCreator {
	/// <summary>
	/// A named character tuning that the level creator copies into a level's CharacterData.
	/// </summary>
	[Serializable]
	public class CharacterPreset : ICharacterData {
		[SerializeField]
		private string _assetName;
		[SerializeField]
		private ControlType _control;
		[SerializeField]
		private float _moveSpeed;
		[SerializeField]
		private float _jumpHeight;
		[SerializeField]
		private float _timeToJumpApex;

		/// <summary>
		/// Every property reads and writes its field directly, with no checks on range or null.
		/// </summary>
		public string AssetName {
			get { return _assetName; }
			set { _assetName = value; }
		}

		public ControlType Control {
			get { return _control; }
			set { _control = value; }
		}

		public float MoveSpeed {
			get { return _moveSpeed; }
			set { _moveSpeed = value; }
		}

		public float JumpHeight {
			get { return _jumpHeight; }
			set { _jumpHeight = value; }
		}

		public float TimeToJumpApex {
			get { return _timeToJumpApex; }
			set { _timeToJumpApex = value; }
		}
	}
}
