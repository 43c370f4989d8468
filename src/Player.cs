/*
 * Runs the playable character: while running it advances the Controller2D each frame and feeds the
 * grounded state to the Animator, and it turns wall hits and trigger contacts into death, gem
 * pickups or teleports. Animator triggers drive the visuals, and animation callbacks are passed
 * either to the controller's blink steps or to the Player events for appearing, teleporting and
 * dying. Start names the sound behaviours after the selected character, Prepare records the spawn
 * state and builds world-specific trigger names, and Restart returns to that state.
 */
using UnityEngine;
using QuavaRa.LevelCreator;

namespace QuavaRa
{
    [RequireComponent(typeof(Controller2D))]
    [RequireComponent(typeof(Rigidbody2D))]
    public class Player : BasicEntity
    {
        private const string _deathTag = "Death";
        private const string _gemTag = "Gem";
        private const string _portalTag = "Portal";

        private const string _idleTrigger = "Idle";
        private const string _isGroundedParameter = "IsGrounded";

        private const string _appearTriggerPostfix = "Appear";
        private const string _deathTrigger = "Death";
        private const string _teleportTriggerPostfix = "Teleport";
        private const string _blinkTrigger = "Blink";
        private const string _doubleJumpTrigger = "DoubleJump";
        private const string _runTrigger = "Run";
        /// <summary>
        /// Besides naming a trigger, it is the jump sound postfix and part of the double-jump sound
        /// name.
        /// </summary>
        public const string _jumpTrigger = "Jump";
        private const string _gravityTrigger = "Gravity";
        private const string _landTrigger = "Land";       

        private Controller2D _controller;
        private Animator _animator;
        private bool _isRunning;
        private Vector3 _originalPosition;
        private Flipped _originalFlipped;

        public System.Action OnPlayerAppeared;
        public System.Action OnPlayerTeleported;
        public System.Action<float> OnPlayerStartDying;
        public System.Action OnPlayerDied;

        private string _appearTrigger;
        private string _teleportTrigger;

        private JumpSound _jumpSound;


        #region Properties
        public Controller2D Controller
        {
            get { return _controller; }
        }

        public Animator Animator
        {
            get { return _animator; }
        }

        public bool IsRunning
        {
            get { return _isRunning; }
            set { _isRunning = value; }
        }
        #endregion

        protected override void Awake()
        {
            base.Awake();

            _controller = GetComponent<Controller2D>();
            // These subscriptions are removed in OnDestroy, so the controller keeps no handlers of
            // a destroyed Player.
            _controller.OnColliderHit2D += OnColliderHit2D;
            _controller.OnFlipChanged += OnFlipChanged;
            _controller.OnBlinking += OnBlinking;
            _controller.OnDoubleJump += OnDoubleJump;
            
            _animator = GetComponent<Animator>();
        }

        protected override void Start()
        {
            base.Start();
            
            _jumpSound = _animator.GetBehaviour<JumpSound>();
            // Sound names join the selected character's text with an action name; the jump sound
            // keeps prefix and postfix separate so the postfix can be swapped later.
            _jumpSound.SoundNamePrefix = GameManager.Instance.PlayerData.SelectedCharacter.ToString();
            _jumpSound.SoundNamePostfix = _jumpTrigger;
            
            _animator.GetBehaviour<DoubleJumpSound>().SoundName = string.Format("{0}{1}", GameManager.Instance.PlayerData.SelectedCharacter, _jumpTrigger);
            _animator.GetBehaviour<BlinkSound>().SoundName = string.Format("{0}{1}", GameManager.Instance.PlayerData.SelectedCharacter, _blinkTrigger);
            _animator.GetBehaviour<DeathSound>().SoundName = string.Format("{0}{1}", GameManager.Instance.PlayerData.SelectedCharacter, _deathTrigger);
            _animator.GetBehaviour<RunSound>().SoundName = string.Format("{0}{1}", GameManager.Instance.PlayerData.SelectedCharacter, _runTrigger);
            _animator.GetBehaviour<LandSound>().SoundName = string.Format("{0}{1}", GameManager.Instance.PlayerData.SelectedCharacter, _landTrigger);
        }

        public void Prepare()
        {
            _originalPosition = transform.position;
            _originalFlipped = this.Flipped;
            _controller.Prepare();

            // These names depend on the current world scene, so Prepare must run before
            // AnimateAppearState or a teleport; it also stores the spawn state that Restart
            // returns to.
            _appearTrigger = string.Format("{0}{1}", GameManager.Instance.WorldScene, _appearTriggerPostfix);
            _teleportTrigger = string.Format("{0}{1}", GameManager.Instance.WorldScene, _teleportTriggerPostfix);
        }

        protected override void OnDestroy()
        {
            _controller.OnColliderHit2D -= OnColliderHit2D;
            _controller.OnFlipChanged -= OnFlipChanged;
            _controller.OnBlinking -= OnBlinking;
            _controller.OnDoubleJump -= OnDoubleJump;
       }

        private void Update()
        {
            // Nothing moves until IsRunning is set; death and teleport clear it to freeze the
            // body.
            if (!_isRunning)
                return;

            // Let controller decide weither play is dead
            _controller.Move();
            _animator.SetBool(_isGroundedParameter, _controller.IsGrounded);
        }

        private void OnColliderHit2D()
        {
            // Ignored when not running, so a hit cannot set the death trigger a second time.
            if (!_isRunning)
                return;

            _animator.SetTrigger(_deathTrigger);
            _isRunning = false;
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (!_isRunning)
                return;

            if (other.tag == _deathTag)
            {
                // An Obstacle component is optional on a death collider and death happens either
                // way; gem and portal colliders must carry their component, since the GetComponent
                // result is used directly.
                Obstacle obstacle = other.GetComponent<Obstacle>();
                if (obstacle != null)
                {
                    obstacle.Interact();
                }

                _animator.SetTrigger(_deathTrigger);
                _isRunning = false;
          }
            else if (other.tag == _gemTag)
            {
                other.GetComponent<Gem>().Interact();
            }
            else if (other.tag == _portalTag)
            {
                // Running stops before the portal is used, so the body stays in place while the
                // teleport animation plays.
                _isRunning = false;
                _animator.SetTrigger(_teleportTrigger);
                other.GetComponent<Portal>().Interact();
            }
        }

        private void OnFlipChanged()
        {
            // From the first gravity flip on, jump sounds use the Gravity postfix; Restart leaves
            // this postfix as it is.
            _jumpSound.SoundNamePostfix = _gravityTrigger;
            // Mirrors the sprite vertically to match inverted gravity, keeping the horizontal
            // flip.
            this.Flipped = new Flipped(Flipped.x, !Flipped.y);
        }

        private void OnBlinking()
        {
            _animator.SetTrigger(_blinkTrigger);
        }

        private void OnDoubleJump()
        {
            _animator.SetTrigger(_doubleJumpTrigger);
        }


        public override void Restart()
        {
            transform.position = _originalPosition;
            this.Flipped = _originalFlipped;
            // Clears a pending blink trigger so it cannot fire after the restart.
            _animator.ResetTrigger(_blinkTrigger);
            _controller.Restart();
        }

        public override void Interact()
        {
            
        }

        public void Disable()
        {
            //Just in case
            _controller.IsTangible = false;
            // Turns off collisions and gravity; Restart recomputes gravity and restores
            // tangibility.
            _controller.Gravity = 0;
        }

        public void AnimateAppearState()
        {
            _animator.SetTrigger(_appearTrigger);
        }

        public void AnimateTeleportState()
        {
            _animator.SetTrigger(_teleportTrigger);
        }

        public void AnimateIdleState()
        {
            _animator.SetTrigger(_idleTrigger);
        }

        private void OnAppearAnimationFinished()
        {
            if (OnPlayerAppeared != null)
            {
                OnPlayerAppeared();
            }
        }

        private void OnTeleportAnimationFinished()
        {
            if (OnPlayerTeleported != null)
            {
                OnPlayerTeleported();
            }
        }

        private void OnDeathAnimationStarted(AnimationClip clip)
        {
            if (OnPlayerStartDying != null)
            {
                // Listeners get half the death clip's length, for example 0.6 for a 1.2-second
                // clip.
                OnPlayerStartDying(clip.length / 2);
            }
        }

        private void OnDeathAnimationFinished()
        {
            if (OnPlayerDied != null)
            {
                OnPlayerDied();
            }
        }

        private void OnBlinkAnimationStarted()
        {
            // The three blink callbacks pass animation timing to the controller, which moves the
            // body through the surface in two halves.
            _controller.BlinkAnimationStarted();
        }

        private void OnBlinkAnimationHalfPassed()
        {
            _controller.BlinkAnimationHalfPassed();
        }

        private void OnBlinkAnimationFinished()
        {
            _controller.BlinkAnimationFinished();
        }
    }
}
