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
                QuavaRa.LevelCreator.ResourcesUtility.SaveDataToBson(forest, "Forest", "dat");

                s.Relaunch();
                s.ToMenu();
                Assert.Equal(9, GameManager.Instance.SaveData[GameScenes.Forest].Levels[0].CollectedGems);

                GameSettings.LastVersion = "0.9";
                GameSettings.Sync();
                s.Relaunch();
                s.ToMenu();
                WorldSaveData reconciled = GameManager.Instance.SaveData[GameScenes.Forest];
                Assert.Equal(10, reconciled.TotalGems);
                Assert.Equal(2, reconciled.Levels[0].CollectedGems);
                Assert.Equal(ControlType.Gravity, reconciled.Levels[1].ControlType);
                Assert.Equal(2, reconciled.LastUnlockedLevel);
                Assert.Equal(2, s.Saved<WorldSaveData>("Forest").LastUnlockedLevel);
            }
        }

        [Fact]
        public void WorldSelectShowsEachWorldAndUnlocksALockedOneWithCoins()
        {
            using (Session s = new Session())
            {
                s.ToMenu();
                GameManager.Instance.PlayerCoins = 600;
                s.Run("click MainMenu OnPlayButtonClicked");
                Assert.Equal("0/10", s.Find<WorldItem>(0).GemText);
                Assert.Equal("0", s.Find<WorldItem>(0).DeathText);
                Assert.True(s.Find<WorldItem>(1).Locked);

                s.Run("press WorldItem#1", "click SystemPopup OnOkButtonClicked");
                Assert.Equal(100, GameManager.Instance.PlayerCoins);
                Assert.False(s.Find<WorldItem>(1).Locked);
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
                s.Run("click MainMenu OnPlayButtonClicked", "click WorldItem#0 OnWorldItemSelected",
                    "click LevelSelect OnBackButtonClicked", "click WorldItem#0 OnWorldItemSelected", "press GridItem#1");
                Assert.Equal(1, s.Printed("Sound Sounds/LockedClicked"));
                Assert.Equal("LevelSelect", s.Top);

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
                s.Run("click SystemPopup OnCancelButtonClicked");
                s.WaitUntil(() => s.Level.DeathCount == 1);
                s.Win(0, 0);

                HUDMenu hud = s.Window<HUDMenu>();
                Assert.Equal("2/2", hud.GemLabel.text);
                CompleteMenu complete = s.Window<CompleteMenu>();
                Assert.Equal((10 + 1 - 1) * (2 + 1), complete.Result);
                Assert.Equal(30, GameManager.Instance.PlayerCoins);
                Assert.Equal(30, s.Saved<PlayerData>("PlayerData").Coins);
                WorldSaveData forest = s.Saved<WorldSaveData>("Forest");
                Assert.Equal(1, forest.Levels[0].Deaths);
                Assert.Equal(2, forest.Levels[0].CollectedGems);
                Assert.False(forest.Levels[1].Locked);
            }
        }
    }
}
