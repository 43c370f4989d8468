/*
 * Adds character and world icons to the inherited progress bar; both properties read and write the
 * sprite of their Image, so both images must be assigned in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;

namespace QuavaRa.UI
{
  public class StepsProgressBar : ProgressBar
  {
    [SerializeField]
    private Image _characterIcon;
    [SerializeField]
    private Image _worldIcon;

    public Sprite CharacterIcon
    {
      get
      {
        return _characterIcon.sprite;
      }
      set
      {
        _characterIcon.sprite = value;
      }
    }

    public Sprite WorldIcon
    {
      get
      {
        return _worldIcon.sprite;
      }
      set
      {
        _worldIcon.sprite = value;
      }
    }
  }
}
