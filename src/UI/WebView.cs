/*
 * Window that hosts a native WebViewObject. Awake initialises it with an empty message callback
 * and reserves a bottom margin for the done button. Open shows the view and loads Url, which must
 * be set beforehand, and Close hides it and loads about:blank. The done button closes the active
 * window through UIManager.
 */
using UnityEngine;
using UnityEngine.UI;

namespace QuavaRa.UI
{
    public class WebView : Window
    {
        [SerializeField]
        private WebViewObject _wvObject;
        [SerializeField]
        private RectTransform _doneButton;
        [SerializeField]
        private Canvas _mainCanvas;

        private string _url;

        public string Url { get { return _url; } set { _url = value; } }

        protected override void Start()
        {
            base.Start();
        }

        protected override void Awake()
        {
            base.Awake();

            _wvObject.Init(delegate (string callbackMessage)
            {

            }, false, null);
            // The margin is in screen pixels: a 120-unit button on a canvas scaled by 1.5 reserves
            // 180.
            _wvObject.SetMargins(0, 0, 0, (int)(_doneButton.sizeDelta.y * _mainCanvas.scaleFactor));
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        public override void Open()
        {
            base.Open();

            _wvObject.SetVisibility(true);
            _wvObject.LoadURL(_url);
        }

        public override void Close()
        {
            base.Close();

            _wvObject.SetVisibility(false);
            _wvObject.LoadURL("about:blank");
        }

        public void OnDoneButtonClicked()
        {
            AudioManager.Instance.PlaySfx("ButtonClicked");

            UIManager.Instance.CloseActiveWindow();
        }
    }
}
