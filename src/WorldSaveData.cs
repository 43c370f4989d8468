/*
 * Holds one world's saved progress: lock state, deaths, total and collected gems, the per-level
 * save list and the last unlocked level. It carries both Unity SerializeField fields and
 * JSON-named properties. Json.NET serializes public properties by default, so these properties
 * drive JSON. The levels list is null after the parameterless constructor until a loader or caller
 * assigns it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace QuavaRa {
	[Serializable]
	public class WorldSaveData {
				
		[SerializeField]
		private bool _locked;

		[SerializeField]
		private int _deaths;

		[SerializeField]
		private int _totalGems;

		[SerializeField]
		private int _collectedGems;

		/// <summary>
		/// Holds one LevelSaveData per level in this world; null until assigned.
		/// </summary>
		[SerializeField]
		private List<LevelSaveData> _levels;

		[SerializeField]
		private int _lastUnlockedLevel;

		/// <summary>
		/// Leaves every count at 0 and Locked false.
		/// </summary>
		public WorldSaveData () {}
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

		[ JsonProperty ("levels") ]
		public List<LevelSaveData> Levels {
			get { return _levels; }
			set { _levels = value; }
		}

		[ JsonProperty ("lastUnlockedLevel") ]
		public int LastUnlockedLevel {
			get { return _lastUnlockedLevel; }
			set { _lastUnlockedLevel = value; }
		}

		#endregion

		#region Overriden methods

		/// <summary>
		/// Levels prints through List's ToString, which gives the type name rather than each
		/// level's data.
		/// </summary>
		public override string ToString () {
			return string.Format ("[WorldSaveData: Locked={0}, Deaths={1}, TotalGems={2}, CollectedGems={3}, Levels={4}, LastUnlockedLevel={5}]",
				Locked,
				Deaths,
				TotalGems,
				CollectedGems,
				Levels,
				LastUnlockedLevel);
		}

		#endregion

	}
}
