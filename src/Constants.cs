/*
 * Gathers game-wide constants: contact and social link strings, two short tag strings, the
 * tutorial phase count, a platform check, and nested groups of metric indices, category names,
 * achievement ids and leaderboard ids. Every member is a compile-time constant except IsMobile,
 * which is a property that asks Unity on each access.
 */
namespace QuavaRa
{
	public static class Constants
	{
		public const string SupportEmailAddress = "support@studio.example";
		public const string PrivacyUrl          = "http://studio.example/privacy/";
		public const string FBUrl               = "https://www.facebook.com/example-game-page/";
		public const string TwitterUrl          = "https://twitter.com/example_studio"; 
		public const string ClickAbbr           = "CLK";
		public const string InAppPurchaseAbbr   = "IAP";
		/// <summary>
		/// Because this is a const, its value is copied into any assembly that references it when
		/// that assembly is compiled.
		/// </summary>
		public const int TutorialPhasesTotal    = 5;

		/// <summary>
		/// Nothing is cached; each read returns Unity's Application.isMobilePlatform for the
		/// running platform.
		/// </summary>
		public static bool IsMobile { get { return UnityEngine.Application.isMobilePlatform; } }

		/// <summary>
		/// The indices start at 1 and run consecutively to 3, with no entry for zero.
		/// </summary>
		public static class CustomMetrics
		{
			public const int DeathsIndex        = 1;
			public const int TotalGemsIndex     = 2;
			public const int GemsCollectedIndex = 3;
		}

		/// <summary>
		/// Each category string is spelled exactly like its member name.
		/// </summary>
		public static class Category
		{
			public const string Game       = "Game";  
			public const string Settings   = "Settings";
			public const string Shop       = "Shop";
			public const string System     = "System"; 
			public const string Characters = "Characters";
			public const string Menu       = "Menu";
		}

		/// <summary>
		/// The string value, not the member name, is the identifier, and several differ from their
		/// names; for example, ENTER_LAB is "EnterLab" while BRAIN_CHALLENGE is "Zombie".
		/// </summary>
		public static class AchievementId
		{
			public const string ENTER_LAB       = "EnterLab";
			public const string OUCH            = "Ouch";
			public const string DONT_SKIP       = "DontSkip";
			public const string SHARE_FUN       = "ShareFun";
			public const string PENNY_THOUGHTS  = "PennyThoughts";
			public const string ITALIAN_PLUMBER = "ItalianPlumber";
			public const string NO_CAVITIES     = "NoCavities";
			public const string FINAL_ECHO      = "FinalEcho";
			public const string NO_MONEY        = "NoMoney";
			public const string BETTER_DEAD     = "BetterDead";
			public const string HACKER          = "Hacker";
			public const string FILM_DIRECTOR   = "FilmDirector";
			public const string HARD_COIN       = "HardCoin"; 
			/// <summary>
			/// The ids from BY_BOOK through SENSEI_SUSHI are spelled exactly like the Character
			/// enum members Bookface through Fishman; Slime has no id of its own.
			/// </summary>
			public const string BY_BOOK         = "Bookface";
			public const string BRAIN_CHALLENGE = "Zombie";
			public const string SEEING          = "Ghost";
			public const string NUISANCE        = "Skeleton";
			public const string MASTER_SPONGE   = "Brain";
			public const string SENSEI_SUSHI    = "Fishman";
			public const string NO_KNOCK        = "NoKnock";
			public const string GREED_GOOD      = "GreedGood";
			public const string COMPLEX_MIND    = "ComplexMind";
			public const string BIG_FAMILY      = "BigFamily";
			public const string ENOUGH_COIN     = "EnoughCoin";
			public const string LUX_TOWN        = "LuxTown";
			public const string GET_DOG         = "GetDog";
			public const string NO_ONE          = "NoOne";
			public const string AMONG_TREES     = "AmongTrees";
			public const string END_ILLUSIONS   = "EndIlllusions";
			public const string ALONE_DARK      = "AloneDark";
			public const string FOREST_WEALTH   = "ForestWealth";
			public const string MONEY_ILLUSION  = "MoneyIllusion";
			public const string PIRATE_TREASURE = "PirateTreasure";
			public const string STONE           = "Stone";
		}

		/// <summary>
		/// There is one leaderboard per world, and the three entries match the Forest, Castle and
		/// Cave members of GameScenes and SkinType.
		/// </summary>
		public static class LeaderboardId
		{
			public const string FOREST = "HauntedForest";
			public const string CASTLE = "CastleIllusions";
			public const string CAVE   = "BlackCave";
		}
	}
}
