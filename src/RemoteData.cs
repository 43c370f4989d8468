using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace QuavaRa {
	public class RemoteData {
		private int _skipLevelPrice;
		private int _watchVideoReward;
		private int _shareReplayReward;
		private int _deathsToAngerManagment;
		private int _deathsToInterstitial;
		private int _delayBetweenRewardedVideo;
		private int _tutorialReward;		
		private Dictionary<string, InAppData> _inAppItems;
		private List<WheelItem> _wheelItems;

		/// <summary>
		/// Leaves all values zero and both collections null; the JSON loader fills them.
		/// </summary>
		public RemoteData () {}

		/// <summary>
		/// Builds the built-in configuration: fixed defaults, a dictionary of in-app items keyed by
		/// their id, and a copy of the wheel items. A null argument throws when its Count is read.
		/// </summary>
		public RemoteData (List<InAppDataWithId> inAppitems, List<WheelItem> wheelItems) {
			_skipLevelPrice = 100;
			_watchVideoReward = 100;
			_shareReplayReward = 5;
			_deathsToAngerManagment = 25;
			_deathsToInterstitial = 10;
			_delayBetweenRewardedVideo = 1800;
			_tutorialReward = 100;
			// Each id becomes the key and only type and value are stored. A duplicate or null id
			// makes Dictionary.Add throw, leaving construction unfinished.
			_inAppItems = new Dictionary<string, InAppData> ();

			int arrayLength = inAppitems.Count;
			for (int i = 0; i < arrayLength; i++) {
				_inAppItems.Add (inAppitems [i].Id, new InAppData (inAppitems [i]));
			}

			// Copies into a new list, so later adding or removing in the caller's list does not
			// change this configuration.
			_wheelItems = new List<WheelItem> ();
			int wheelItemslength = wheelItems.Count;
			for (int i = 0; i < wheelItemslength; i++) {
				_wheelItems.Add (wheelItems [i]);
			}
		}

		#region Properties

		[ JsonProperty ("skipLevelPrice") ]
		public int SkipLevelPrice {
			get { return _skipLevelPrice; }
			set { _skipLevelPrice = value; }
		}

		[ JsonProperty ("watchVideoReward") ]
		public int WatchVideoReward {
			get { return _watchVideoReward; }
			set { _watchVideoReward = value; }
		}

		[ JsonProperty ("shareReplayReward") ]
		public int ShareReplayReward {
			get { return _shareReplayReward; }
			set { _shareReplayReward = value; }
		}

		[ JsonProperty ("deathsToAngerManagment") ]
		public int DeathsToAngerManagment {
			get { return _deathsToAngerManagment; }
			set { _deathsToAngerManagment = value; }
		}

		[ JsonProperty ("deathsToInterstitial") ]
		public int DeathsToInterstitial {
			get { return _deathsToInterstitial; }
			set { _deathsToInterstitial = value; }
		}

		[ JsonProperty ("delayBetweenRewardedVideo") ]
		public int DelayBetweenRewardedVideo {
			get { return _delayBetweenRewardedVideo; }
			set { _delayBetweenRewardedVideo = value; }
		}

		[ JsonProperty ("tutorialReward") ]
		public int TutorialReward {
			get { return _tutorialReward; }
			set { _tutorialReward = value; }
		}

		/// <summary>
		/// Serialized as a JSON object whose property names are the item ids.
		/// </summary>
		[ JsonProperty ("inAppItems") ] 
		public Dictionary<string, InAppData> InAppItems {
			get { return _inAppItems; }
			set { _inAppItems = value; }
		}

		[ JsonProperty ("wheelItems") ] 
		public List<WheelItem> WheelItems {
			get { return _wheelItems; }
			set { _wheelItems = value; }
		}

		#endregion

		#region Overriden methods

		public override string ToString () {
			return string.Format ("[RemoteData: SkipLevelPrice={0}, WatchVideoReward={1}, ShareReplayReward={2}, DeathsToAngerManagment={3}, DeathsToInterstitial={4}, DelayBetweenRewardedVideo={5}, TutorialReward={6}, InAppItems={7}, WheelItems={8}]",
				SkipLevelPrice,
				WatchVideoReward,
				ShareReplayReward,
				DeathsToAngerManagment,
				DeathsToInterstitial,
				DelayBetweenRewardedVideo,
				TutorialReward,
				InAppItems,
				WheelItems);
		}

		#endregion
	}
}
