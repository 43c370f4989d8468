/*
 * Holds a level's general metadata under the JSON names "indexNumber", "skin", "rewardAmount" and
 * "title". After the parameterless constructor the title is null and the numbers and skin are at
 * their zero defaults.
 */
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace QuavaRa.LevelCreator {
	public class GeneralData {
		private int _indexNumber;
		private SkinType _skin;
		private int _rewardAmount;
		private string _title;

		public GeneralData () {}
		
		[ JsonProperty ("indexNumber") ]
		public int IndexNumber {
			get { return _indexNumber; }
			set { _indexNumber = value; }
		}

		[ JsonProperty ("skin") ]
		public SkinType Skin {
			get { return _skin; }
			set { _skin = value; }
		}
	
		[ JsonProperty ("rewardAmount") ]
		public int RewardAmount {
			get { return _rewardAmount; }
			set { _rewardAmount = value; }
		}

		[ JsonProperty ("title") ]
		public string Title {
			get { return _title; }
			set { _title = value; }
		}

		#region Overriden methods

		/// <summary>
		/// Returns a one-line summary of all four values, for logging.
		/// </summary>
		public override string ToString () {
			return string.Format ("[GeneralData: IndexNumber={0}, Skin={1}, RewardAmount={2}, Title={3}]",
				IndexNumber,
				Skin,
				RewardAmount,
				Title);
		}

		#endregion

	}
}
