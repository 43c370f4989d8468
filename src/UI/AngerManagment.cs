using System;

namespace QuavaRa.UI
{
    /// <summary>
    /// Offered after many deaths in a row: skip the level or keep trying.
    /// </summary>
    public class AngerManagment : Window
    {
        public event Action OnSkipLevel;
        public event Action OnCancel;

        // Event.
        public void OnSkipLevelButtonClicked()
        {
            AudioManager.Instance.PlaySfx("ButtonClicked");

            if (OnSkipLevel != null)
            {
                OnSkipLevel();
            }
        }

        // Event.
        public void OnCancelButtonClicked()
        {
            AudioManager.Instance.PlaySfx("ButtonClicked");

            if (OnCancel != null)
            {
                OnCancel();
            }
        }
    }
}
