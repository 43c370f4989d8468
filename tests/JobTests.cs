/*
 * Runs the whole game through a Session: each test starts it, drives it with text commands such as
 * wait, click Window Method, press, swipe, slide, toggle, link and push, and then checks what the
 * game holds in memory, which windows are open, the lines it printed and the save files on disk.
 * Relaunch starts the game again over the same data, so a check made after it shows what was kept
 * between starts. Several commands in one Run call execute in order, and the asserts read state
 * right after them, so a wait or a WaitUntil decides what each assert can see.
 */
using System.IO;
using System.Linq;
using QuavaRa;
using QuavaRa.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>One test a job, through the game as the host joins it.</summary>
    public class JobTests
    {
        [Fact]
        public void StartCreatesTheSavesLoadsThemAgainAndANewVersionReconcilesTheWorlds()
        {
            using (Session s = new Session())
            {
                // One second in, the splash is still on top; three more seconds reach the main
                // menu, and by then all five save files checked below exist.
                s.Run("wait 1");
                Assert.Equal("SplashScreen", s.Top);
                s.Run("wait 3");
                Assert.Equal("MainMenu", s.Top);
                foreach (string file in new[] { "PlayerData", "Forest", "Castle", "Cave", "RemoteData" })
                    Assert.True(File.Exists(Path.Combine(s.Data, file + ".dat")), file);

                WorldSaveData forest = s.Saved<WorldSaveData>("Forest");
                forest.TotalGems = 99;
                forest.Levels[0].CollectedGems = 9;
                forest.Levels[1].ControlType = ControlType.Jump;
                forest.Levels[2].Locked = false;
                // The edited save is written with the game's own BSON writer, under the name and
                // extension the game reads, so the relaunch loads it as if the game had saved it.
                QuavaRa.LevelCreator.ResourcesUtility.SaveDataToBson(forest, "Forest", "dat");

                // A plain relaunch keeps the hand-edited 9 collected gems, so loading alone
                // changes nothing.
                s.Relaunch();
                s.ToMenu();
                Assert.Equal(9, GameManager.Instance.SaveData[GameScenes.Forest].Levels[0].CollectedGems);

                // Reconciliation happens only after the stored LastVersion is set to an older
                // value and synced. On the next start the same 9 gems come back as 2, Jump as
                // Gravity and TotalGems as 10, while the level unlocked by hand at index 2 becomes
                // LastUnlockedLevel.
                GameSettings.LastVersion = "0.9";
                GameSettings.Sync();
                s.Relaunch();
                s.ToMenu();
                WorldSaveData reconciled = GameManager.Instance.SaveData[GameScenes.Forest];
                Assert.Equal(10, reconciled.TotalGems);
                Assert.Equal(2, reconciled.Levels[0].CollectedGems);
                Assert.Equal(ControlType.Gravity, reconciled.Levels[1].ControlType);
                Assert.Equal(2, reconciled.LastUnlockedLevel);
                // The reconciled world is also written back to disk, not only held in GameManager.
                Assert.Equal(2, s.Saved<WorldSaveData>("Forest").LastUnlockedLevel);
            }
        }

        [Fact]
        public void WorldSelectShowsEachWorldAndUnlocksALockedOneWithCoins()
        {
            using (Session s = new Session())
            {
                s.ToMenu();
                // 600 coins cover the unlock below, and 100 remain afterwards, so it costs 500.
                GameManager.Instance.PlayerCoins = 600;
                s.Run("click MainMenu OnPlayButtonClicked");
                Assert.Equal("0/10", s.Find<WorldItem>(0).GemText);
                Assert.Equal("0", s.Find<WorldItem>(0).DeathText);
                Assert.True(s.Find<WorldItem>(1).Locked);

                // Swiping to page 2 must print the page-change sound exactly once.
                s.Run("swipe WorldSelect 2");
                Assert.Equal(1, s.Printed("Sound Sounds/PageChanged"));
                // Confirming the popup unlocks the Castle world, and the world list, the output of
                // show and both save files must all reflect it.
                s.Run("press SkipLevelButton#0", "click SystemPopup OnOkButtonClicked");
                Assert.Equal(100, GameManager.Instance.PlayerCoins);
                Assert.False(s.Find<WorldItem>(1).Locked);
                Assert.DoesNotContain("Castle/locker", s.Run("show"));
                Assert.False(s.Saved<WorldSaveData>("Castle").Locked);
                Assert.Equal(100, s.Saved<PlayerData>("PlayerData").Coins);
            }
        }

        [Fact]
        public void LevelSelectPlaysOnlyTheLockedSoundForALockedLevelAndLoadsAnUnlockedOne()
        {
            using (Session s = new Session())
            {
                s.ToMenu();
                // Leaving and reopening the level grid before pressing the locked GridItem#1 still
                // gives exactly one locked-level sound. The grid stays on top and no load starts.
                s.Run("click MainMenu OnPlayButtonClicked", "click WorldItem#0 OnWorldItemSelected",
                    "click LevelSelect OnBackButtonClicked", "click WorldItem#0 OnWorldItemSelected", "press GridItem#1");
                Assert.Equal(1, s.Printed("Sound Sounds/LockedClicked"));
                Assert.Equal("LevelSelect", s.Top);

                // An unlocked level passes through the Loading scene first and reaches Forest
                // level 0 within two seconds.
                s.Run("press GridItem#0");
                Assert.Equal(GameScenes.Loading, GameManager.Instance.ActiveScene);
                s.Run("wait 2");
                Assert.Equal(GameScenes.Forest, GameManager.Instance.ActiveScene);
                Assert.Equal(0, GameManager.Instance.LevelNumber);
            }
        }

        [Fact]
        public void PlayingALevelToThePortalPaysTheRewardAndSavesTheLevel()
        {
            using (Session s = new Session())
            {
                s.ToMenu();
                s.OpenLevel(0, 0);
                // Cancelling the popup that OpenLevel brings up lets play start. The hero then
                // dies once with no input, and the test waits for that before winning.
                s.Run("click SystemPopup OnCancelButtonClicked");
                s.WaitUntil(() => s.Level.DeathCount == 1);
                s.Win(0, 0);

                HUDMenu hud = s.Window<HUDMenu>();
                Assert.Equal("2/2", hud.GemLabel.text);
                // Each printed sound line is the word Sound followed by the clip name, so the
                // second space-separated word is the clip. Joining them with commas lets Contains
                // check that run, jump, land and run come directly one after another.
                string played = string.Join(",", Engine.Printed.Where(l => l.StartsWith("Sound Sounds/Slime")).Select(l => l.Split(' ')[1]));
                Assert.Contains("Sounds/SlimeRun,Sounds/SlimeJump,Sounds/SlimeLand,Sounds/SlimeRun", played);
                CompleteMenu complete = s.Window<CompleteMenu>();
                // The expression works out to 10 × 3 = 30. PlayerCoins and the saved PlayerData
                // must both equal it, so the session began with no coins.
                Assert.Equal((10 + 1 - 1) * (2 + 1), complete.Result);
                Assert.Equal(30, GameManager.Instance.PlayerCoins);
                Assert.Equal(30, s.Saved<PlayerData>("PlayerData").Coins);
                WorldSaveData forest = s.Saved<WorldSaveData>("Forest");
                Assert.Equal(1, forest.Levels[0].Deaths);
                Assert.Equal(2, forest.Levels[0].CollectedGems);
                // Winning level 0 also saves its death and gem counts and unlocks level 1.
                Assert.False(forest.Levels[1].Locked);
            }
        }
        [Fact]
        public void DeathsRestartTheLevelShowTheInterstitialAndThenTheAngerManagmentWindow()
        {
            using (Session s = new Session())
            {
                s.ToMenu();
                s.OpenLevel(0, 0);
                s.Run("click SystemPopup OnCancelButtonClicked");
                // A gem is picked up and then lost by dying. After the first death the HUD shows 1
                // death and 0/2 gems, and the hero respawns left of x = -6.8.
                s.WaitUntil(() => s.Level.GemsCollected == 1);
                s.WaitUntil(() => s.Level.DeathCount == 1);
                Assert.Equal("1", s.Window<HUDMenu>().DeathLabel.text);
                Assert.Equal("0/2", s.Window<HUDMenu>().GemLabel.text);
                s.WaitUntil(() => s.Hero.IsRunning);
                Assert.True(s.Hero.transform.position.x < -6.8f);

                // The interstitial comes at the 10th death and the anger window at the 25th. These
                // are the same counts the remote-data test sends as deathsToInterstitial and
                // deathsToAngerManagment.
                s.WaitUntil(() => s.Printed("Heyzap interstitial shown") == 1);
                Assert.Equal(10, s.Level.DeathCount);
                s.WaitUntil(() => s.Hero.IsRunning);

                s.WaitUntil(() => s.Top == "AngerManagment");
                Assert.Equal(25, s.Level.DeathCount);
                // The anger window stops time with timeScale 0. Cancelling it returns to the HUD
                // and play resumes until the window opens again.
                Assert.Equal(0f, Time.timeScale);
                s.Run("click AngerManagment OnCancelButtonClicked");
                Assert.Equal("HUDMenu", s.Top);
                s.WaitUntil(() => s.Hero.IsRunning);

                s.WaitUntil(() => s.Top == "AngerManagment");
                // Skipping from the anger window ends on a CompleteMenu marked as skipped.
                s.Run("click AngerManagment OnSkipLevelButtonClicked");
                s.WaitUntil(() => s.Top == "CompleteMenu");
                Assert.True(s.Window<CompleteMenu>().LevelSkipped);
            }
        }

        [Fact]
        public void PauseResumesReplaysSkipsForCoinsAndLeavesForTheMenu()
        {
            using (Session s = new Session())
            {
                s.ToMenu();
                s.OpenLevel(0, 0);
                s.Run("click SystemPopup OnCancelButtonClicked");
                s.WaitUntil(() => s.Hero.IsRunning);
                // Half a second of running gives the hero a position to compare, and the pause
                // menu then sets timeScale to 0.
                s.Run("wait 0.5", "click HUDMenu OnPauseButtonClicked");
                Assert.Equal("PauseMenu", s.Top);
                Assert.Equal(0f, Time.timeScale);

                Vector3 at = s.Hero.transform.position;
                // An interstitial-hide callback that arrives while paused must not resume play:
                // over the next second the hero stays put and the pause menu stays on top.
                PluginsManager.Instance.OnInterstitialAdHide();
                s.Run("wait 1");
                Assert.Equal(at, s.Hero.transform.position);
                Assert.Equal("PauseMenu", s.Top);

                s.Run("click PauseMenu OnResumeButtonClicked", "wait 0.1");
                Assert.Equal("HUDMenu", s.Top);
                Assert.True(s.Hero.IsRunning);

                s.Run("click HUDMenu OnPauseButtonClicked", "click PauseMenu OnRestartButtonClicked");
                s.WaitUntil(() => s.Hero.IsRunning);
                // Restart puts the hero back at the start, left of x = -6.8.
                Assert.True(s.Hero.transform.position.x < -6.8f);

                // With 150 coins, the paid skip leaves 150 − 100 + 1 = 51: the skip costs 100 and
                // the skipped level's result pays 1.
                GameManager.Instance.PlayerCoins = 150;
                s.Run("click HUDMenu OnPauseButtonClicked", "click PauseMenu OnSkipLevelButtonClicked", "click SystemPopup OnOkButtonClicked");
                s.WaitUntil(() => s.Top == "CompleteMenu");
                Assert.True(s.Window<CompleteMenu>().LevelSkipped);
                Assert.Equal(1, s.Window<CompleteMenu>().Result);
                Assert.Equal(150 - 100 + 1, GameManager.Instance.PlayerCoins);

                s.Run("click CompleteMenu OnRestartButtonClicked");
                s.WaitUntil(() => s.Hero.IsRunning);
                // From the pause menu, Menu reaches the Menu scene within three seconds with the
                // level grid on top, not the main menu.
                s.Run("click HUDMenu OnPauseButtonClicked", "click PauseMenu OnMenuButtonClicked", "wait 3");
                Assert.Equal(GameScenes.Menu, GameManager.Instance.ActiveScene);
                Assert.Equal("LevelSelect", s.Top);
            }
        }

        [Fact]
        public void CompleteMenuSpinsTheWheelSharesTheReplayRestartsDoublesCoinsAndGoesOn()
        {
            using (Session s = new Session())
            {
                s.ToMenu();
                // The settings toggle, confirmed on its popup, is the same one the settings test
                // shows sets GameSettings.IsRecording, so the replay share below runs with
                // recording on.
                s.Run("click MainMenu OnSettingsButtonClicked", "toggle Settings", "click SystemPopup OnOkButtonClicked", "click Settings OnBackButtonClicked");
                s.OpenLevel(0, 0);
                s.Run("click SystemPopup OnCancelButtonClicked");
                s.Win(0, 0);
                int coins = GameManager.Instance.PlayerCoins;
                CompleteMenu complete = s.Window<CompleteMenu>();

                s.Run("click CompleteMenu OnFortuneWheelButtonClicked", "click FortuneWheel OnSpinButtonClicked");
                SystemPopup popup = s.Window<SystemPopup>();
                // The wheel may land on something other than coins, so its prize counts as 0
                // unless the popup is CoinsReceived.
                int prize = popup.Type == SystemPopupType.CoinsReceived ? popup.CoinsAmount : 0;
                s.Run("click SystemPopup OnOkButtonClicked", "click FortuneWheel OnCloseButtonClicked");
                Assert.Equal(coins + prize, GameManager.Instance.PlayerCoins);
                // Once the wheel has been spun, neither the wheel button nor the double-coins
                // button can be used again on this CompleteMenu.
                Assert.False(Session.Field<UIButton>(complete, "_doubleCoinsButton").Interactable);
                Assert.False(Session.Field<UIButton>(complete, "_fortuneWheelButton").Interactable);

                // Sharing the replay pays 5 more coins, and the share count in PlayerData becomes
                // 1.
                s.Run("click CompleteMenu OnVideoShareButtonClicked", "click SystemPopup OnOkButtonClicked");
                Assert.Equal(coins + prize + 5, GameManager.Instance.PlayerCoins);
                Assert.Equal(1, s.Saved<PlayerData>("PlayerData").SharedReplaysCount);

                // Restart shows the HUD at once, with no wait.
                s.Run("click CompleteMenu OnRestartButtonClicked");
                Assert.Equal("HUDMenu", s.Top);
                s.Win(0, 0);
                coins = GameManager.Instance.PlayerCoins;
                s.Run("click CompleteMenu OnDoubleCoinsClicked");
                int doubled = s.Window<SystemPopup>().CoinsAmount;
                // Only a range is checked for the offered amount, and then exactly that amount
                // must be added.
                Assert.InRange(doubled, 50, 83);
                s.Run("click SystemPopup OnOkButtonClicked");
                Assert.Equal(coins + doubled, GameManager.Instance.PlayerCoins);

                // Next loads Forest level index 1 within 2.5 seconds.
                s.Run("click CompleteMenu OnNextButtonClicked", "wait 2.5");
                Assert.Equal(GameScenes.Forest, GameManager.Instance.ActiveScene);
                Assert.Equal(1, GameManager.Instance.LevelNumber);
            }
        }

        [Fact]
        public void HalfTheForestUnlocksTheCastleAndItsLastLevelCompletesItWithItsCharacter()
        {
            using (Session s = new Session())
            {
                s.ToMenu();
                s.OpenLevel(0, 0);
                s.Run("click SystemPopup OnCancelButtonClicked");
                // Each pass wins the current level and goes on with Next; 2.5 seconds covers
                // loading the following level.
                for (int level = 0; level < 4; level++)
                {
                    s.Win(0, level);
                    // Winning the second level, index 1, unlocks the Castle. Its popup, and one
                    // more SystemPopup in the next level, must be dismissed before the wait.
                    if (level == 1)
                    {
                        Assert.Equal(SystemPopupType.CastleUnlocked, s.Window<SystemPopup>().Type);
                        Assert.True(GameManager.Instance.IsWorldUnlocked(GameScenes.Castle));
                        s.Run("click SystemPopup OnOkButtonClicked", "click CompleteMenu OnNextButtonClicked", "click SystemPopup OnCancelButtonClicked", "wait 2.5");
                    }
                    else
                        s.Run("click CompleteMenu OnNextButtonClicked", "wait 2.5");
                }
                Assert.Equal(4, GameManager.Instance.LevelNumber);
                // The gravity sound has played twice over levels 0 to 3.
                Assert.Equal(2, s.Printed("Sound Sounds/SlimeGravity"));
                // Winning the fifth level, index 4, completes the Forest: the popup announces
                // Brain, the character is unlocked and the AmongTrees achievement reports 100.
                s.Win(0, 4);

                Assert.Equal(SystemPopupType.BrainUnlocked, s.Window<SystemPopup>().Type);
                Assert.True(GameManager.Instance.IsWorldCompleted(GameScenes.Forest));
                Assert.True(GameManager.Instance.IsCharacterUnlocked((int)Character.Brain));
                Assert.Equal(100, UnityEngine.Social.Progress["achievement.AmongTrees"]);
                Assert.Equal("2/2", s.Window<HUDMenu>().GemLabel.text);
                Assert.Equal(2, s.Saved<WorldSaveData>("Forest").Levels[4].CollectedGems);
                // Next after the last Forest level leads into the Castle scene.
                s.Run("click SystemPopup OnOkButtonClicked", "click CompleteMenu OnNextButtonClicked", "wait 2.5");
                Assert.Equal(GameScenes.Castle, GameManager.Instance.ActiveScene);
            }
        }

        [Fact]
        public void CharacterSelectSendsToTheShopWhenCoinsAreShortBuysAndSelects()
        {
            using (Session s = new Session())
            {
                s.ToMenu();
                s.Run("click MainMenu OnCharacterSelectButtonClicked", "click CharacterSelect OnBackButtonClicked", "click MainMenu OnCharacterSelectButtonClicked");
                // Character 1 is locked, so its page labels the select button Unlock. Pressing
                // that button with too few coins opens the Shop and plays the coin-bag sound.
                Assert.Contains("selectButton/label: Unlock", s.Run("swipe CharacterSelect 1"));
                Assert.Equal(1, s.Printed("Sound Sounds/TankSlide"));
                s.Run("click CharacterSelect OnSelectButtonClicked");
                Assert.Equal("Shop", s.Top);
                Assert.Equal(1, s.Printed("Sound Sounds/BagOfCoinsClicked"));

                s.Run("click Shop OnBackButtonClicked");
                // With 500 coins the purchase leaves 200, so character 1 costs 300, and its index
                // is saved among UnlockedCharacters.
                GameManager.Instance.PlayerCoins = 500;
                s.Run("press CharacterItem#1", "click SystemPopup OnOkButtonClicked");
                Assert.Equal(200, GameManager.Instance.PlayerCoins);
                Assert.Contains(1, s.Saved<PlayerData>("PlayerData").UnlockedCharacters);

                // Pressing the owned item a second time selects it: Bookface is saved, only item 1
                // is marked selected, and character 0's page offers Select.
                s.Run("press CharacterItem#1");
                Assert.Equal(Character.Bookface, s.Saved<PlayerData>("PlayerData").SelectedCharacter);
                Assert.True(s.Find<CharacterItem>(1).IsSelected);
                Assert.False(s.Find<CharacterItem>(0).IsSelected);
                Assert.Contains("selectButton/label: Select", s.Run("swipe CharacterSelect 0"));
            }
        }

        [Fact]
        public void ShopShowsStorePricesRefusesUnpaidPurchasesGrantsPaidOnesAndVideoCoins()
        {
            using (Session s = new Session())
            {
                s.ToMenu();
                s.Run("click MainMenu OnShopButtonClicked");
                Assert.Equal("500", s.Find<ShopItem>(0).TitleText);
                Assert.Equal("$0.99", s.Find<ShopItem>(0).PriceText);

                // Without PayNextPurchase the store purchase fails, the failure is printed, and
                // coins stay at 0.
                s.Run("press ShopItem#0");
                Assert.Equal(1, s.Printed("Store purchase of com.example.platformer.coins500 failed"));
                Assert.Equal(0, GameManager.Instance.PlayerCoins);

                // PayNextPurchase lets the next purchase succeed, so it is called again before the
                // second paid purchase.
                UnityEngine.Purchasing.UnityPurchasing.PayNextPurchase();
                s.Run("press ShopItem#0", "click SystemPopup OnOkButtonClicked");
                Assert.Equal(500, s.Saved<PlayerData>("PlayerData").Coins);

                UnityEngine.Purchasing.UnityPurchasing.PayNextPurchase();
                s.Run("press ShopItem#2");
                // Item 2 grants every character, 7 distinct indexes, and its price label becomes
                // Purchased.
                Assert.Equal(7, s.Saved<PlayerData>("PlayerData").UnlockedCharacters.Distinct().Count());
                Assert.Equal("Purchased", s.Find<ShopItem>(2).PriceText);

                // A rewarded video adds 100 coins (500 + 100 = 600) and starts an 1800-second
                // cooldown. After the 2-second wait, 1798 seconds remain, shown as 29:58.
                s.Run("click Shop OnRewardedVideoButtonClicked", "click SystemPopup OnOkButtonClicked", "wait 2");
                Assert.Equal(600, GameManager.Instance.PlayerCoins);
                Assert.Equal(1800 - 2, PluginsManager.Instance.RewardedVideoCooldown);
                Assert.Equal("29:58", Session.Field<RewardedVideoButton>(s.Window<Shop>(), "_freeCoinsButton").Text);

                // After pause and relaunch, the start cancels notifications and
                // GameSettings.RewardedVideoCooldown reads 0. The shop countdown still shows just
                // under 30 minutes, so the remaining time survives the restart.
                s.Run("pause");
                s.Relaunch();
                s.ToMenu();
                s.Run("click MainMenu OnShopButtonClicked");
                Assert.Equal(1, s.Printed("Notifications cancelled"));
                Assert.Equal(0, GameSettings.RewardedVideoCooldown);
                Assert.StartsWith("29:5", Session.Field<RewardedVideoButton>(s.Window<Shop>(), "_freeCoinsButton").Text);
            }
        }

        [Fact]
        public void SettingsKeepVolumesAndRecordingAndOpenWebPages()
        {
            using (Session s = new Session())
            {
                s.ToMenu();
                // Slider#0 sets the music volume and Slider#1 the sound volume; the recording
                // toggle opens an Fps popup on top of Settings.
                s.Run("click MainMenu OnSettingsButtonClicked", "slide Slider#0 0.2", "slide Slider#1 0.7", "toggle Settings");
                Assert.Equal(0.2f, AudioManager.Instance.MusicVolume);
                Assert.Equal(SystemPopupType.Fps, s.Window<SystemPopup>().Type);
                Assert.Equal("SystemPopup", s.Top);

                s.Run("click SystemPopup OnOkButtonClicked", "click Settings OnPrivacyPolicyButtonClicked");
                Assert.Equal("WebView", s.Top);
                Assert.Equal(1, s.Printed("WebView loads http://studio.example/privacy/"));
                s.Run("click WebView OnDoneButtonClicked");
                Assert.Equal("Settings", s.Top);
                // Toggling Settings twice while it is open leaves it open, because the two toggles
                // cancel out.
                UIManager.Instance.ToggleWindow<Settings>();
                UIManager.Instance.ToggleWindow<Settings>();
                Assert.True(s.Window<Settings>().gameObject.activeSelf);

                // Both volumes and the recording flag survive a relaunch.
                s.Relaunch();
                s.ToMenu();
                Assert.Equal(0.2f, GameSettings.MusicVolume);
                Assert.Equal(0.7f, AudioManager.Instance.SoundVolume);
                Assert.True(GameSettings.IsRecording);
            }
        }

        [Fact]
        public void TutorialStepsThroughItsHintsAndSkippingEndsIt()
        {
            using (Session s = new Session())
            {
                s.ToMenu();
                s.OpenLevel(0, 0);
                Assert.Equal(SystemPopupType.TutorialStart, s.Window<SystemPopup>().Type);
                s.Run("click SystemPopup OnOkButtonClicked");
                s.WaitUntil(() => s.Top == "Tutorial");
                Assert.Contains("Collect gems for a bigger reward.", s.Run("show"));
                Assert.Contains("Spikes kill. Jump over them!", s.Run("click Tutorial OnContinueTapped"));
                // Tapping the tutorial window itself does not advance it; only OnContinueTapped
                // moves TutorialPhase from 0 to 1.
                s.Run("click Tutorial OnContinueTapped", "press Tutorial");
                Assert.Equal(0, GameSettings.TutorialPhase);
                Assert.Contains("Tap to jump", s.Run("click Tutorial OnContinueTapped"));
                Assert.Equal(1, GameSettings.TutorialPhase);
                // At phase 1, a tap on the tutorial leaves the window's strip (its offsetMax)
                // where it was.
                Vector2 strip = s.Window<Tutorial>().GetComponent<RectTransform>().offsetMax;
                s.Run("press Tutorial");
                Assert.Equal(strip, s.Window<Tutorial>().GetComponent<RectTransform>().offsetMax);
                s.Win(0, 0);
                // Winning the level closes the tutorial window.
                Assert.DoesNotContain("Tutorial", s.Windows);
            }
            // A new Session again opens with a popup on the first level. Cancelling it sets
            // TutorialPhase straight to 5 and leaves ControlTypePopup on top, the same cancel the
            // other tests make after OpenLevel.
            using (Session s = new Session())
            {
                s.ToMenu();
                s.OpenLevel(0, 0);
                s.Run("click SystemPopup OnCancelButtonClicked");
                Assert.Equal(5, GameSettings.TutorialPhase);
                Assert.Equal("ControlTypePopup", s.Top);
            }
        }

        [Fact]
        public void LaunchesReportTheEnterLabAchievementUntilItUnlocksAtItsTarget()
        {
            using (Session s = new Session())
            {
                s.ToMenu();
                // Each launch adds 20 to EnterLab's progress, compared to 3 decimal places: 20
                // after the first launch and 100 after the fifth, when the achievement is unlocked
                // and saved.
                Assert.Equal(20, UnityEngine.Social.Progress["achievement.EnterLab"], 3);
                for (int launch = 2; launch <= 5; launch++)
                {
                    s.Relaunch();
                    s.ToMenu();
                }
                Assert.Equal(100, UnityEngine.Social.Progress["achievement.EnterLab"], 3);
                Assert.Contains("EnterLab", s.Saved<PlayerData>("PlayerData").UnlockedAchievements);

                // A sixth launch leaves LaunchesCount at 5 and reports no EnterLab progress at
                // all.
                s.Relaunch();
                s.ToMenu();
                Assert.Equal(5, s.Saved<PlayerData>("PlayerData").LaunchesCount);
                Assert.False(UnityEngine.Social.Progress.ContainsKey("achievement.EnterLab"));
            }
        }

        [Fact]
        public void RemoteDataFromTheServerReplacesTheDefaultsAndStaysWithoutTheServer()
        {
            // The remote-data URL comes from the game's own settings file and is answered by a
            // local listener, so the game fetches this test's JSON.
            string settings = File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "Resources", "PluginsManager.json"));
            string url = (string)Newtonsoft.Json.Linq.JObject.Parse(settings)["_remoteDataUrl"];
            System.Net.HttpListener server = new System.Net.HttpListener();
            server.Prefixes.Add(url.Substring(0, url.IndexOf('/', "http://".Length) + 1));
            server.Start();
            System.Threading.Tasks.Task.Run(() =>
            {
                // GetContext is called once, so the listener answers a single request.
                System.Net.HttpListenerContext context = server.GetContext();
                byte[] body = System.Text.Encoding.UTF8.GetBytes("{\"skipLevelPrice\":42,\"watchVideoReward\":100,\"shareReplayReward\":5," +
                    "\"deathsToAngerManagment\":25,\"deathsToInterstitial\":10,\"delayBetweenRewardedVideo\":1800,\"tutorialReward\":100," +
                    "\"inAppItems\":{\"com.example.platformer.coins500\":{\"type\":0,\"value\":500}},\"wheelItems\":[{\"type\":0,\"value\":50}]}");
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            });

            using (Session s = new Session())
            {
                s.ToMenu();
                // The server is closed once the menu is up, so after the relaunch below the value
                // 42 can only come from the RemoteData file saved on the first fetch.
                server.Close();
                Assert.Equal(42, PluginsManager.Instance.RemoteData.SkipLevelPrice);
                Assert.Equal(42, s.Saved<RemoteData>("RemoteData").SkipLevelPrice);

                s.Relaunch();
                s.ToMenu();
                Assert.Equal(42, PluginsManager.Instance.RemoteData.SkipLevelPrice);
            }
        }

        [Fact]
        public void ADeepLinkAndAPushWithTheShopActionOpenTheShop()
        {
            // A start URL with the shop action opens the Shop over the menu, both on a fresh start
            // and on a relaunch; any other action leaves MainMenu on top.
            using (Session s = new Session("https://example.com/app?action=shop"))
            {
                s.ToMenu();
                Assert.Equal("Shop", s.Top);
                s.Relaunch("https://example.com/app?action=shop");
                s.ToMenu();
                Assert.Equal("Shop", s.Top);
                s.Relaunch("https://example.com/app?action=other");
                s.ToMenu();
                Assert.Equal("MainMenu", s.Top);

                // A link that arrives while the game is running opens the Shop too, and so does a
                // push with the shop action, which is also logged as a PushOpen analytics event.
                s.Run("link https://example.com/app?action=shop");
                Assert.Equal("Shop", s.Top);

                s.Run("click Shop OnBackButtonClicked", "push shop");
                Assert.Equal("Shop", s.Top);
                Assert.Equal(1, s.Printed("Analytics event category=System, action=PushOpen"));

                // In Loading, which has no window manager, the push logs its failure as Unity would.
                s.Run("click Shop OnBackButtonClicked", "click MainMenu OnPlayButtonClicked", "click WorldItem#0 OnWorldItemSelected", "press GridItem#0");
                s.Game.Run("push shop");
                s.Run("wait 2.5");
                // After loading, only HUDMenu and SystemPopup are open, so the push sent during
                // Loading opened nothing afterwards either.
                Assert.Equal(new[] { "HUDMenu", "SystemPopup" }, s.Windows);

                s.Run("click SystemPopup OnCancelButtonClicked");
                s.WaitUntil(() => s.Hero.IsRunning);
                // During play, a push pauses first, so the window list reads HUDMenu, PauseMenu,
                // Shop.
                s.Run("push shop");
                Assert.Equal(new[] { "HUDMenu", "PauseMenu", "Shop" }, s.Windows);
            }
        }
    }
}
