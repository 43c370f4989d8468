using UnityEngine;

namespace QuavaRa.UI
{
    /// <summary>
    /// Base class for every window. The open flag makes repeated Open or Close calls return early.
    /// </summary>
    public class Window : MonoBehaviour
    {
        //=======================================
        // Privates
        //=======================================

        [SerializeField]
        private WindowMode _mode;

        private bool _isOpened;

        //=======================================
        // Properties
        //=======================================

        public WindowMode Mode
        {
            get { return _mode; }
            set { _mode = value; }
        }

        //=======================================
        // Functions
        //=======================================

        // Opens window.
        public virtual void Open()
        {
            // Window already opened.
            if (_isOpened) return;

            // Subclasses call base.Open first and then run their own setup anyway, so this guard
            // does not stop their code running twice.
            _isOpened = true;
        }

        // Close window.
        public virtual void Close()
        {
            // Window already closed.
            if (!_isOpened) return;

            _isOpened = false;
        }

        // Start is called just before any of the Update methods is called the first time.
        protected virtual void Start()
        {
            
        }

        protected virtual void Awake()
        {
        }

        protected virtual void OnDestroy()
        {
        }
    }
}
