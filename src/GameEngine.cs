/*
 * Runs one level of the platformer from loading to completion: it builds the level from loaded
 * level data, wires player, portal, gem and UI-window events to its handlers, and reacts to them.
 * Start caches the UI windows, subscribes and calls LoadLevel, which places every brush and then
 * opens the control-type or tutorial dialog before the player appears. Deaths feed counters that
 * can open the anger-management window or an interstitial ad, and whichever opens takes over the
 * restart that RestartLevel otherwise does at once. Pause, anger management and skip share
 * _isPaused, _wasPlayerRunning and Time.timeScale, so they must be paired with their resume
 * counterparts. Reaching the real portal ends in OnTeleportFinished, which computes the coin
 * reward, saves progress, unlocks levels, worlds and characters and reports achievements.
 */
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using QuavaRa.LevelCreator;
using QuavaRa.UI;
using UnityEngine;

namespace QuavaRa
{
    /// <summary>
    /// Scene component that owns the level's runtime state; the serialized references must be set
    /// in the inspector, and the UI windows are looked up in Start, so nothing here works before
    /// Start has run.
    /// </summary>
    public class GameEngine : MonoBehaviour
    {
        /// <summary>
        /// Camera whose Center is subtracted from every brush position in LoadLevel, and whose
        /// Restart callback drives the whole level reset.
        /// </summary>
        [SerializeField] private FollowCamera _camera = null;
        [SerializeField] private DeathZoneController _deathZone = null;
        /// <summary>
        /// Sprites indexed by each platform brush's Index, so that index must be in range of this
        /// list.
        /// </summary>
        [SerializeField] private List<Sprite> _platformSprites = new List<Sprite>();
        /// <summary>
        /// The single player instance, reused and re-prepared for each load and restart rather than
        /// spawned.
        /// </summary>
        [SerializeField] private Player _player = null;
        /// <summary>
        /// The one non-fake portal; only this instance gets teleport-started and teleport-finished
        /// handlers, so only it can finish the level.
        /// </summary>
        [SerializeField] private Portal _portal = null;
        /// <summary>
        /// Supplies pooled instances for fake portals, platforms, obstacles and gems.
        /// </summary>
        [SerializeField] private ObjectGenerator _objectGenerator = null;

        /// <summary>
        /// Deaths since the anger-management window last opened; compared with the remote
        /// DeathsToAngerManagment threshold in ShouldShowAngerManagment.
        /// </summary>
        private int _passedDeathsToAngerManagment;
        /// <summary>
        /// Deaths since the last interstitial trigger; compared with the remote
        /// DeathsToInterstitial threshold, and at half of it an ad is prefetched.
        /// </summary>
        private int _passedDeathsToInterstitial;
        private AngerManagment _angerManagment;
        private HUDMenu _hudMenu;
        private CompleteMenu _completeMenu;
        private PauseMenu _pauseMenu;
        private ControlTypePopup _controlTypePopup;
        private SystemPopup _systemPopup;
        /// <summary>
        /// Every gem placed by LoadLevel, fake ones included, kept so RestartLevel can reset them
        /// and OnDestroy can unsubscribe.
        /// </summary>
        private List<Gem> _gems;
        private string _title;
        /// <summary>
        /// Level's base reward as loaded; replay and restart copy it back into _rewardAmount, while
        /// skipping sets the working value to zero.
        /// </summary>
        private int _cachedRewardAmount;
        /// <summary>
        /// Working reward that character bonuses in OnTeleportFinished may change before the payout
        /// is computed.
        /// </summary>
        private int _rewardAmount;
        private int _gemsCollected;
        private int _totalGems;
        /// <summary>
        /// Set only by SkipLevel and cleared by replay or restart; forwarded to the completion
        /// menu.
        /// </summary>
        private bool _levelSkipped;
        private int _deathCount;
        /// <summary>
        /// Running state saved when pausing or opening anger management, restored on resume so a
        /// player who was standing still is not set running.
        /// </summary>
        private bool _wasPlayerRunning;
        /// <summary>
        /// True while the pause menu or the anger-management window is open; OnInterstitialAdHide
        /// uses it to avoid restarting the level under an open window.
        /// </summary>
        private bool _isPaused;

        /// <summary>
        /// Setting this rewrites the HUD gem label as collected/total using the current _totalGems,
        /// so _totalGems must already be counted when it is set.
        /// </summary>
        public int GemsCollected
        {
            get { return _gemsCollected; }
            set
            {
                _gemsCollected = value;
                _hudMenu.GemLabel.text = string.Format("{0}/{1}", _gemsCollected, _totalGems);
            }
        }

        /// <summary>
        /// Setting this rewrites the HUD death label; the property is used rather than the field
        /// wherever the display must follow.
        /// </summary>
        public int DeathCount
        {
            get { return _deathCount; }
            set
            {
                _deathCount = value;
                _hudMenu.DeathLabel.text = _deathCount.ToString();
            }
        }

        /// <summary>
        /// Window references are fetched before subscribing because LoadLevel, called last, writes
        /// through the DeathCount and GemsCollected setters into _hudMenu.
        /// </summary>
        private void Start()
        {
            _angerManagment = UIManager.Instance.GetWindow<AngerManagment>();
            _hudMenu = UIManager.Instance.GetWindow<HUDMenu>();
            _completeMenu = UIManager.Instance.GetWindow<CompleteMenu>();
            _pauseMenu = UIManager.Instance.GetWindow<PauseMenu>();
            _controlTypePopup = UIManager.Instance.GetWindow<ControlTypePopup>();
            _systemPopup = UIManager.Instance.GetWindow<SystemPopup>();
            _angerManagment.OnSkipLevel += OnAngerManagmentSkipLevel;
            _angerManagment.OnCancel += OnAngerManagmentCancel;
            _hudMenu.OnGamePause += OnPauseGame;
            _pauseMenu.OnGameResume += OnResumeGame;
            _pauseMenu.OnSkipLevel += OnSkipLevel;
            _pauseMenu.OnGameReplay += OnReplayGame;
            _completeMenu.OnGameRestart += OnRestartGame;
            PluginsManager.Instance.OnInterstitialAdHide += OnInterstitialAdHide;
            _gems = new List<Gem>();
            LoadLevel(GameManager.Instance.WorldScene, GameManager.Instance.LevelNumber);
        }

        /// <summary>
        /// Mirrors the subscriptions made in Start and LoadLevel so the shared UI windows and
        /// managers do not keep calling this destroyed component.
        /// </summary>
        private void OnDestroy()
        {
            _angerManagment.OnSkipLevel -= OnAngerManagmentSkipLevel;
            _angerManagment.OnCancel -= OnAngerManagmentCancel;
            _hudMenu.OnGamePause -= OnPauseGame;
            _pauseMenu.OnGameResume -= OnResumeGame;
            _pauseMenu.OnSkipLevel -= OnSkipLevel;
            _pauseMenu.OnGameReplay -= OnReplayGame;
            _completeMenu.OnGameRestart -= OnRestartGame;
            PluginsManager.Instance.OnInterstitialAdHide -= OnInterstitialAdHide;
            _portal.OnTeleportStarted -= OnTeleportStarted;
            _portal.OnTeleportFinished -= OnTeleportFinished;
            _player.OnPlayerStartDying -= OnPlayerStartDying;
            _player.OnPlayerDied -= OnPlayerDied;

            // Fake gems were never subscribed, but removing a handler that was never added is a
            // no-op for C# events, so looping over all gems is harmless.
            for (int i = 0; i < _gems.Count; i++)
            {
                var gem = _gems[i];
                gem.OnPickedUp -= OnPlayerCollectedGem;
            }
        }

        /// <summary>
        /// Resets the per-level counters, prepares camera and death zone from the level data, then
        /// places each brush by category; player, real portal and gem events are hooked here rather
        /// than in Start because those objects are configured per level.
        /// </summary>
        private void LoadLevel(GameScenes worldScene, int levelIndex)
        {
            var levelData = ResourcesUtility.LoadLevel(worldScene, levelIndex);
            var characterData = levelData.Character;
            _controlTypePopup.ControlType = characterData.Control;
            _title = levelData.General.Title;
            // Title shown in the HUD is the localized word for level, IndexNumber plus one, and
            // the quoted title; for example IndexNumber 4 shows level 5.
            _hudMenu.TitleText = string.Format("{0} {1} - \"{2}\"", I2.Loc.ScriptLocalization.Level, levelData.General.IndexNumber + 1, _title);
            _cachedRewardAmount = levelData.General.RewardAmount;
            _rewardAmount = _cachedRewardAmount;
            // Reset before the brush loop because the loop counts non-fake gems into it.
            _totalGems = 0;
            // Uses the property so the HUD death label is reset to 0 as well.
            DeathCount = 0;
            _passedDeathsToAngerManagment = 0;
            _passedDeathsToInterstitial = 0;
            // Level size is handed to the camera before Prepare, and Center is read from the
            // camera afterwards to shift every brush position.
            _camera.LevelLength = new Vector2(levelData.Size.width, levelData.Size.height);
            _camera.Prepare(levelData.Camera);
            _deathZone.Prepare(levelData.DeathZone);
            var brushesData = levelData.Brushes;

            for (int i = 0; i < brushesData.Count; i++)
            {
                var brushData = brushesData[i];

                switch (brushData.Category)
                {
                    // The character brush configures the reused player from the level's character
                    // data and the animator of the character selected in player data; Prepare is
                    // called after all settings are applied.
                    case BrushCategory.Characters:
                        _player.Active = true;
                        // Brush positions are shifted by the camera's center; the same shift is
                        // applied to every category below.
                        _player.Position = brushData.Position.ToVector2() - _camera.Center;
                        _player.OnPlayerAppeared += OnPlayerAppeared;
                        _player.OnPlayerTeleported += OnPlayerTeleported;
                        _player.OnPlayerStartDying += OnPlayerStartDying;
                        _player.OnPlayerDied += OnPlayerDied;
                        _player.Controller.MoveSpeed = characterData.MoveSpeed;
                        _player.Controller.JumpHeight = characterData.JumpHeight;
                        _player.Controller.TimeToJumpApex = characterData.TimeToJumpApex;
                        _player.Controller.Type = characterData.Control;
                        _player.Flipped = brushData.Flipped;
                        var animatorController = ResourcesUtility.LoadCharacterAnimator(GameManager.Instance.PlayerData.SelectedCharacter);
                        _player.Animator.runtimeAnimatorController = animatorController;
                        _player.Prepare();
                        break;
                    // Misc brushes are portals; the real one is the serialized _portal and is the
                    // only one given teleport handlers, while fake ones come from the generator
                    // and are only placed.
                    case BrushCategory.Misc:
                        Portal portal;

                        if (!brushData.IsFake)
                        {
                            portal = _portal;
                            portal.OnTeleportStarted += OnTeleportStarted;
                            portal.OnTeleportFinished += OnTeleportFinished;
                        }
                        else
                        {
                            portal = _objectGenerator.GetLevelObject<Portal>(brushData.Category);
                        }

                        portal.Active = true;
                        // Parenting pooled objects under this component keeps them in the level's
                        // hierarchy.
                        portal.transform.parent = transform;
                        portal.Position = brushData.Position.ToVector2() - _camera.Center;
                        portal.Flipped = brushData.Flipped;
                        portal.IsFake = brushData.IsFake;
                        break;
                    case BrushCategory.Platforms:
                        Platform platform = _objectGenerator.GetLevelObject<Platform>(brushData.Category);
                        platform.Active = true;
                        platform.transform.parent = transform;
                        platform.Position = brushData.Position.ToVector2() - _camera.Center;
                        // Brush Index selects the sprite from _platformSprites.
                        platform.Sprite = _platformSprites[brushData.Index];
                        platform.Flipped = brushData.Flipped;
                        platform.IsFake = brushData.IsFake;
                        break;
                    case BrushCategory.Obstacles:
                        Obstacle obstacle = _objectGenerator.GetLevelObject<Obstacle>(brushData.Category);
                        obstacle.Active = true;
                        obstacle.transform.parent = transform;
                        obstacle.Position = brushData.Position.ToVector2() - _camera.Center;
                        obstacle.Flipped = brushData.Flipped;
                        obstacle.IsFake = brushData.IsFake;
                        obstacle.RotationZ = brushData.RotationZ;
                        break;
                    case BrushCategory.Collectables:
                        Gem gem = _objectGenerator.GetLevelObject<Gem>(brushData.Category);
                        gem.Active = true;
                        gem.transform.parent = transform;
                        gem.Position = brushData.Position.ToVector2() - _camera.Center;
                        gem.IsFake = brushData.IsFake;
                        _gems.Add(gem);

                        // Fake gems are placed but neither counted in the total shown as
                        // collected/total nor as collected when picked up.
                        if (!gem.IsFake)
                        {
                            gem.OnPickedUp += OnPlayerCollectedGem;
                            _totalGems++;
                        }

                        break;
                }
            }

            // Set after the loop so the HUD label shows 0 over the final gem total, for example
            // 0/3 when three non-fake gems were placed.
            GemsCollected = 0;
            ShowDialog();
        }

        /// <summary>
        /// Picks the opening step: the control-type popup when no tutorial applies, the tutorial
        /// start popup at phase 0, the tutorial end popup at phase 4, and for any other tutorial
        /// phase the player appears straight away.
        /// </summary>
        private void ShowDialog()
        {
            if (!GameManager.Instance.ShouldShowTutorial)
            {
                // Handler is removed again in OnControlTypeClosed, which starts recording and
                // makes the player appear.
                _controlTypePopup.OnClose += OnControlTypeClosed;
                UIManager.Instance.OpenWindow(_controlTypePopup);
            }
            else if (GameSettings.TutorialPhase == 0)
            {
                _systemPopup.TitleText = I2.Loc.ScriptLocalization.Tutorial;
                _systemPopup.BodyActive = true;
                _systemPopup.BodyText = I2.Loc.ScriptLocalization.TutorialMessage0;
                _systemPopup.Type = SystemPopupType.TutorialStart;
                _systemPopup.OkTitle = I2.Loc.ScriptLocalization.Yes;
                _systemPopup.CancelActive = true;
                _systemPopup.CancelText = I2.Loc.ScriptLocalization.Skip;
                _systemPopup.CoinsActive = true;
                _systemPopup.CoinsAmount = PluginsManager.Instance.RemoteData.TutorialReward;
                // Both handlers are removed by whichever of OnTutorialStartOk and
                // OnTutorialStartSkip runs, so the other cannot fire later.
                _systemPopup.OnOkClicked += OnTutorialStartOk;
                _systemPopup.OnCancelClicked += OnTutorialStartSkip;
                UIManager.Instance.OpenWindow(_systemPopup);
            }
            else if (GameSettings.TutorialPhase == 4)
            {
                _systemPopup.TitleText = I2.Loc.ScriptLocalization.Tutorial;
                _systemPopup.BodyActive = true;
                _systemPopup.BodyText = I2.Loc.ScriptLocalization.TutorialMessage1;
                _systemPopup.Type = SystemPopupType.TutorialEnd;
                _systemPopup.OkTitle = I2.Loc.ScriptLocalization.Ok;
                _systemPopup.CancelActive = false;
                _systemPopup.CoinsActive = false;
                // Removed in OnTutorialEndOk, which then reuses the same popup to show the reward.
                _systemPopup.OnOkClicked += OnTutorialEndOk;
                UIManager.Instance.OpenWindow(_systemPopup);
            }
            else
            {
                _player.AnimateAppearState();
            }
        }

        /// <summary>
        /// Resets the level in a fixed order: the player first, then, once the camera restart
        /// completes, death zone, real portal and all gems, and only after recording has started
        /// does the player's appear animation run.
        /// </summary>
        private void RestartLevel()
        {
            _player.Restart();
            _camera.Restart(() =>
            {
                _deathZone.Restart();
                _portal.Restart();

                // Every gem in _gems is reset, fake ones included; collected counts are reset
                // separately by the callers.
                for (int i = 0; i < _gems.Count; i++)
                {
                    Gem gem = _gems[i];
                    gem.Restart();
                }

                PluginsManager.Instance.StartRecording(() =>
                {
                    _player.AnimateAppearState();
                });
            });
        }

        /// <summary>
        /// Replay from the pause menu: counters and reward are reset, the game is unpaused and
        /// waited for, and the level is restarted only if the camera is following at that point.
        /// </summary>
        private IEnumerator ReplayGame()
        {
            _passedDeathsToAngerManagment = 0;
            _passedDeathsToInterstitial = 0;
            _rewardAmount = _cachedRewardAmount;
            DeathCount = 0;
            GemsCollected = 0;
            _levelSkipped = false;
            _wasPlayerRunning = false;
            // Waiting on UnPauseGame makes sure time scale is back to 1 and the menu is closed
            // before the restart starts.
            yield return StartCoroutine(UnPauseGame());

            if (_camera.IsFollowing)
            {
                // Camera stops following and the player is put into the idle animation, then one
                // frame is awaited so these apply before RestartLevel.
                _camera.IsFollowing = false;
                _player.AnimateIdleState();
                yield return new WaitForEndOfFrame();
                RestartLevel();
            }
        }

        /// <summary>
        /// Unity calls this when the app is sent to the background; the pause menu is opened only
        /// if the player was running, so paused or idle states are left alone.
        /// </summary>
        private void OnApplicationPause(bool paused)
        {
            if (paused && _player.IsRunning)
            {
                OnPauseGame();
            }
        }

        /// <summary>
        /// Flags the pause and halts player, sound and recording, waits until the end of the frame
        /// so that frame finishes, then freezes time and opens the pause menu with the current
        /// death count.
        /// </summary>
        private IEnumerator PauseGame()
        {
            _isPaused = true;
            PluginsManager.Instance.PauseRecording();
            _wasPlayerRunning = _player.IsRunning;
            _player.IsRunning = false;
            AudioManager.Instance.PauseCharacterSound();
            yield return new WaitForEndOfFrame();
            // WaitForEndOfFrame is not scaled by Time.timeScale, so the coroutine above is not
            // stalled by this freeze; must be undone by UnPauseGame or HideAngerManagment.
            Time.timeScale = 0f;
            _pauseMenu.DeathCount = DeathCount;
            UIManager.Instance.OpenWindow(_pauseMenu);
        }

        /// <summary>
        /// Reverse of PauseGame: unfreezes time and closes the active window first, then after a
        /// frame restores sound and the saved running state.
        /// </summary>
        private IEnumerator UnPauseGame()
        {
            _isPaused = false;
            PluginsManager.Instance.ResumeRecording();
            UIManager.Instance.CloseActiveWindow();
            Time.timeScale = 1f;
            yield return new WaitForEndOfFrame();
            AudioManager.Instance.ResumeCharacterSound();
            _player.IsRunning = _wasPlayerRunning;
        }

        /// <summary>
        /// Skips the level through the real portal with a zero reward; from the pause menu it first
        /// waits for the camera to follow again, while the anger-management path passes true and
        /// proceeds at once.
        /// </summary>
        private IEnumerator SkipLevel(bool fromAngerManagment = false)
        {
            _passedDeathsToAngerManagment = 0;
            _passedDeathsToInterstitial = 0;
            // With a zero reward the payout in OnTeleportFinished is 0 unless a character bonus
            // changes it; for example with Slime the reward becomes 1 and, at zero deaths and zero
            // gems, pays (1 - 0) * (0 + 1) = 1 coin.
            _rewardAmount = 0;
            DeathCount = 0;
            GemsCollected = 0;
            _levelSkipped = true;
            _wasPlayerRunning = false;
            // UnPauseGame restores _wasPlayerRunning, which was just cleared, so the player is
            // left not running.
            yield return StartCoroutine(UnPauseGame());

            // Polls once per frame; with fromAngerManagment false this waits until the camera's
            // IsFollowing turns true.
            while (_camera.IsFollowing == false && fromAngerManagment == false)
            {
                yield return null;
            }

            // Player is disabled and the camera released before the teleport animation, then the
            // real portal's Interact is called.
            _player.Disable();
            _camera.IsFollowing = false;
            yield return new WaitForEndOfFrame();
            _player.AnimateTeleportState();
            _portal.Interact();

            // Skip count is stored and synced before it is passed as the progress value to both
            // skip achievements.
            GameManager.Instance.PlayerData.SkippedLevelsCount++;
            GameManager.Instance.SyncPlayerData();

            if (!GameManager.Instance.IsAchievementUnlocked(Constants.AchievementId.HACKER))
            {
                GameManager.Instance.IncrementAchievement(Constants.AchievementId.HACKER, GameManager.Instance.PlayerData.SkippedLevelsCount, null);
            }

            if (!GameManager.Instance.IsAchievementUnlocked(Constants.AchievementId.DONT_SKIP))
            {
                GameManager.Instance.IncrementAchievement(Constants.AchievementId.DONT_SKIP, GameManager.Instance.PlayerData.SkippedLevelsCount, null);
            }
        }

        /// <summary>
        /// Same halt sequence as PauseGame but opens the anger-management window; StartCoroutine
        /// runs up to the first yield at once, so _isPaused is already true when OnPlayerDied's
        /// callback returns.
        /// </summary>
        private IEnumerator ShowAngerManagment()
        {
            _isPaused = true;
            PluginsManager.Instance.PauseRecording();
            _wasPlayerRunning = _player.IsRunning;
            _player.IsRunning = false;
            AudioManager.Instance.PauseCharacterSound();
            yield return new WaitForEndOfFrame();
            Time.timeScale = 0f;
            UIManager.Instance.OpenWindow(_angerManagment);
        }

        /// <summary>
        /// Resumes like UnPauseGame and then restarts the level, which is the restart that
        /// OnPlayerDied skipped when this window was shown.
        /// </summary>
        private IEnumerator HideAngerManagment()
        {
            _isPaused = false;
            PluginsManager.Instance.ResumeRecording();
            UIManager.Instance.CloseActiveWindow();
            Time.timeScale = 1f;
            yield return new WaitForEndOfFrame();
            AudioManager.Instance.ResumeCharacterSound();
            _player.IsRunning = _wasPlayerRunning;
            RestartLevel();
        }

        /// <summary>
        /// After the appear animation the player runs at once outside the tutorial; in the tutorial
        /// the Tutorial window opens for the current control type and running starts in
        /// OnTutorialCompleted.
        /// </summary>
        private void OnPlayerAppeared()
        {
            if (!GameManager.Instance.ShouldShowTutorial)
            {
                _player.IsRunning = true;
            }
            else
            {
                Tutorial window = UIManager.Instance.GetWindow<Tutorial>();
                window.ControlType = _player.Controller.Type;
                window.OnCompleted += OnTutorialCompleted;
                UIManager.Instance.OpenWindow(UIManager.Instance.GetWindow<Tutorial>());
            }
        }

        private void OnPlayerTeleported()
        {
            _player.IsRunning = false;
        }

        /// <summary>
        /// Counts the death before the death animation ends: the camera shakes for the dying
        /// duration, both threshold counters and the death count rise, and the gem count drops to
        /// 0, so gems must all be collected within one run.
        /// </summary>
        private void OnPlayerStartDying(float duration)
        {
            _camera.Shake(duration);
            _passedDeathsToAngerManagment++;
            _passedDeathsToInterstitial++;
            DeathCount++;
            GemsCollected = 0;

            // The else-if reports at most one of the two death achievements per death, BETTER_DEAD
            // being checked first; each is reported only once the death count reaches that
            // achievement's target.
            if (!GameManager.Instance.IsAchievementUnlocked(Constants.AchievementId.BETTER_DEAD) && DeathCount >= GameManager.Instance.GetAchievementById(Constants.AchievementId.BETTER_DEAD).TargetCount)
            {
                GameManager.Instance.IncrementAchievement(Constants.AchievementId.BETTER_DEAD, DeathCount, null);
            }
            else if (!GameManager.Instance.IsAchievementUnlocked(Constants.AchievementId.OUCH) && DeathCount >= GameManager.Instance.GetAchievementById(Constants.AchievementId.OUCH).TargetCount)
            {
                GameManager.Instance.IncrementAchievement(Constants.AchievementId.OUCH, DeathCount, null);
            }
        }

        /// <summary>
        /// Once recording has stopped, decides what follows a death: anger management is evaluated
        /// first because its result decides whether the ad may show, and the level restarts here
        /// only if neither fired.
        /// </summary>
        private void OnPlayerDied()
        {
            PluginsManager.Instance.StopRecording(() =>
            {
                bool shouldShowAngerManagment = ShouldShowAngerManagment();
                bool shouldShowInterstitial = ShouldShowInterstitial(shouldShowAngerManagment);

                if (!shouldShowInterstitial && !shouldShowAngerManagment)
                {
                    RestartLevel();
                }
            });
        }

        /// <summary>
        /// Returns true and starts ShowAngerManagment when the death counter reaches the remote
        /// threshold, resetting the counter so the window opens again only after that many further
        /// deaths.
        /// </summary>
        private bool ShouldShowAngerManagment()
        {
            if (_passedDeathsToAngerManagment >= PluginsManager.Instance.RemoteData.DeathsToAngerManagment)
            {
                _passedDeathsToAngerManagment = 0;
                StartCoroutine(ShowAngerManagment());
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true whenever the interstitial threshold is reached, even when anger management
        /// took precedence and no ad was shown, so the death handler still skips its own restart.
        /// </summary>
        private bool ShouldShowInterstitial(bool shouldShowAngerManagment)
        {
            if (_passedDeathsToInterstitial >= PluginsManager.Instance.RemoteData.DeathsToInterstitial)
            {
                // Counter is reset even when the ad is suppressed, so the next ad needs a full
                // threshold of further deaths.
                _passedDeathsToInterstitial = 0;

                if (!shouldShowAngerManagment)
                {
                    PluginsManager.Instance.ShowInterstitialAd();
                }

                return true;
            }
            else if (_passedDeathsToInterstitial == PluginsManager.Instance.RemoteData.DeathsToInterstitial / 2)
            {
                PluginsManager.Instance.FetchInterstitialAd();
            }

            return false;
        }

        /// <summary>
        /// Disabling pause during the teleport keeps the pause flow from halting the player while
        /// the completion callback is pending; OnTeleportFinished enables it again.
        /// </summary>
        private void OnTeleportStarted()
        {
            _hudMenu.PauseButtonEnabled = false;
        }

        /// <summary>
        /// Runs the level-completion flow once recording stops: character bonus, payout, save data,
        /// unlocks and menu targets, save to disk, analytics and achievements, in that order.
        /// </summary>
        private void OnTeleportFinished()
        {
            PluginsManager.Instance.StopRecording(() =>
            {
                switch (GameManager.Instance.PlayerData.SelectedCharacter)
                {
                    case Character.Slime:
                        _rewardAmount += 1;
                        break;
                    case Character.Bookface:
                        GemsCollected = _totalGems;
                        break;
                    case Character.Zombie:
                        // Zombie halves deaths with integer division before flooring, so 7 deaths
                        // become 3.
                        DeathCount = Mathf.FloorToInt(_deathCount / 2);
                        break;
                    case Character.Ghost:
                        _rewardAmount *= 2;
                        break;
                    case Character.Skeleton:
                        DeathCount = 0;
                        break;
                }

                // Payout is (reward - deaths) * (gems + 1), or 0 when deaths exceed the reward;
                // for example reward 10, 3 deaths and 2 gems pay 7 * 3 = 21 coins, and 10 deaths
                // pay 0.
                var levelReward = (DeathCount > _rewardAmount) ? 0 : (_rewardAmount - DeathCount) * (_gemsCollected + 1);
                GameManager.Instance.PlayerCoins += levelReward;

                // A Tutorial window left open during the tutorial is closed so the completion menu
                // becomes the active window.
                if (GameSettings.TutorialPhase < Constants.TutorialPhasesTotal && UIManager.Instance.IsWindowOpen(UIManager.Instance.GetWindow<Tutorial>()))
                {
                    UIManager.Instance.CloseActiveWindow();
                }

                string worldSceneName = GameManager.Instance.WorldScene.ToString();
                var worldSaveData = GameManager.Instance.SaveData[GameManager.Instance.WorldScene];
                var levelSaveData = worldSaveData.Levels[GameManager.Instance.LevelNumber];
                // Differences against the stored level result are applied to both the level and
                // the world totals, so the world totals shift by the same amount; for example
                // stored 5 deaths and now 2 lowers both by 3.
                var deathsDiff = DeathCount - levelSaveData.Deaths;
                var gemsDiff = GemsCollected - levelSaveData.CollectedGems;

                levelSaveData.Deaths += deathsDiff;
                levelSaveData.CollectedGems += gemsDiff;
                worldSaveData.Deaths += deathsDiff;
                worldSaveData.CollectedGems += gemsDiff;

                // Only raised, never lowered, so replaying an earlier level keeps later levels
                // unlocked.
                if (GameManager.Instance.LevelNumber + 1 > worldSaveData.LastUnlockedLevel)
                {
                    worldSaveData.LastUnlockedLevel = GameManager.Instance.LevelNumber + 1;
                }

                // Defaults to the next level in this world; the branches below redirect to the
                // next world or the menu when this was the world's last level.
                _completeMenu.LevelToLoad = GameManager.Instance.LevelNumber + 1;
                _completeMenu.WorldToLoad = (int)GameManager.Instance.WorldScene;
                _completeMenu.SceneToLoad = GameManager.Instance.WorldScene;
                _completeMenu.Title = _title;
                _completeMenu.RewardAmount = _rewardAmount;
                _completeMenu.DeathCount = _deathCount;
                _completeMenu.GemsCollected = _gemsCollected;
                _completeMenu.TotalGems = _totalGems;
                _completeMenu.Result = levelReward;
                // Fraction of the world unlocked; for example 30 unlocked of 60 levels gives 0.5.
                _completeMenu.Progress = (float)worldSaveData.LastUnlockedLevel / worldSaveData.Levels.Count;
                _completeMenu.LevelSkipped = _levelSkipped;
                UIManager.Instance.OpenWindow(_completeMenu);
                _hudMenu.PauseButtonEnabled = true;

                // This was the last level of the world: the world is completed once, the world's
                // character is unlocked if index is above 0, and the menu is pointed at level 0 of
                // the next world.
                if (_completeMenu.LevelToLoad >= worldSaveData.Levels.Count)
                {
                    if (!GameManager.Instance.IsWorldCompleted(GameManager.Instance.WorldScene))
                    {
                        GameManager.Instance.CompleteWorld(GameManager.Instance.WorldScene);
                        PluginsManager.Instance.LogEvent(new AnalyticsEvent()
                        {
                            Category = Constants.Category.Game,
                            Action = "WorldCompleted",
                            Label = string.Format("{0}", GameManager.Instance.WorldIndex),
                            Deaths = worldSaveData.Deaths.ToString(),
                        });
                    }

                    if (GameManager.Instance.CharacterIndex > 0 && !GameManager.Instance.IsCharacterUnlocked(GameManager.Instance.CharacterIndex))
                    {
                        GameManager.Instance.UnlockCharacter(GameManager.Instance.CharacterIndex);
                        AudioManager.Instance.PlaySfx("NewCharacterUnlocked");
                        SystemPopup systemPopup = UIManager.Instance.GetWindow<SystemPopup>();
                        systemPopup.TitleText = I2.Loc.ScriptLocalization.Info;
                        systemPopup.BodyActive = true;
                        systemPopup.BodyText = I2.Loc.ScriptLocalization.NewCharacter;
                        systemPopup.Type = string.Format("{0}Unlocked", (Character)GameManager.Instance.CharacterIndex).ToEnum<SystemPopupType>();
                        systemPopup.OkTitle = I2.Loc.ScriptLocalization.Ok;
                        systemPopup.CancelActive = false;
                        systemPopup.CoinsActive = false;
                        // Assigning rather than adding replaces whatever handler the shared popup
                        // held before.
                        systemPopup.OnOkClicked = () =>
                        {
                            PluginsManager.Instance.LogEvent(new AnalyticsEvent()
                            {
                                Category = Constants.Category.Characters,
                                Action = "CharacterUnlock",
                                Label = GameManager.Instance.CharacterIndex.ToString(),
                                Value = 0
                            });
                        };
                        UIManager.Instance.OpenWindow(systemPopup);
                    }

                    _completeMenu.LevelToLoad = 0;
                    _completeMenu.WorldToLoad += 1;
                    _completeMenu.SceneToLoad = (GameScenes)_completeMenu.WorldToLoad;

                    // Past the last world the menu is sent to the Menu scene with the main menu as
                    // default, and the game-completed popup is opened.
                    if (_completeMenu.WorldToLoad > GameManager.Instance.TotalGameScenesCount - 1)
                    {
                        GameManager.Instance.DefaultMenu = MenuType.MainMenu;
                        _completeMenu.SceneToLoad = GameScenes.Menu;
                        SystemPopup systemPopup = UIManager.Instance.GetWindow<SystemPopup>();
                        systemPopup.TitleText = I2.Loc.ScriptLocalization.Info;
                        systemPopup.BodyActive = true;
                        systemPopup.BodyText = I2.Loc.ScriptLocalization.GameCompleted;
                        systemPopup.Type = SystemPopupType.GameCompleted;
                        systemPopup.OkTitle = I2.Loc.ScriptLocalization.Ok;
                        systemPopup.CancelActive = false;
                        systemPopup.CoinsActive = false;
                        systemPopup.OnOkClicked = () =>
                        {
                            PluginsManager.Instance.LogEvent(new AnalyticsEvent()
                            {
                                Category = Constants.Category.Game,
                                Action = "GameCompleted"
                            });
                        };
                        UIManager.Instance.OpenWindow(systemPopup);
                    }
                }
                else
                {
                    // At or beyond the world's halfway point, the next world is unlocked once if
                    // it exists; for example with 60 levels this triggers when LevelToLoad reaches
                    // 30.
                    if (_completeMenu.LevelToLoad >= worldSaveData.Levels.Count / 2 && _completeMenu.WorldToLoad + 1 <= GameManager.Instance.TotalGameScenesCount - 1 && !GameManager.Instance.IsWorldUnlocked((GameScenes)(_completeMenu.WorldToLoad + 1)))
                    {
                        GameManager.Instance.UnlockWorld((GameScenes)(_completeMenu.WorldToLoad + 1));
                        AudioManager.Instance.PlaySfx("NewCharacterUnlocked");
                        SystemPopup systemPopup = UIManager.Instance.GetWindow<SystemPopup>();
                        systemPopup.TitleText = I2.Loc.ScriptLocalization.Info;
                        systemPopup.BodyActive = true;
                        systemPopup.BodyText = string.Format(I2.Loc.ScriptLocalization.WorldUnlocked, GameManager.Instance.LocalizedWorldName((GameScenes)(_completeMenu.WorldToLoad + 1)));
                        systemPopup.Type = string.Format("{0}Unlocked", (GameScenes)(_completeMenu.WorldToLoad + 1)).ToEnum<SystemPopupType>();
                        systemPopup.OkTitle = I2.Loc.ScriptLocalization.Ok;
                        systemPopup.CancelActive = false;
                        systemPopup.CoinsActive = false;
                        systemPopup.OnOkClicked = () =>
                        {
                            _completeMenu.NewWorldUnlocked = true;
                            PluginsManager.Instance.LogEvent(new AnalyticsEvent()
                            {
                                Category = Constants.Category.Game,
                                Action = "WorldUnlockPass",
                                Label = string.Format("{0}", (GameScenes)(_completeMenu.WorldToLoad + 1))
                            });
                        };
                        UIManager.Instance.OpenWindow(systemPopup);
                        // LevelToLoad is below the level count in this branch, so the next level's
                        // entry exists and is marked unlocked in both paths.
                        var nextLevelData = worldSaveData.Levels[_completeMenu.LevelToLoad];
                        nextLevelData.Locked = false;
                        _completeMenu.SceneToLoad = GameManager.Instance.WorldScene;
                    }
                    else
                    {
                        var nextLevelData = worldSaveData.Levels[_completeMenu.LevelToLoad];
                        nextLevelData.Locked = false;
                        _completeMenu.SceneToLoad = GameManager.Instance.WorldScene;
                    }
                }

                // Persists the modified world save data under the world scene's name with the dat
                // extension.
                ResourcesUtility.SaveDataToBson(worldSaveData, worldSceneName, "dat");

                PluginsManager.Instance.LogEvent(new AnalyticsEvent()
                {
                    Category = Constants.Category.Game,
                    Action = "LevelCompleted",
                    Label = string.Format("{0}-{1}", GameManager.Instance.WorldIndex, GameManager.Instance.LevelNumber),
                    Value = levelReward,
                    Deaths = _deathCount.ToString(),
                    TotalGems = _totalGems.ToString(),
                    CollectedGems = _gemsCollected.ToString()
                });
                // Leaderboard score is the world's total deaths and is sent only once the world
                // counts as completed.
                if (GameManager.Instance.IsWorldCompleted(GameManager.Instance.WorldScene))
                {
                    GameManager.Instance.ReportScore(GameManager.Instance.WorldLeaderboardId, worldSaveData.Deaths, null);
                }

                if (!GameManager.Instance.IsAchievementUnlocked(GameManager.Instance.WorldAchievementId))
                {
                    // World achievement progress is the one-based number of the level just
                    // finished; the coins achievement gets the world's collected gem total.
                    GameManager.Instance.IncrementAchievement(GameManager.Instance.WorldAchievementId, GameManager.Instance.LevelNumber + 1, null);
                }

                if (!GameManager.Instance.IsAchievementUnlocked(GameManager.Instance.WorldCoinsAchievementId))
                {
                    GameManager.Instance.IncrementAchievement(GameManager.Instance.WorldCoinsAchievementId, worldSaveData.CollectedGems, null);
                }

                // Per-level achievements need zero deaths and every gem; character bonuses applied
                // above count here, so Skeleton's death reset or Bookface's full gem count can
                // satisfy this.
                if (DeathCount == 0 && GemsCollected == _totalGems)
                {
                    switch (GameManager.Instance.WorldScene)
                    {
                        case GameScenes.Forest:
                            switch (GameManager.Instance.LevelNumber)
                            {
                                case 19:
                                    if (!GameManager.Instance.IsAchievementUnlocked(Constants.AchievementId.ITALIAN_PLUMBER))
                                    {
                                        GameManager.Instance.IncrementAchievement(Constants.AchievementId.ITALIAN_PLUMBER, 1f, null);
                                    }

                                    break;
                                case 36:
                                    if (!GameManager.Instance.IsAchievementUnlocked(Constants.AchievementId.NO_KNOCK))
                                    {
                                        GameManager.Instance.IncrementAchievement(Constants.AchievementId.NO_KNOCK, 1f, null);
                                    }

                                    break;
                                case 59:
                                    if (!GameManager.Instance.IsAchievementUnlocked(Constants.AchievementId.LUX_TOWN))
                                    {
                                        GameManager.Instance.IncrementAchievement(Constants.AchievementId.LUX_TOWN, 1f, null);
                                    }

                                    break;
                            }

                            break;
                        case GameScenes.Castle:
                            switch (GameManager.Instance.LevelNumber)
                            {
                                case 23:
                                    if (!GameManager.Instance.IsAchievementUnlocked(Constants.AchievementId.NO_CAVITIES))
                                    {
                                        GameManager.Instance.IncrementAchievement(Constants.AchievementId.NO_CAVITIES, 1f, null);
                                    }

                                    break;
                                case 31:
                                    if (!GameManager.Instance.IsAchievementUnlocked(Constants.AchievementId.GREED_GOOD))
                                    {
                                        GameManager.Instance.IncrementAchievement(Constants.AchievementId.GREED_GOOD, 1f, null);
                                    }

                                    break;
                                case 59:
                                    if (!GameManager.Instance.IsAchievementUnlocked(Constants.AchievementId.GET_DOG))
                                    {
                                        GameManager.Instance.IncrementAchievement(Constants.AchievementId.GET_DOG, 1f, null);
                                    }

                                    break;
                            }

                            break;
                        case GameScenes.Cave:
                            switch (GameManager.Instance.LevelNumber)
                            {
                                case 16:
                                    if (!GameManager.Instance.IsAchievementUnlocked(Constants.AchievementId.FINAL_ECHO))
                                    {
                                        GameManager.Instance.IncrementAchievement(Constants.AchievementId.FINAL_ECHO, 1f, null);
                                    }

                                    break;
                                case 40:
                                    if (!GameManager.Instance.IsAchievementUnlocked(Constants.AchievementId.COMPLEX_MIND))
                                    {
                                        GameManager.Instance.IncrementAchievement(Constants.AchievementId.COMPLEX_MIND, 1f, null);
                                    }

                                    break;
                                case 59:
                                    if (!GameManager.Instance.IsAchievementUnlocked(Constants.AchievementId.NO_ONE))
                                    {
                                        GameManager.Instance.IncrementAchievement(Constants.AchievementId.NO_ONE, 1f, null);
                                    }

                                    break;
                            }

                            break;
                    }
                }

                PluginsManager.Instance.UniRateLogEvent();
            });
        }

        /// <summary>
        /// Raised only by non-fake gems, which were the only ones subscribed in LoadLevel.
        /// </summary>
        private void OnPlayerCollectedGem()
        {
            GemsCollected += 1;
        }

        private void OnPauseGame()
        {
            StartCoroutine(PauseGame());
        }

        private void OnResumeGame()
        {
            StartCoroutine(UnPauseGame());
        }

        private void OnSkipLevel()
        {
            StartCoroutine(SkipLevel());
        }

        /// <summary>
        /// Restart from the completion menu: resets counters and reward like ReplayGame, closes the
        /// menu and restarts without unpausing, since completion never freezes time.
        /// </summary>
        private void OnRestartGame()
        {
            _passedDeathsToAngerManagment = 0;
            _passedDeathsToInterstitial = 0;
            _rewardAmount = _cachedRewardAmount;
            DeathCount = 0;
            GemsCollected = 0;
            _levelSkipped = false;
            UIManager.Instance.CloseActiveWindow();
            RestartLevel();
        }

        private void OnReplayGame()
        {
            StartCoroutine(ReplayGame());
        }

        private void OnAngerManagmentCancel()
        {
            StartCoroutine(HideAngerManagment());
        }

        private void OnAngerManagmentSkipLevel()
        {
            StartCoroutine(SkipLevel(true));
        }

        /// <summary>
        /// Restarts after an interstitial only when no pause or anger-management window is open,
        /// since those paths do their own restart.
        /// </summary>
        private void OnInterstitialAdHide()
        {
            if (!_isPaused)
            {
                RestartLevel();
            }
        }

        /// <summary>
        /// Handler removes itself so later closes of the shared popup do not restart recording.
        /// </summary>
        private void OnControlTypeClosed()
        {
            _controlTypePopup.OnClose -= OnControlTypeClosed;
            PluginsManager.Instance.StartRecording(() =>
            {
                _player.AnimateAppearState();
            });
        }

        private void OnTutorialStartOk()
        {
            _systemPopup.OnOkClicked -= OnTutorialStartOk;
            _systemPopup.OnCancelClicked -= OnTutorialStartSkip;
            _player.AnimateAppearState();
            PluginsManager.Instance.LogEvent(new AnalyticsEvent()
            {
                Category = Constants.Category.Game,
                Action = "TutorialStarted"
            });
        }

        /// <summary>
        /// Skipping sets the tutorial phase to its total and re-enters ShowDialog so the branch is
        /// chosen again with the new phase.
        /// </summary>
        private void OnTutorialStartSkip()
        {
            _systemPopup.OnOkClicked -= OnTutorialStartOk;
            _systemPopup.OnCancelClicked -= OnTutorialStartSkip;
            GameSettings.TutorialPhase = Constants.TutorialPhasesTotal;
            ShowDialog();
            PluginsManager.Instance.LogEvent(new AnalyticsEvent()
            {
                Category = Constants.Category.Game,
                Action = "TutorialSkipped"
            });
        }

        /// <summary>
        /// Advances the tutorial phase, then starts recording and sets the player running once
        /// recording has begun.
        /// </summary>
        private void OnTutorialCompleted()
        {
            Tutorial window = UIManager.Instance.GetWindow<Tutorial>();
            window.OnCompleted -= OnTutorialCompleted;
            GameSettings.TutorialPhase++;
            PluginsManager.Instance.StartRecording(() =>
            {
                _player.IsRunning = true;
            });
        }

        /// <summary>
        /// Advances the phase, then reuses the same popup to show the tutorial coin reward; its Ok
        /// handler calls ShowDialog again with the new phase.
        /// </summary>
        private void OnTutorialEndOk()
        {
            _systemPopup.OnOkClicked -= OnTutorialEndOk;
            GameSettings.TutorialPhase++;
            _systemPopup.TitleText = I2.Loc.ScriptLocalization.CoinsReceived;
            _systemPopup.BodyActive = false;
            _systemPopup.Type = SystemPopupType.CoinsReceived;
            _systemPopup.OkTitle = I2.Loc.ScriptLocalization.Ok;
            _systemPopup.CancelActive = false;
            _systemPopup.CoinsActive = true;
            _systemPopup.CoinsAmount = PluginsManager.Instance.RemoteData.TutorialReward;
            _systemPopup.OnOkClicked = () =>
            {
                ShowDialog();
                PluginsManager.Instance.LogEvent(new AnalyticsEvent()
                {
                    Category = Constants.Category.Game,
                    Action = "TutorialCompleted"
                });
            };
            UIManager.Instance.OpenWindow(_systemPopup);
        }
    }
}
