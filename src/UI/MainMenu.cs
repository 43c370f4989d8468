/*
 * Runs the main menu window. While it is open, two self-restarting coroutines fire random idle
 * animations. Its click handlers play a sound and then either open another window through
 * UIManager or call a plugin feature and log an analytics event. Open stops every coroutine on
 * this component before starting both loops, so reopening does not stack extra loops. Each loop
 * waits a random interval, fires one animator trigger, then starts a fresh copy of itself. A click
 * on the portal item can advance an achievement instead of starting play.
 */
using I2.Loc;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace QuavaRa.UI
{
    public class MainMenu : Window
    {
        //=======================================
        // Privates
        //=======================================

        [SerializeField]
        private LevelSelect _levelSelect;

        /// <summary>
        /// Receives the LeftTank and RightTank triggers chosen by the bubbles loop; the Shine
        /// trigger goes to the coins animator.
        /// </summary>
        [SerializeField]
        private Animator _tanksAnimator;

        [SerializeField]
        private Animator _coinsAnimator;

        /// <summary>
        /// Bounds in seconds for the random wait between idle animations; the float overload of
        /// Random.Range can return either bound.
        /// </summary>
        [SerializeField]
        private float _animationsIntervalMin;

        [SerializeField]
        private float _animationsIntervalMax;

        [SerializeField]
        private PortalDevice _portalDevice;

        /// <summary>
        /// Same kind of bounds, used by the portal device loop.
        /// </summary>
        [SerializeField]
        private float _portalAnimationIntervalMin;

        [SerializeField]
        private float _portalAnimationIntervalMax;

        //=======================================
        // Unity functions
        //=======================================

        protected override void Start()
        {
            base.Start();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        //=======================================
        // Functions
        //=======================================

        public override void Open()
        {
            base.Open();

            // Started const bg animations.
            StopAllCoroutines();
            StartCoroutine(BubblesAnimation());
            StartCoroutine(PortalDeviceAnimation());
        }

        public override void Close()
        {
            base.Close();
        }

        //=======================================
        // Coroutines
        //=======================================

        private IEnumerator BubblesAnimation()
        {
            yield return new WaitForSeconds(Random.Range(_animationsIntervalMin, _animationsIntervalMax));

            // The integer overload of Random.Range excludes its upper bound, so this yields 0, 1
            // or 2 and the default branch is never reached.
            int randomAnimation = Random.Range(0, 3);
            switch (randomAnimation)
            {
                case 0:
                    // The sound is skipped while the music source is paused, but the animation
                    // trigger below still fires.
                    if (!AudioManager.Instance.MusicSourcePaused)
                    {
                        AudioManager.Instance.PlaySfx("BubblesLeftTank");
                    }
                    _tanksAnimator.SetTrigger("LeftTank");
                    break;
                case 1:
                    if (!AudioManager.Instance.MusicSourcePaused)
                    {
                        AudioManager.Instance.PlaySfx("BubblesRightTank");
                    }
                    _tanksAnimator.SetTrigger("RightTank");
                    break;
                case 2:
                    if (!AudioManager.Instance.MusicSourcePaused)
                    {
                        AudioManager.Instance.PlaySfx("CoinsShine");
                    }
                    _coinsAnimator.SetTrigger("Shine");
                    break;
                default:
                    break;
            }

            // Starts a new instance instead of looping in place; the current one then ends, so a
            // single Open leaves one bubbles loop running.
            StartCoroutine(BubblesAnimation());
        }

        private IEnumerator PortalDeviceAnimation()
        {
            yield return new WaitForSeconds(Random.Range(_portalAnimationIntervalMin, _portalAnimationIntervalMax));

            _portalDevice.Animator.SetTrigger("Work");

            StartCoroutine(PortalDeviceAnimation());
        }

        //=======================================
        // Event
        //=======================================

        // Event.
        public void OnCharacterSelectButtonClicked()
        {
            // Plays a sound that names the clicked scene object, then opens the window found
            // through UIManager.
            AudioManager.Instance.PlaySfx("TanksClicked");
            UIManager.Instance.OpenWindow(UIManager.Instance.GetWindow<CharacterSelect>());
        }

        // Event.
        public void OnSettingsButtonClicked()
        {
            AudioManager.Instance.PlaySfx("ToolboxClicked");
            UIManager.Instance.OpenWindow(UIManager.Instance.GetWindow<Settings>());
        }

        // Event.
        public void OnCrossPromoButtonClicked()
        {
            AudioManager.Instance.PlaySfx("CardsDeckClicked");
            PluginsManager.Instance.FreeGame();
            // Plugin calls here are followed by an analytics event in the Menu category whose
            // action names the button.
            PluginsManager.Instance.LogEvent(new AnalyticsEvent() { Category = Constants.Category.Menu, Action = "FreeGame" });
        }

        // Event.
        public void OnMoreGamesButtonClicked()
        {
            AudioManager.Instance.PlaySfx("ChessboardClicked");
            PluginsManager.Instance.ShowChartboostMoreApps();
            PluginsManager.Instance.LogEvent(new AnalyticsEvent() { Category = Constants.Category.Menu, Action = "MoreGames" });
        }

        // Event.
        public void OnPlayButtonClicked()
        {
            AudioManager.Instance.PlaySfx("PortalDeviceClicked");
            UIManager.Instance.OpenWindow(UIManager.Instance.GetWindow<WorldSelect>());
        }

        // Event.
        public void OnPortalItemClicked()
        {
            // While the STONE achievement is still locked and the portal shows its stone item, a
            // click only adds 1 to that achievement and does not start play. In every other case
            // it behaves like the play button, sound included.
            if (!GameManager.Instance.IsAchievementUnlocked(Constants.AchievementId.STONE) && _portalDevice.IsItemStone)
            {
                GameManager.Instance.IncrementAchievement(Constants.AchievementId.STONE, 1f, null);
            }
            else
            {
                OnPlayButtonClicked();
            }
        }

        // Event.
        public void OnLeaderboardsButtonClicked()
        {
            AudioManager.Instance.PlaySfx("BooksClicked");
            PluginsManager.Instance.ShowLeaderboards();
            PluginsManager.Instance.LogEvent(new AnalyticsEvent() { Category = Constants.Category.Menu, Action = "Leaderboards" });
        }

        // Event.
        public void OnAchievementsButtonClicked()
        {
            AudioManager.Instance.PlaySfx("GoldenCupClicked");
            PluginsManager.Instance.ShowAchievements();
            PluginsManager.Instance.LogEvent(new AnalyticsEvent() { Category = Constants.Category.Menu, Action = "Achievements" });
        }

        // Event.
        public void OnEveryPlayButtonClicked()
        {
            AudioManager.Instance.PlaySfx("MagicBallClicked");
            PluginsManager.Instance.ShowEveryPlay();
            PluginsManager.Instance.LogEvent(new AnalyticsEvent() { Category = Constants.Category.Menu, Action = "EveryPlay" });
        }

        // Event.
        public void OnShopButtonClicked()
        {
            AudioManager.Instance.PlaySfx("BagOfCoinsClicked");
            UIManager.Instance.OpenWindow(UIManager.Instance.GetWindow<Shop>());
        }
    }
}
