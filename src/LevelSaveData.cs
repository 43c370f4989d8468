/*
 * Holds one level's saved progress: lock state, deaths, total and collected gems, and the chosen
 * control type. Each field is Unity-serializable. JSON is opt-in through the properties, so JSON
 * and Unity serialization cover the same five values. A new instance starts unlocked, with zero
 * counts and the control type's default value.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace QuavaRa {
	[Serializable]
	[JsonObject (MemberSerialization.OptIn)]
	public class LevelSaveData {

		[SerializeField]
		private bool _locked;

		[SerializeField]
		private int _deaths;

		[SerializeField]
		private int _totalGems;

		[SerializeField]
		private int _collectedGems;

		[SerializeField]
		private ControlType _controlType;

		public LevelSaveData () {}

		#region Properties

		[ JsonProperty ("locked") ]
		public bool Locked {
			get { return _locked; }
			set { _locked = value; }
		}

		[ JsonProperty ("deaths") ]
		public int Deaths {
			get { return _deaths; }
			set { _deaths = value; }
		}

		[ JsonProperty ("totalGems") ]
		public int TotalGems {
			get { return _totalGems; }
			set { _totalGems = value; }
		}

		[ JsonProperty ("collectedGems") ]
		public int CollectedGems {
			get { return _collectedGems; }
			set { _collectedGems = value; }
		}

		[ JsonProperty ("controlType") ]
		public ControlType ControlType {
			get { return _controlType; }
			set { _controlType = value; }
		}

		#endregion

		#region Overriden methods

		public override string ToString () {
			return string.Format ("[LevelSaveData: Locked={0}, Deaths={1}, TotalGems={2}, CollectedGems={3}, ControlType={4}]",
				Locked,
				Deaths,
				TotalGems,
				CollectedGems,
				ControlType);
		}

		#endregion
	}
}
