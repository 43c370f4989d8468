/*
 * Holds the player's persistent profile: selected character, unlocked characters, achievements,
 * purchases, completed worlds, coins and several usage counters. The constructor sets first-run
 * defaults, and the JSON loader then overwrites them through the properties. The
 * unlocked-characters list needs special handling because it starts non-empty. Json.NET by default
 * fills an existing list rather than replacing it, which would merge the default entry with the
 * saved ones.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace QuavaRa {
	[JsonObject (MemberSerialization.OptIn)]
	public class PlayerData {

		private Character _selectedCharacter;
		private List<int> _unlockedCharacters;
		private List<string> _unlockedAchievements;
		private List<string> _purchasedItems;
		private List<GameScenes> _completedWorlds; 
		private int _coins;
		/// <summary>
		/// All four counters start at zero and change only through their setters.
		/// </summary>
		private int _launchesCount, _sharedReplaysCount, _skippedLevelsCount, _coinsSpent;

		public PlayerData () {
			_selectedCharacter = Character.Slime;
			// A new player starts with entry 0 as the only unlocked character, next to Slime being
			// selected.
			_unlockedCharacters = new List<int> {0};
			_coins = 0;
			_unlockedAchievements = new List<string> ();
			_launchesCount = 0;
			_sharedReplaysCount = 0;
			_skippedLevelsCount = 0;
			_coinsSpent = 0;
			_completedWorlds = new List<GameScenes> ();
			_purchasedItems = new List<string> ();
		}

		#region Properties

		[ JsonProperty ("selectedCharacter") ]
		public Character SelectedCharacter {
			get { return _selectedCharacter; }
			set { _selectedCharacter = value; }
		}

		/// <summary>
		/// Replace makes Json.NET build a fresh list. A saved [0, 2] then loads as [0, 2] and not
		/// as [0, 0, 2] from adding to the default {0}.
		/// </summary>
		[ JsonProperty ("unlockedCharacters", ObjectCreationHandling = ObjectCreationHandling.Replace) ]
		public List<int> UnlockedCharacters {
			get { return _unlockedCharacters; }
			set { _unlockedCharacters = value; }
		}

		[ JsonProperty ("unlockedAchievements") ]
		public List<string> UnlockedAchievements {
			get { return _unlockedAchievements; }
			set { _unlockedAchievements = value; }
		}

		[ JsonProperty ("purchasedItems") ]
		public List<string> PurchasedItems {
			get { return _purchasedItems; }
			set { _purchasedItems = value; }
		}

		[ JsonProperty ("completedWorlds") ]
		public List<GameScenes> CompletedWorlds {
			get { return _completedWorlds; }
			set { _completedWorlds = value; }
		}

		[ JsonProperty ("coins") ]
		public int Coins {
			get { return _coins; }
			set { _coins = value; }
		}

		[ JsonProperty ("launchesCount") ]
		public int LaunchesCount {
			get { return _launchesCount; }
			set { _launchesCount = value; }
		}

		[ JsonProperty ("sharedReplaysCount") ]
		public int SharedReplaysCount {
			get { return _sharedReplaysCount; }
			set { _sharedReplaysCount = value; }
		}

		[ JsonProperty ("skippedLevelsCount") ]
		public int SkippedLevelsCount {
			get { return _skippedLevelsCount; }
			set { _skippedLevelsCount = value; }
		}

		[ JsonProperty ("coinsSpent") ]
		public int CoinsSpent {
			get { return _coinsSpent; }
			set { _coinsSpent = value; }
		}

		#endregion

		#region Overriden methods

		public override string ToString () {
			return string.Format ("[PlayerData: SelectedCharacter={0}, UnlockedCharacters={1}, " +
								  "UnlockedAchievements={2}, PurchasedItems={3}, CompletedWorlds={4}, Coins={5}, " +
								  "LaunchesCount={6}, SharedReplaysCount={7}, SkippedLevelsCount={8}, CoinsSpent={9}]",
				SelectedCharacter,
				UnlockedCharacters,
				UnlockedAchievements,
				PurchasedItems,
				CompletedWorlds,
				Coins,
				LaunchesCount,
				SharedReplaysCount,
				SkippedLevelsCount,
				CoinsSpent);
		}
			
		#endregion

	}
}
