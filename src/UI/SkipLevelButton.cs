/*
 * Adds a price label to a UIButton; PauseMenu.Open sets it from the remote skip price each time
 * the pause window opens.
 */
using UnityEngine;
using UnityEngine.UI;

namespace QuavaRa.UI
{
    public class SkipLevelButton : UIButton
    {
        //=======================================
        // Privates
        //=======================================

        [SerializeField]
        private Text _priceLabel;

        //=======================================
        // Properties
        //=======================================

        public string PriceText
        {
            get { return _priceLabel.text; }
            set { _priceLabel.text = value; }
        }
    }
}
