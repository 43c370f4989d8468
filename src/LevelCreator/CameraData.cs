/*
 * Records which camera asset a level uses and whether to mirror it on each axis. JSON carries it
 * as "assetName", "flipX" and "flipY".
 */
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace QuavaRa.LevelCreator {
	public class CameraData : ICameraData {
		private string _assetName;
		private bool _flipX;
		private bool _flipY;

		public CameraData () {
		}

		/// <summary>
		/// Copies the three settings from the preset once; later edits to the preset do not reach
		/// this object.
		/// </summary>
		public CameraData (CameraPreset preset) {
			_assetName = preset.AssetName;
			_flipX = preset.FlipX;
			_flipY = preset.FlipY;
		}

		#region Properties

		[ JsonProperty ("assetName") ] 
		public string AssetName {
			get { return _assetName; }
			set { _assetName = value; }
		}

		[ JsonProperty ("flipX") ] 
		public bool FlipX {
			get { return _flipX; }
			set { _flipX = value; }
		}

		[ JsonProperty ("flipY") ] 
		public bool FlipY {
			get { return _flipY; }
			set { _flipY = value; }
		}

		#endregion

		#region Overriden methods

		public override string ToString () {
			return string.Format ("[CameraData: AssetName={0}, FlipX={1}, FlipY={2}]", 
				AssetName, 
				FlipX, 
				FlipY);
		}

		#endregion
	}
}
