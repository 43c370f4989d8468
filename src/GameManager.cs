/*
 * Persistent singleton that loads and saves player progress and per-world save data, maps local
 * achievement and leaderboard ids to game-service ids, and starts scene loads. Awake sets things
 * up in a fixed order: player data, then world save data (refreshed from predefined data when the
 * stored version differs), then the lookup tables, then plugin and audio init, and last a
 * coroutine that waits out the splash screen, opens the menu and signs in to the game service. The
 * methods below change _playerData or _saveData and write the file to disk straight after, and
 * route achievement progress through IncrementAchievement.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

using UnityEngine;
using UnityEngine.SceneManagement;

using QuavaRa.UI;

using Newtonsoft.Json;

using Assets.Scripts.Data;

namespace QuavaRa
{
    [Prefab("GameManager")]
    public class GameManager : SingletonMonoBehaviour<GameManager>
    {
        /// <summary>
        /// Unity stops reporting async load progress at 0.9 while scene activation is held back;
        /// AsyncMenuLoading allows activation once this value is reached.
        /// </summary>
        const float _progressToWaitFor = 0.9f;
        /// <summary>
        /// File name used for every load and save of player data; world files use the scene's enum
        /// name with the same extension.
        /// </summary>
        const string BINARY_PLAYER_DATA_NAME = "PlayerData";
        const string BINARY_EXTENSION = "dat";

        /// <summary>
        /// Applied to Application.targetFrameRate in Awake.
        /// </summary>
        [SerializeField][Header("General")]
        private int _fps;

        /// <summary>
        /// Compared with GameSettings.LastVersion in Awake; any difference triggers the one-time
        /// correction of existing world save files.
        /// </summary>
        [SerializeField]
        private string _version;

        /// <summary>
        /// Extra seconds AsyncMenuLoading waits after Unity's own splash screen ends, before the
        /// menu starts loading.
        /// </summary>
        [SerializeField]
        private float _splashScreenTime;

        [SerializeField][Header("Game Services")]
        private List<Achievement> _achievements;
        /// <summary>
        /// Built from _achievements in Awake, keyed by Id, and read by GetAchievementById.
        /// </summary>
        private Dictionary<string, Achievement> _categorizedAchievements;

        [SerializeField]
        private List<Leaderboard> _leaderboards;
        /// <summary>
        /// Built from _leaderboards in Awake, keyed by Id, and read by GetLeaderboardByid.
        /// </summary>
        private Dictionary<string, Leaderboard> _categorizedLeaderboards;

        private MenuType _defaultMenu;
        private int _levelNumber;

        /// <summary>
        /// The current world; the World* properties below map it to names and ids, giving an empty
        /// string or -1 for any scene that is not Forest, Castle or Cave.
        /// </summary>
        private GameScenes _worldScene = GameScenes.Forest;
        private GameScenes _sceneToLoad;

        private PlayerData _playerData;
        /// <summary>
        /// Filled in Awake with one entry for each of Forest, Castle and Cave, so lookups for any
        /// other scene throw KeyNotFoundException.
        /// </summary>
        private Dictionary<GameScenes, WorldSaveData> _saveData;

        protected GameManager() {}

        public string Version
        {
            get { return _version; }
            set { _version = value; }
        }

        public float SplashScreenTime
        {
            get { return _splashScreenTime; }
            set { _splashScreenTime = value; }
        }

        public GameScenes WorldScene
        {
            get { return _worldScene; }
            set { _worldScene = value; }
        }

        /// <summary>
        /// Lowercases the localized name and then title-cases it with the current culture, so a
        /// name given as "ABC DEF" is returned as "Abc Def".
        /// </summary>
        public string WorldName
        {
            get
            {
                string worldName;

                switch (_worldScene)
                {
                    case GameScenes.Forest:
                        worldName = I2.Loc.ScriptLocalization.HauntedForest;
                        break;
                    case GameScenes.Castle:
                        worldName = I2.Loc.ScriptLocalization.CastleOfIllusions;
                        break;
                    case GameScenes.Cave:
                        worldName = I2.Loc.ScriptLocalization.BlackCave;
                        break;
                    default:
                        worldName = string.Empty;
                        break;
                }

                return CultureInfo.CurrentCulture.TextInfo.ToTitleCase(worldName.ToLower());
            }
        }

        public string WorldAchievementId
        {
            get
            {
                switch (_worldScene)
                {
                    case GameScenes.Forest:
                        return Constants.AchievementId.AMONG_TREES;
                    case GameScenes.Castle:
                        return Constants.AchievementId.END_ILLUSIONS;
                    case GameScenes.Cave:
                        return Constants.AchievementId.ALONE_DARK;
                    default:
                        return string.Empty;
                }
            }
        }

        public string WorldCoinsAchievementId
        {
            get
            {
                switch (_worldScene)
                {
                    case GameScenes.Forest:
                        return Constants.AchievementId.FOREST_WEALTH;
                    case GameScenes.Castle:
                        return Constants.AchievementId.MONEY_ILLUSION;
                    case GameScenes.Cave:
                        return Constants.AchievementId.PIRATE_TREASURE;
                    default:
                        return string.Empty;
                }
            }
        }

        public string WorldLeaderboardId
        {
            get
            {
                switch (_worldScene)
                {
                    case GameScenes.Forest:
                        return Constants.LeaderboardId.FOREST;
                    case GameScenes.Castle:
                        return Constants.LeaderboardId.CASTLE;
                    case GameScenes.Cave:
                        return Constants.LeaderboardId.CAVE;
                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// Zero-based position of the current world in the order Forest, Castle, Cave.
        /// </summary>
        public int WorldIndex
        {
            get
            {
                switch (_worldScene)
                {
                    case GameScenes.Forest:
                        return 0;
                    case GameScenes.Castle:
                        return 1;
                    case GameScenes.Cave:
                        return 2;
                    default:
                        return -1;
                }
            }
        }

        /// <summary>
        /// Cave and every non-world scene give -1 here.
        /// </summary>
        public int CharacterIndex
        {
            get
            {
                switch (_worldScene)
                {
                    case GameScenes.Forest:
                        return (int)Character.Brain;
                    case GameScenes.Castle:
                        return (int)Character.Fishman;
                    case GameScenes.Cave:
                        return -1;
                    default:
                        return -1;
                }
            }
        }

        /// <summary>
        /// Counts every GameScenes member, including non-world scenes such as Menu, Loading and
        /// SplashScreen, not just the three worlds.
        /// </summary>
        public int TotalGameScenesCount
        {
            get { return Enum.GetNames(typeof(GameScenes)).Length; }
        }

        public int TotalCharactersCount
        {
            get { return Enum.GetNames(typeof(Character)).Length; }
        }

        /// <summary>
        /// Parses the active scene's name as a GameScenes member, so scene names must match the
        /// enum names exactly; Enum.Parse throws ArgumentException otherwise.
        /// </summary>
        public GameScenes ActiveScene
        {
            get
            {
                string activeSceneString = SceneManager.GetActiveScene().name;

                return (GameScenes)Enum.Parse(typeof(GameScenes), activeSceneString);
            }
        }

        public MenuType DefaultMenu
        {
            get { return _defaultMenu; }
            set { _defaultMenu = value; }
        }

        public int LevelNumber
        {
            get { return _levelNumber; }
            set { _levelNumber = value; }
        }

        public GameScenes SceneToLoad
        {
            get { return _sceneToLoad; }
        }

        public PlayerData PlayerData
        {
            get { return _playerData; }
        }

        public Dictionary<GameScenes, WorldSaveData> SaveData
        {
            get { return _saveData; }
        }

        /// <summary>
        /// True only while the tutorial is unfinished, the current level number equals the stored
        /// tutorial phase and the world is Forest: with phase 2, level 2 in Forest gives true,
        /// level 3 gives false.
        /// </summary>
        public bool ShouldShowTutorial
        {
            get
            {
                return GameSettings.TutorialPhase < Constants.TutorialPhasesTotal && _levelNumber == GameSettings.TutorialPhase && _worldScene == GameScenes.Forest;
            }
        }

        /// <summary>
        /// Same mapping as WorldName, but for any given world and without the case change.
        /// </summary>
        public string LocalizedWorldName(GameScenes worldScene)
        {
            string worldName;

            switch (worldScene)
            {
                case GameScenes.Forest:
                    worldName = I2.Loc.ScriptLocalization.HauntedForest;
                    break;
                case GameScenes.Castle:
                    worldName = I2.Loc.ScriptLocalization.CastleOfIllusions;
                    break;
                case GameScenes.Cave:
                    worldName = I2.Loc.ScriptLocalization.BlackCave;
                    break;
                default:
                    worldName = string.Empty;
                    break;
            }

            return worldName;
        }

        protected override void Awake()
        {
            base.Awake();

            Application.targetFrameRate = _fps;

            // On a first run there is no file, so a new instance is created and written at once so
            // the next launch finds it.
            if (LevelCreator.ResourcesUtility.CheckIfDataFileExists(BINARY_PLAYER_DATA_NAME, BINARY_EXTENSION))
                _playerData = LevelCreator.ResourcesUtility.LoadDataFromBson<PlayerData>(BINARY_PLAYER_DATA_NAME, BINARY_EXTENSION);
            else
            {
                _playerData = LevelCreator.ResourcesUtility.CreateDataFile<PlayerData>();
                LevelCreator.ResourcesUtility.SaveDataToBson(_playerData, BINARY_PLAYER_DATA_NAME, BINARY_EXTENSION);
            }


            //  World save data
            _saveData = new Dictionary<GameScenes, WorldSaveData>();

            // The version check comes before the loop so each existing world file is corrected
            // exactly once per version change; LastVersion is stored and saved straight away.
            bool shouldCorrectSave = false;
            if (GameSettings.LastVersion != Version)
            {
                shouldCorrectSave = true;
                GameSettings.LastVersion = Version;
                GameSettings.Sync();
            }

            // Iterates by enum value, so Forest, Castle and Cave must be declared consecutively
            // with Forest first and Cave last.
            for (int i = (int)GameScenes.Forest; i <= (int)GameScenes.Cave; ++i)
            {
                GameScenes scene = (GameScenes)i;
                string sceneName = scene.ToString();

                if (LevelCreator.ResourcesUtility.CheckIfDataFileExists(sceneName, BINARY_EXTENSION))
                {
                    WorldSaveData data = LevelCreator.ResourcesUtility.LoadDataFromBson<WorldSaveData>(sceneName, BINARY_EXTENSION);

                    if (shouldCorrectSave)
                    {
                        // Predefined data for the world is the source of the corrected gem totals
                        // and control types.
                        WorldSaveData defaultData = LevelCreator.ResourcesUtility.LoadPredefinedSaveData(scene);
                        //  When the first launch of new version we update total gems and fix
                        //  a case when player has more collected gems then total
                        data.TotalGems = defaultData.TotalGems;
                        if(data.CollectedGems > data.TotalGems)
                            data.CollectedGems = data.TotalGems;

                        //  also we we find the last unlocked level
                        int lastUnlockedLevel = 0;
                        // lastUnlockedLevel ends as the highest index whose level is not locked:
                        // levels 0 and 1 unlocked with 2 locked gives 1, and no unlocked level
                        // leaves it at 0.
                        for(int j = 0; j < data.Levels.Count; ++j)
                        {
                            // Indexes defaultData.Levels with the saved level index, so the
                            // predefined data must hold at least as many levels as the saved data.
                            data.Levels[j].TotalGems = defaultData.Levels[j].TotalGems;
                            if(data.Levels[j].CollectedGems > data.Levels[j].TotalGems)
                                data.Levels[j].CollectedGems = data.Levels[j].TotalGems;
                            //  We also need to update control types for levels if control type has changed
                            data.Levels[j].ControlType = defaultData.Levels[j].ControlType;
                            if(data.Levels[j].Locked == false)
                                lastUnlockedLevel = j;
                        }
                        data.LastUnlockedLevel = lastUnlockedLevel;
                        // The corrected data is written back, so the next launch, which now has a
                        // matching version, loads it unchanged.
                        LevelCreator.ResourcesUtility.SaveDataToBson(data, sceneName, BINARY_EXTENSION);
                    }

                    _saveData.Add(scene, data);
                }
                else
                {
                    // A world with no save file starts from its predefined data, saved at once so
                    // later launches load it from the file.
                    WorldSaveData defaultData = LevelCreator.ResourcesUtility.LoadPredefinedSaveData(scene);
                    LevelCreator.ResourcesUtility.SaveDataToBson(defaultData, sceneName, BINARY_EXTENSION);
                    _saveData.Add(scene, defaultData);
                }
            }


            // Categorized achievements
            _categorizedAchievements = new Dictionary<string, Achievement>();
            // Indexer assignment means a duplicate Id keeps the later entry instead of throwing.
            for (int i = 0; i < _achievements.Count; ++i)
                _categorizedAchievements[_achievements[i].Id] = _achievements[i];

            // Categorized leaderboards
            _categorizedLeaderboards = new Dictionary<string, Leaderboard>();
            for (int i = 0; i < _leaderboards.Count; ++i)
                _categorizedLeaderboards[_leaderboards[i].Id] = _leaderboards[i];

            // Plugins and audio are initialised before the coroutine starts because its callback
            // uses both.
            PluginsManager.Instance.Init();
            AudioManager.Instance.Init();

            // The callback runs only after the menu scene has finished loading and activated.
            StartCoroutine(AsyncMenuLoading(() =>
            {
                // ActiveScene is the menu by this point, so the menu's music is played.
                AudioManager.Instance.PlayMusic(ActiveScene);

                if(!PluginsManager.Instance.IsFirstLaunch)
                    PluginsManager.Instance.ShowChartboostInterstitial();

                // Each successful sign-in before ENTER_LAB is unlocked counts one launch and
                // reports the count as progress; launches without a successful sign-in, or after
                // the unlock, are not counted.
                PluginsManager.Instance.AuthenticateAtGameService(success =>
                {
                    if (success && !IsAchievementUnlocked(Constants.AchievementId.ENTER_LAB))
                    {
                        _playerData.LaunchesCount++;
                        SyncPlayerData();
                        IncrementAchievement(Constants.AchievementId.ENTER_LAB, _playerData.LaunchesCount);
                    }
                });
            }));
        }

        private IEnumerator AsyncMenuLoading(Action done)
        {
            // Yields one frame at a time while Unity's splash screen is still showing.
            while (Application.isShowingSplashScreen)
                yield return null;

            yield return new WaitForSeconds(_splashScreenTime);
            // Loads by build index, so the integer value of GameScenes.Menu must equal the menu's
            // index in the build settings.
            AsyncOperation loading = SceneManager.LoadSceneAsync((int)GameScenes.Menu);
            // With activation held back, progress stops at 0.9 and isDone stays false until
            // activation is allowed inside the loop.
            loading.allowSceneActivation = false;

            while (!loading.isDone)
            {
                if (loading.progress >= _progressToWaitFor)
                    loading.allowSceneActivation = true;

                yield return null;
            }

            if (done != null)
                done();
        }


        #region Data managment
        /// <summary>
        /// Rewrites the whole player data file; the methods in this class call it right after
        /// changing _playerData.
        /// </summary>
        public void SyncPlayerData()
        {
            LevelCreator.ResourcesUtility.SaveDataToBson(_playerData, BINARY_PLAYER_DATA_NAME, BINARY_EXTENSION);
        }

        public int PlayerCoins
        {
            get { return _playerData.Coins; }
            // A rise passes the new total as progress to the three coin-earning achievements; a
            // fall or an equal value adds the drop to CoinsSpent and reports that total instead,
            // so going from 50 to 30 coins adds 20 to CoinsSpent.
            set
            {
                if (_playerData.Coins < value)
                {
                    if (!IsAchievementUnlocked(Constants.AchievementId.ENOUGH_COIN))
                        IncrementAchievement(Constants.AchievementId.ENOUGH_COIN, value);

                    if (!IsAchievementUnlocked(Constants.AchievementId.HARD_COIN))
                        IncrementAchievement(Constants.AchievementId.HARD_COIN, value);

                    if (!IsAchievementUnlocked(Constants.AchievementId.PENNY_THOUGHTS))
                        IncrementAchievement(Constants.AchievementId.PENNY_THOUGHTS, value);
                }
                else
                {
                    _playerData.CoinsSpent += _playerData.Coins - value;

                    if (!IsAchievementUnlocked(Constants.AchievementId.NO_MONEY))
                        IncrementAchievement(Constants.AchievementId.NO_MONEY, _playerData.CoinsSpent);
                }

                // The new total is saved with the change; a negative value is stored as 0.
                _playerData.Coins = value;
                if (_playerData.Coins < 0)
                    _playerData.Coins = 0;
                SyncPlayerData();
            }
        }

        /// <summary>
        /// The Character enum name of index is used as an achievement id, so each unlockable
        /// character needs an achievement with that exact Id or GetAchievementById throws; progress
        /// 1 is measured against its TargetCount.
        /// </summary>
        public void UnlockCharacter(int index)
        {
            _playerData.UnlockedCharacters.Add(index);
            SyncPlayerData();

            IncrementAchievement(((Character)index).ToString(), 1f);

            // BIG_FAMILY progress is the number of unlocked characters, including the one just
            // added.
            if(!IsAchievementUnlocked(Constants.AchievementId.BIG_FAMILY))
                IncrementAchievement(Constants.AchievementId.BIG_FAMILY, _playerData.UnlockedCharacters.Count);
        }

        /// <summary>
        /// Changes the WorldSaveData object held in SaveData, so readers see the unlock at once,
        /// and saves it under the world's enum name.
        /// </summary>
        public void UnlockWorld(GameScenes world)
        {
            WorldSaveData data = SaveData[world];
            data.Locked = false;
            LevelCreator.ResourcesUtility.SaveDataToBson(data, world.ToString(), BINARY_EXTENSION);
        }

        public void CompleteWorld(GameScenes index)
        {
            _playerData.CompletedWorlds.Add(index);
            SyncPlayerData();
        }

        public bool IsCharacterUnlocked(int index)
        {
            return _playerData.UnlockedCharacters.Contains(index);
        }

        /// <summary>
        /// The lock flag comes from world save data, not from PlayerData.
        /// </summary>
        public bool IsWorldUnlocked(GameScenes index)
        {
            return !_saveData[index].Locked;
        }

        public bool IsWorldCompleted(GameScenes index)
        {
            return _playerData.CompletedWorlds.Contains(index);
        }

        public void AddPurchasedItem(string id)
        {
            _playerData.PurchasedItems.Add(id);
            SyncPlayerData();
        }

        public bool IsItemPurchased(string id)
        {
            return _playerData.PurchasedItems.Contains(id);
        }
        #endregion Data managment


        #region Scene management
        /// <summary>
        /// Loads synchronously by the enum name.
        /// </summary>
        public void LoadScene(GameScenes scene)
        {
            SceneManager.LoadScene(scene.ToString());
        }

        /// <summary>
        /// Records the target in SceneToLoad and opens the Loading scene instead of loading the
        /// target directly.
        /// </summary>
        public void LoadSceneAsync(GameScenes scene)
        {
            _sceneToLoad = scene;
            SceneManager.LoadScene(GameScenes.Loading.ToString());
        }
        #endregion Scene management


        #region Game Centerizer
        /// <summary>
        /// An id not set up in the inspector throws KeyNotFoundException.
        /// </summary>
        public Achievement GetAchievementById(string id)
        {
            return _categorizedAchievements[id];
        }

        public bool IsAchievementUnlocked(string id)
        {
            return _playerData.UnlockedAchievements.Contains(id);
        }

        public Leaderboard GetLeaderboardByid(string id)
        {
            return _categorizedLeaderboards[id];
        }

        /// <summary>
        /// Progress is current divided by TargetCount in floating point and sent to the plugin as a
        /// percentage: 30 of 100 reports 30; 150 of 100 is clamped to 1, recorded as unlocked,
        /// saved, logged as an analytics event and reported as 100.
        /// </summary>
        public void IncrementAchievement(string id, float current, Action<bool> callback = null)
        {
            Achievement achievement = GetAchievementById(id);
            float progress = current / achievement.TargetCount;
            if (progress >= 1)
            {
                progress = 1;
                _playerData.UnlockedAchievements.Add(id);
                SyncPlayerData();
                PluginsManager.Instance.LogEvent(new AnalyticsEvent() { Category = Constants.Category.Game, Action = "AchievementUnlocked", Label = id });
            }

            PluginsManager.Instance.IncrementAchievement(achievement.GsId, progress * 100, callback);
        }

        /// <summary>
        /// Same lookup pattern as IncrementAchievement, reporting the score under the leaderboard's
        /// platform id.
        /// </summary>
        public void ReportScore(string id, int score, Action<bool> callback = null)
        {
            Leaderboard leaderboard = GetLeaderboardByid(id);
            PluginsManager.Instance.ReportScore(leaderboard.GsId, score, callback);
        }
        #endregion Game Centerizer


        #region MyCustomFrame
        /// <summary>
        /// Only the shop key is handled; any other action string does nothing.
        /// </summary>
        public void MakeDeeplinkAction(string action)
        {
            switch (action)
            {
                case PluginsManager.ShopKey:
                    StartCoroutine(OpenShopDelayed());
                    break;
            }
        }

        private IEnumerator OpenShopDelayed()
        {
            // Waits until both Unity's splash screen and the SplashScreen scene are gone, then one
            // more end of frame, before opening the Shop window.
            while (Application.isShowingSplashScreen || ActiveScene == GameScenes.SplashScreen)
                yield return null;

            yield return new WaitForEndOfFrame();
            UIManager.Instance.OpenWindow(UIManager.Instance.GetWindow<Shop>());
        }
        #endregion MyCustomFrame
    }
}
