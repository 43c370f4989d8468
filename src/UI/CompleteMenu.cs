/*
 * Drives the level-complete window. Open fills the labels and reward buttons from properties set
 * beforehand, subscribes to plugin, flask, scroll monster and coins frame events, and starts a
 * chain of animations: the flask and progress bar fill, then the scroll monster appears and points
 * at random intervals, then the text rows are revealed one by one, each step started by the
 * previous step's finished event. Close undoes every subscription, hides the rows and stops all
 * coroutines, so Open and Close must be called in pairs. The remaining handlers respond to buttons
 * and reward callbacks by opening popups, logging analytics and loading the next scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace QuavaRa.UI
{
  public class CompleteMenu : Window
  {
    /// <summary>
    /// Pause in seconds before the flask fill starts, and again before the scroll monster appears.
    /// </summary>
    [SerializeField]
    private float _animationDelay;
    [SerializeField]
    private ScrollMonster _scrollMonster;
    /// <summary>
    /// Bounds in seconds for the random wait between scroll monster point gestures; both values go
    /// straight to Random.Range.
    /// </summary>
    [SerializeField]
    private float _scrollMonsterPointIntervalMin;
    [SerializeField]
    private float _scrollMonsterPointIntervalMax;
    [SerializeField]
    private Flask _flask;
    /// <summary>
    /// Duration in seconds of both the flask count-up and the progress bar fill.
    /// </summary>
    [SerializeField]
    private float _flaskAnimationTime;
    [SerializeField]
    private Text _title;
    [SerializeField]
    private Text _reward;
    [SerializeField]
    private Text _death;
    [SerializeField]
    private Text _bonus;
    [SerializeField]
    private Text _result;
    /// <summary>
    /// Hidden by Close and revealed in list order by AnimateTextRowsAppear, one row every
    /// _textRowsAppearDelay seconds.
    /// </summary>
    [SerializeField]
    private List<GameObject> _textRows;
    [SerializeField]
    private float _textRowsAppearDelay;
    [SerializeField]
    private UIButton _fortuneWheelButton;
    [SerializeField]
    private UIButton _doubleCoinsButton;
    [SerializeField]
    private CoinsFrame _coinsFrame;
    [SerializeField]
    private VideoShareButton _videoShareButton;
    /// <summary>
    /// Range for the random factor applied to Result to get the rewarded-video coin offer computed
    /// in Open.
    /// </summary>
    [SerializeField]
    private float _minMultiplier;
    [SerializeField]
    private float _maxMultiplier;
    [SerializeField]
    private StepsProgressBar _progressBar;
    /// <summary>
    /// Both icon lists are indexed by GameManager.Instance.WorldIndex, so each needs an entry for
    /// every world index that can reach this menu, or Open throws.
    /// </summary>
    [SerializeField]
    private List<Sprite> _characterIcons;
    [SerializeField]
    private List<Sprite> _worldIcons;

    /// <summary>
    /// Coin amount offered on the double-coins button; computed in Open and reused for the reward
    /// popup and the analytics value after the video completes.
    /// </summary>
    private int _multipliedResult;
    /// <summary>
    /// LoadNextLevel reads these three load targets; the new-world path in OnNextButtonClicked
    /// rewrites all three before loading.
    /// </summary>
    private GameScenes _sceneToLoad;
    private int _worldToLoad;
    private int _levelToLoad;
    private float _progress;

    /// <summary>
    /// Raised by RestartRoutine at the end of the frame after the flask, progress bar and scroll
    /// monster have been reset.
    /// </summary>
    public event Action OnGameRestart;

    public string Title { get; set; }
    public int RewardAmount { get; set; }
    public int DeathCount { get; set; }
    public int GemsCollected { get; set; }
    public int TotalGems { get; set; }
    public int Result { get; set; }
    /// <summary>
    /// When true, OnNextButtonClicked asks the player before moving to the first level of the next
    /// world.
    /// </summary>
    public bool NewWorldUnlocked { get; set; }
    /// <summary>
    /// When true, Open disables both coin-bonus buttons regardless of video availability.
    /// </summary>
    public bool LevelSkipped { get; set; }

    public GameScenes SceneToLoad
    {
      get
      {
        return _sceneToLoad;
      }
      set
      {
        _sceneToLoad = value;
      }
    }

    public int WorldToLoad
    {
      get
      {
        return _worldToLoad;
      }
      set
      {
        _worldToLoad = value;
      }
    }

    public int LevelToLoad
    {
      get
      {
        return _levelToLoad;
      }
      set
      {
        _levelToLoad = value;
      }
    }

    /// <summary>
    /// Fraction passed to both the flask and the progress bar; the flask label shows it multiplied
    /// by 100 as a percentage.
    /// </summary>
    public float Progress
    {
      get
      {
        return _progress;
      }
      set
      {
        _progress = value;
      }
    }

    protected override void Awake()
    {
      base.Awake();
    }

    /// <summary>
    /// The public properties and load targets must be set before this runs, because it reads them
    /// once here to fill the labels and buttons.
    /// </summary>
    public override void Open()
    {
      base.Open();
      _coinsFrame.UpdateValue();
      if (LevelSkipped)
      {
        _fortuneWheelButton.Interactable = false;
        _doubleCoinsButton.Text = I2.Loc.ScriptLocalization.NotAvailable;
        _doubleCoinsButton.Interactable = false;
      }
      else
      {
        _fortuneWheelButton.Interactable = true;
        // The double-coins offer needs a rewarded video to be available and a positive Result;
        // otherwise the button shows the not-available text and is disabled.
        if (PluginsManager.Instance.RewardedVideoAvailable && Result > 0)
        {
          // Example: Result 10 and a drawn factor of 1.45 give 14.5, which rounds up to 15 and is
          // shown as "+15".
          _multipliedResult = Mathf.CeilToInt(Result * UnityEngine.Random.Range(_minMultiplier, _maxMultiplier));
          _doubleCoinsButton.Text = string.Format("+{0}", _multipliedResult);
          _doubleCoinsButton.Interactable = true;
        }
        else
        {
          _doubleCoinsButton.Text = I2.Loc.ScriptLocalization.NotAvailable;
          _doubleCoinsButton.Interactable = false;
        }
      }
      // The share button ends up in one of three states. Recording supported, ready and enabled in
      // settings gives Active with the share reward shown. Supported and ready but not enabled
      // gives TurnedOff. Anything else hides it as InActive.
      if (PluginsManager.Instance.IsRecordingSupported && PluginsManager.Instance.IsReadyForRecording)
      {
        if (GameSettings.IsRecording)
        {
          _videoShareButton.Value = string.Format("+{0}", PluginsManager.Instance.RemoteData.ShareReplayReward);
          _videoShareButton.State = VideoShareButton.ShareState.Active;
        }
        else
          _videoShareButton.State = VideoShareButton.ShareState.TurnedOff;
      }
      else
        _videoShareButton.State = VideoShareButton.ShareState.InActive;
      // Close removes these subscriptions; opening again without closing first would attach each
      // handler a second time.
      PluginsManager.Instance.OnEveryPlayUploaded += OnEveryPlayShareCompleted;
      PluginsManager.Instance.OnRewardedVideoCompleted += OnRewardedVideoCompleted;
      _scrollMonster.OnAppearFinished += OnScrollMonsterAppearFinished;
      _flask.OnAnimationFinished += OnFlaskAnimationFinished;
      _coinsFrame.OnShopOpen += OnShopOpened;
      // LevelNumber is zero-based here, so level index 4 is shown as level 5; the title puts Title
      // in quotes on the line above it.
      string levelCompleted = string.Format(I2.Loc.ScriptLocalization.LevelCompleted, GameManager.Instance.LevelNumber + 1);
      _title.text = string.Format("\"{0}\"\n{1}", Title, levelCompleted);
      _reward.text = RewardAmount.ToString();
      _death.text = DeathCount.ToString();
      _bonus.text = (GemsCollected + 1).ToString();
      _result.text = Result.ToString();
      _progressBar.CharacterIcon = _characterIcons[GameManager.Instance.WorldIndex];
      _progressBar.WorldIcon = _worldIcons[GameManager.Instance.WorldIndex];
      // Starts the animation chain; the later steps are launched by the flask and scroll monster
      // finish events subscribed above.
      StartCoroutine(FlaskFillAnimation());
    }

    /// <summary>
    /// Both fills use the same target and duration, but only the flask's finish event moves the
    /// chain on.
    /// </summary>
    private IEnumerator FlaskFillAnimation()
    {
      yield return new WaitForSeconds(_animationDelay);
      _progressBar.SetProgressAnimated(Progress, _flaskAnimationTime);
      _flask.SetProgress(Progress, _flaskAnimationTime);
    }

    private void OnFlaskAnimationFinished()
    {
      StartCoroutine(ScrollMonsterAppearAnimation());
    }

    /// <summary>
    /// After the delay the monster appears, and its pointing loop starts at once instead of waiting
    /// for the appear animation to end.
    /// </summary>
    private IEnumerator ScrollMonsterAppearAnimation()
    {
      yield return new WaitForSeconds(_animationDelay);
      _scrollMonster.Appear();
      StartCoroutine(ScrollMonsterPointAnimation());
    }

    /// <summary>
    /// Fired by the scroll monster when its appear animation ends; the text rows only start
    /// revealing from here.
    /// </summary>
    private void OnScrollMonsterAppearFinished()
    {
      StartCoroutine(AnimateTextRowsAppear());
    }

    /// <summary>
    /// Waits before every row, including the first. With three rows and a 0.2 second delay, the
    /// last row shows 0.6 seconds after this starts.
    /// </summary>
    private IEnumerator AnimateTextRowsAppear()
    {
      int i = 0;
      while (i < _textRows.Count)
      {
        yield return new WaitForSeconds(_textRowsAppearDelay);
        AudioManager.Instance.PlaySfx("RowAppear");
        _textRows[i].SetActive(true);
        i++;
      }
    }

    /// <summary>
    /// Starts a new copy of itself after each gesture, so pointing repeats until Close calls
    /// StopAllCoroutines.
    /// </summary>
    private IEnumerator ScrollMonsterPointAnimation()
    {
      yield return new WaitForSeconds(UnityEngine.Random.Range(_scrollMonsterPointIntervalMin, _scrollMonsterPointIntervalMax));
      _scrollMonster.Point();
      StartCoroutine(ScrollMonsterPointAnimation());
    }

    public override void Close()
    {
      base.Close();
      PluginsManager.Instance.OnEveryPlayUploaded -= OnEveryPlayShareCompleted;
      PluginsManager.Instance.OnRewardedVideoCompleted -= OnRewardedVideoCompleted;
      _scrollMonster.OnAppearFinished -= OnScrollMonsterAppearFinished;
      _flask.OnAnimationFinished -= OnFlaskAnimationFinished;
      _coinsFrame.OnShopOpen -= OnShopOpened;
      int i = 0;
      while (i < _textRows.Count)
      {
        _textRows[i].SetActive(false);
        i++;
      }
      // Stops the point loop, the row reveal and any other coroutine started on this component.
      StopAllCoroutines();
    }

    public void OnFortuneWheelButtonClicked()
    {
      AudioManager.Instance.PlaySfx("GoldenButtonClicked");
      FortuneWheel window = UIManager.Instance.GetWindow<FortuneWheel>();
      // After the wheel pays out, both bonus buttons are disabled, so using the wheel also removes
      // the double-coins offer.
      window.OnUpdateCoinsValue = () =>
      {
        _doubleCoinsButton.Interactable = false;
        _fortuneWheelButton.Interactable = false;
        _coinsFrame.UpdateValue();
      };
      UIManager.Instance.OpenWindow(window);
    }

    public void OnDoubleCoinsClicked()
    {
      AudioManager.Instance.PlaySfx("GoldenButtonClicked");
      // Only starts the video; the reward popup arrives later through OnRewardedVideoCompleted,
      // which Open subscribed.
      PluginsManager.Instance.ShowRewardedVideo();
      PluginsManager.Instance.LogEvent(new AnalyticsEvent()
      {
        Category = Constants.Category.Game,
        Action = "DoubleCoins",
        Label = string.Format("{0}-{1}", GameManager.Instance.WorldIndex, GameManager.Instance.LevelNumber)
      });
    }

    /// <summary>
    /// Closes first, so the handlers and coroutines are gone before the scene load starts. The time
    /// scale is then forced back to 1, and the menu scene is set to open on level select.
    /// </summary>
    public void OnMenuButtonClicked()
    {
      Close();
      AudioManager.Instance.PlaySfx("ButtonClicked");
      Time.timeScale = 1f;
      GameManager.Instance.DefaultMenu = MenuType.LevelSelect;
      GameManager.Instance.LoadSceneAsync(GameScenes.Menu);
    }

    public void OnRestartButtonClicked()
    {
      AudioManager.Instance.PlaySfx("ButtonClicked");
      StartCoroutine(RestartRoutine());
    }

    /// <summary>
    /// The reset and the analytics event happen first; waiting for the end of the frame lets that
    /// frame render before OnGameRestart subscribers run.
    /// </summary>
    private IEnumerator RestartRoutine()
    {
      _flask.Reset();
      _progressBar.Reset();
      _scrollMonster.Idle();
      PluginsManager.Instance.LogEvent(new AnalyticsEvent()
      {
        Category = Constants.Category.Game,
        Action = "LevelResetMenu",
        Label = string.Format("{0}-{1}", GameManager.Instance.WorldIndex, GameManager.Instance.LevelNumber),
        Deaths = DeathCount.ToString()
      });
      yield return new WaitForEndOfFrame();
      if (OnGameRestart != null)
        OnGameRestart();
    }

    /// <summary>
    /// Without a new world this goes straight to the preset load targets; with one, the popup
    /// chooses between the preset targets and the new world's first level.
    /// </summary>
    public void OnNextButtonClicked()
    {
      if (NewWorldUnlocked)
      {
        SystemPopup window = UIManager.Instance.GetWindow<SystemPopup>();
        window.TitleText = I2.Loc.ScriptLocalization.Info;
        window.BodyActive = true;
        // The next world is taken as the GameScenes value one past WorldToLoad, so world numbers
        // and scene values must line up in that enum.
        window.BodyText = string.Format(I2.Loc.ScriptLocalization.NewWorld, GameManager.Instance.LocalizedWorldName((GameScenes)(WorldToLoad + 1)));
        // Builds the next scene's enum name plus "Unlocked" and converts it to SystemPopupType, so
        // that enum needs a matching member for each world that can be unlocked.
        window.Type = string.Format("{0}Unlocked", (GameScenes)(WorldToLoad + 1)).ToEnum<SystemPopupType>();
        window.OkTitle = I2.Loc.ScriptLocalization.Yes;
        window.CancelActive = true;
        window.CancelText = I2.Loc.ScriptLocalization.Later;
        window.CoinsActive = false;
        // Example: with WorldToLoad 1, OK sets WorldToLoad to 2, SceneToLoad to (GameScenes)2 and
        // LevelToLoad to 0 before loading.
        window.OnOkClicked = () =>
        {
          LevelToLoad = 0;
          WorldToLoad++;
          SceneToLoad = (GameScenes)WorldToLoad;
          LoadNextLevel();
        };
        // Later keeps the targets that were set before the menu opened.
        window.OnCancelClicked = () => LoadNextLevel();
        UIManager.Instance.OpenWindow(window);
      }
      else
        LoadNextLevel();
    }

    /// <summary>
    /// Closes first, then hands the world and level to GameManager before starting the async load
    /// of _sceneToLoad.
    /// </summary>
    private void LoadNextLevel()
    {
      Close();
      AudioManager.Instance.PlaySfx("ButtonClicked");
      GameManager.Instance.WorldScene = (GameScenes) _worldToLoad;
      GameManager.Instance.LevelNumber = _levelToLoad;
      GameManager.Instance.LoadSceneAsync(_sceneToLoad);
    }

    public void OnVideoShareButtonClicked()
    {
      AudioManager.Instance.PlaySfx("ButtonClicked");
      // Only the Active state shares. TurnedOff stays clickable and shows the recording hint popup
      // instead, while Shared is not interactable.
      if (_videoShareButton.State == VideoShareButton.ShareState.Active)
      {
        PluginsManager.Instance.LogEvent(new AnalyticsEvent()
        {
          Category = Constants.Category.Game,
          Action = "EveryPlayClick",
          Label = string.Format("{0}-{1}", GameManager.Instance.WorldIndex, GameManager.Instance.LevelNumber)
        });
        // The level is passed one-based, matching the title.
        PluginsManager.Instance.ShowSharingModal(GameManager.Instance.WorldName, Title, GameManager.Instance.LevelNumber + 1, DeathCount, GemsCollected, TotalGems);
      }
      else
      {
        SystemPopup window = UIManager.Instance.GetWindow<SystemPopup>();
        window.TitleText = I2.Loc.ScriptLocalization.Info;
        window.BodyActive = true;
        window.BodyText = I2.Loc.ScriptLocalization.RecMessage;
        window.Type = SystemPopupType.Settings;
        window.OkTitle = I2.Loc.ScriptLocalization.Ok;
        window.CancelActive = false;
        window.CoinsActive = false;
        // An empty handler, so OK runs no extra action here.
        window.OnOkClicked = () => { };
        UIManager.Instance.OpenWindow(window);
      }
    }

    public void OnShareButtonClicked()
    {
      AudioManager.Instance.PlaySfx("ButtonClicked");
      PluginsManager.Instance.LogEvent(new AnalyticsEvent()
      {
        Category = Constants.Category.Game,
        Action = "Share",
        Label = string.Format("{0}-{1}", GameManager.Instance.WorldIndex, GameManager.Instance.LevelNumber)
      });
      PluginsManager.Instance.ShareWithNativeIntent(GameManager.Instance.WorldName, Title, GameManager.Instance.LevelNumber + 1, DeathCount, GemsCollected, TotalGems);
    }

    /// <summary>
    /// Raised by PluginsManager after a replay upload; the popup shows RemoteData.ShareReplayReward
    /// as the coin amount.
    /// </summary>
    private void OnEveryPlayShareCompleted()
    {
      SystemPopup window = UIManager.Instance.GetWindow<SystemPopup>();
      window.TitleText = I2.Loc.ScriptLocalization.CoinsReceived;
      window.BodyActive = false;
      window.Type = SystemPopupType.CoinsReceived;
      window.OkTitle = I2.Loc.ScriptLocalization.Ok;
      window.CancelActive = false;
      window.CoinsActive = true;
      window.CoinsAmount = PluginsManager.Instance.RemoteData.ShareReplayReward;
      // On OK the button becomes Shared and the saved share count goes up by one and is synced.
      // Each achievement not yet unlocked is then passed the new total count rather than one.
      window.OnOkClicked = () =>
      {
        _coinsFrame.UpdateValue();
        _videoShareButton.State = VideoShareButton.ShareState.Shared;
        GameManager.Instance.PlayerData.SharedReplaysCount++;
        GameManager.Instance.SyncPlayerData();
        if (!GameManager.Instance.IsAchievementUnlocked(Constants.AchievementId.FILM_DIRECTOR))
          GameManager.Instance.IncrementAchievement(Constants.AchievementId.FILM_DIRECTOR, GameManager.Instance.PlayerData.SharedReplaysCount, null);
        if (!GameManager.Instance.IsAchievementUnlocked(Constants.AchievementId.SHARE_FUN))
          GameManager.Instance.IncrementAchievement(Constants.AchievementId.SHARE_FUN, GameManager.Instance.PlayerData.SharedReplaysCount, null);
        PluginsManager.Instance.LogEvent(new AnalyticsEvent()
        {
          Category = Constants.Category.Game,
          Action = "EveryPlayShare",
          Label = string.Format("{0}-{1}", GameManager.Instance.WorldIndex, GameManager.Instance.LevelNumber),
          Value = PluginsManager.Instance.RemoteData.ShareReplayReward
        });
      };
      UIManager.Instance.OpenWindow(window);
    }

    public void OnRewardedVideoCompleted()
    {
      // Any completion while the Shop window is open shows no popup here.
      if (UIManager.Instance.IsWindowOpen(UIManager.Instance.GetWindow<Shop>()))
        return;
      SystemPopup window = UIManager.Instance.GetWindow<SystemPopup>();
      window.TitleText = I2.Loc.ScriptLocalization.CoinsReceived;
      window.BodyActive = false;
      window.Type = SystemPopupType.CoinsReceived;
      window.OkTitle = I2.Loc.ScriptLocalization.Ok;
      window.CancelActive = false;
      window.CoinsActive = true;
      // Shows the amount computed in Open. OK refreshes the coin frame and disables both bonus
      // buttons, so the offer cannot be repeated from this menu.
      window.CoinsAmount = _multipliedResult;
      window.OnOkClicked = () =>
      {
        _coinsFrame.UpdateValue();
        _doubleCoinsButton.Text = I2.Loc.ScriptLocalization.NotAvailable;
        _doubleCoinsButton.Interactable = false;
        _fortuneWheelButton.Interactable = false;
        PluginsManager.Instance.LogEvent(new AnalyticsEvent()
        {
          Category = Constants.Category.Game,
          Action = "CoinsDoubled",
          Label = string.Format("{0}-{1}", GameManager.Instance.WorldIndex, GameManager.Instance.LevelNumber),
          Value = _multipliedResult
        });
      };
      UIManager.Instance.OpenWindow(window);
    }

    /// <summary>
    /// Handles the coins frame's shop request; the shop refreshes this menu's coin display whenever
    /// it reports a change.
    /// </summary>
    private void OnShopOpened()
    {
      AudioManager.Instance.PlaySfx("BagOfCoinsClicked");
      Shop window = UIManager.Instance.GetWindow<Shop>();
      window.OnUpdateCoinsValue = () => _coinsFrame.UpdateValue();
      UIManager.Instance.OpenWindow(window);
    }
  }
}
