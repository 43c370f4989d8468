/*
 * Exercises the game's rules with xUnit, partly by driving a running game through a Session and
 * partly by calling helpers and components directly. Session tests wrap it in a using block so it
 * is disposed even when an assertion fails. Tests that work without a Session call Engine.Reset
 * with a directory named by a fresh Guid under the temp path, so their saved files cannot reach
 * another test. Each test sets up its state, acts once or twice and then checks both live values
 * and, where relevant, what was written to the save.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using QuavaRa;
using QuavaRa.LevelCreator;
using QuavaRa.UI;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The rules the jobs rest on, where a real fault could hide.</summary>
    public class RuleTests
    {
        /// <summary>
        /// The level pays (reward - deaths) x (gems + 1), nothing when deaths pass the reward, after
        /// the selected character's bonus. Forest level 1 rewards 10 and holds 2 gems.
        /// </summary>
        [Theory]
        [InlineData(Character.Slime, 3, 1, (10 + 1 - 3) * 2)]
        [InlineData(Character.Bookface, 3, 1, (10 - 3) * 3)]
        [InlineData(Character.Zombie, 3, 1, (10 - 1) * 2)]
        [InlineData(Character.Ghost, 3, 1, (10 * 2 - 3) * 2)]
        [InlineData(Character.Skeleton, 3, 1, 10 * 2)]
        [InlineData(Character.Brain, 3, 1, (10 - 3) * 2)]
        [InlineData(Character.Brain, 11, 2, 0)]
        public void TheRewardFollowsDeathsGemsAndTheCharacterBonus(Character character, int deaths, int gems, int reward)
        {
            // Worked cases from the data: Ghost with 3 deaths and 1 gem pays (20 - 3) x 2 = 34,
            // and Brain with 11 deaths pays nothing because 10 - 11 is below zero.
            using (Session s = new Session())
            {
                s.ToMenu();
                GameManager.Instance.PlayerData.SelectedCharacter = character;
                s.OpenLevel(0, 0);
                // The test expects a SystemPopup to be open at this point and closes it through
                // its cancel handler before the counts are set.
                s.Run("click SystemPopup OnCancelButtonClicked");
                s.Level.DeathCount = deaths;
                s.Level.GemsCollected = gems;
                // Only a portal whose IsFake is false is used, so completion goes through a real
                // exit.
                UnityEngine.Object.FindObjectsOfType<Portal>().First(p => !p.IsFake).Interact();
                s.WaitUntil(() => s.Top == "CompleteMenu");
                Assert.Equal(reward, s.Window<CompleteMenu>().Result);
                // Coins equal the reward only because the session starts this player at zero
                // coins.
                Assert.Equal(reward, GameManager.Instance.PlayerCoins);
            }
        }

        [Fact]
        public void PlayerCoinsCountWhatIsSpentAndNeverGoBelowZero()
        {
            using (Session s = new Session())
            {
                s.ToMenu();
                GameManager.Instance.PlayerCoins = 100;
                // Lowering the coins from 100 to 40 must record 60 as spent.
                GameManager.Instance.PlayerCoins = 40;
                Assert.Equal(60, GameManager.Instance.PlayerData.CoinsSpent);
                Assert.Equal(40, s.Saved<PlayerData>("PlayerData").Coins);
                // 40 - 50 would be -10, which must be stored as 0 both live and in the save.
                GameManager.Instance.PlayerCoins -= 50;
                Assert.Equal(0, GameManager.Instance.PlayerCoins);
                Assert.Equal(0, s.Saved<PlayerData>("PlayerData").Coins);
            }
        }

        [Fact]
        public void AnAchievementReportsItsShareOfTheTargetAndUnlocksOnceReachedCappedAtAll()
        {
            using (Session s = new Session())
            {
                s.ToMenu();
                GameManager.Instance.IncrementAchievement("Hacker", 3);
                // Three steps reading as 30 percent means the target is 10. Adding 12 more gives
                // 15 of 10, which must report 100 rather than 150. The last argument is the
                // precision of the comparison.
                Assert.Equal(30, Social.Progress["achievement.Hacker"], 3);
                Assert.False(GameManager.Instance.IsAchievementUnlocked("Hacker"));
                GameManager.Instance.IncrementAchievement("Hacker", 12);
                Assert.Equal(100, Social.Progress["achievement.Hacker"], 3);
                Assert.Contains("Hacker", s.Saved<PlayerData>("PlayerData").UnlockedAchievements);
                Assert.Throws<KeyNotFoundException>(() => GameManager.Instance.IncrementAchievement("Unknown", 1));
            }
        }

        [Fact]
        public void TimesAreFormattedWithHoursOnlyWhenNeededAndNamesParseToEnums()
        {
            // 3725 seconds is 1 h 2 min 5 s, while 125 seconds has no hours and drops that field.
            Assert.Equal("01:02:05", StringExtension.GetFormattedTime(3725));
            Assert.Equal("02:05", StringExtension.GetFormattedTime(125));
            Assert.Equal("00:00", StringExtension.GetFormattedTime(float.PositiveInfinity));
            // Parsing ignores case, but a name that is not in the enum throws.
            Assert.Equal(SystemPopupType.CastleUnlocked, "castleunlocked".ToEnum<SystemPopupType>());
            Assert.Throws<ArgumentException>(() => "ForestUnlocked".ToEnum<SystemPopupType>());
        }

        [Fact]
        public void PlatformDependentDataGivesThisPlatformsEntryAndRefusesAMissingOne()
        {
            PlatformDependentData data = new PlatformDependentData();
            data.PlatformData.Add(new PlatformDependentData.PlatformDataEntry { Platform = MobilePlatform.IOS, Data = "ios" });
            // With only an iOS entry, reading Value must throw on the platform the tests run as.
            // Adding an Android entry then makes Value return it.
            Assert.Throws<Exception>(() => data.Value);
            data.PlatformData.Add(new PlatformDependentData.PlatformDataEntry { Platform = MobilePlatform.Android, Data = "android" });
            Assert.Equal("android", data.Value);
        }

        [Fact]
        public void GravityAndJumpSpeedFollowFromTheJumpHeightAndTheTimeToTheApex()
        {
            Engine.Reset(Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N")));
            Controller2D controller = new GameObject("Hero").AddComponent<Controller2D>();
            controller.JumpHeight = 2f;
            controller.TimeToJumpApex = 0.5f;
            controller.Type = ControlType.Jump;
            controller.Prepare();
            // Gravity is -2h / t² = -2 x 2 / 0.25 = -16, and jump speed is |g| x t = 16 x 0.5 = 8.
            Assert.Equal(-16f, controller.Gravity);

            Engine.Step();
            controller.Jump();
            controller.Move();
            // After one 1/60 s frame, velocity is 8 - 16/60 and the height is that velocity times
            // 1/60.
            Assert.Equal((8f - 16f / 60f) / 60f, controller.transform.position.y, 4);
        }

        [Fact]
        public void ASavedPlayerLoadsAsSaved()
        {
            Engine.Reset(Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N")));
            PlayerData saved = new PlayerData { Coins = 70, SelectedCharacter = Character.Ghost };
            saved.UnlockedCharacters.Add(3);
            saved.CompletedWorlds.Add(GameScenes.Forest);
            ResourcesUtility.SaveDataToBson(saved, "PlayerData", "dat");

            PlayerData loaded = ResourcesUtility.LoadDataFromBson<PlayerData>("PlayerData", "dat");
            // A new PlayerData already holds character 0, so adding 3 must load back as 0 then 3.
            Assert.Equal(new List<int> { 0, 3 }, loaded.UnlockedCharacters);
            Assert.Equal(new List<GameScenes> { GameScenes.Forest }, loaded.CompletedWorlds);
            Assert.Equal(70, loaded.Coins);
            Assert.Equal(Character.Ghost, loaded.SelectedCharacter);
            // Deletes the persistent data directory along with the save written above.
            Directory.Delete(Application.persistentDataPath, true);
        }
    }
}
