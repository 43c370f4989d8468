using System;
using UnityEngine;

namespace QuavaRa.LevelCreator {
	/// <summary>
	/// A named camera setting that the level creator copies into a level's CameraData.
	/// </summary>
	[Serializable]
	public class CameraPreset : ICameraData {
		[SerializeField]
		private string _assetName;
		[SerializeField]
		private bool _flipX;
		[SerializeField]
		private bool _flipY;

		public string AssetName {
			get { return _assetName; }
			set { _assetName = value; }
		}

		public bool FlipX {
			get { return _flipX; }
			set { _flipX = value; }
		}

		public bool FlipY {
			get { return _flipY; }
			set { _flipY = value; }
		}
	}
}
