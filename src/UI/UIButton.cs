using UnityEngine;
using UnityEngine.UI;

namespace QuavaRa.UI
{
    /// <summary>
    /// A button with a label that windows show, hide, enable and relabel.
    /// </summary>
    public class UIButton : MonoBehaviour
    {
        [SerializeField]
        private Button _button;

        [SerializeField]
        private Text _label;

        public string Text
        {
            get { return _label.text; }
            set { _label.text = value; }
        }

        public bool Active
        {
            get { return gameObject.activeSelf; }
            set { gameObject.SetActive(value); }
        }

        public bool Interactable
        {
            get { return _button.interactable; }
            set { _button.interactable = value; }
        }
    }
}
