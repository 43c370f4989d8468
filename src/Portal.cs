/*
 * A portal entity whose collider is disabled when _isFake is set. Interact plays a sound named
 * from the world scene plus "Decay" and fires the Decay animator trigger, and Restart returns the
 * animator to Idle. Two private handlers forward teleport start and finish to subscribers.
 */
using UnityEngine;

namespace QuavaRa
{
    [RequireComponent(typeof(BoxCollider2D))]
    public class Portal : BasicEntity
    {
        #region Private
        private const string _idleStateName = "Idle";
        private const string _decayStateName = "Decay";

        private Animator _animator;
        private BoxCollider2D _collider2D;
        #endregion

        #region Public
        public System.Action OnTeleportStarted;
        public System.Action OnTeleportFinished;
        #endregion

        #region MonoBehaviour methods
        protected override void Awake()
        {
            base.Awake();

            _animator = GetComponent<Animator>();
            _collider2D = GetComponent<BoxCollider2D>();
        }

        protected override void Start()
        {
            base.Start();

            // A fake portal keeps its visuals but gets no enabled collider, so it registers no 2D
            // contacts through it.
            _collider2D.enabled = !_isFake;
        }
        #endregion

        #region Override BasicEntity methods
        public override void Restart()
        {
            // Plays the Idle state directly rather than through a trigger, so the portal resets
            // even partway through Decay.
            _animator.Play(_idleStateName);
        }

        public override void Interact()
        {
            AudioManager.Instance.PlaySfx($"{GameManager.Instance.WorldScene}{_decayStateName}");

            _animator.SetTrigger(_decayStateName);
        }
        #endregion

        private void OnTeleportAnimationStarted()
        {
            if (OnTeleportStarted != null)
            {
                OnTeleportStarted.Invoke();
            }
        }

        private void OnTeleportAnimationFinished()
        {
            if (OnTeleportFinished != null)
            {
                OnTeleportFinished.Invoke();
            }
        }
    }
}
