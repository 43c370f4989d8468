/*
 * Shows the replay-share button in one of four looks chosen by State, and while Active swaps its
 * icon and reward objects every _animationInterval seconds. Each visible state sets the button's
 * interactivity and which child objects show, while InActive hides the whole object instead. Value
 * reads and writes the text of _valueLabel.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace QuavaRa.UI
{
  public class VideoShareButton : MonoBehaviour
  {
    [SerializeField]
    private Button _button;
    [SerializeField]
    private GameObject _disabler;
    [SerializeField]
    private GameObject _offIcon;
    [SerializeField]
    private Text _valueLabel;
    [SerializeField]
    private GameObject _icon;
    [SerializeField]
    private GameObject _reward;
    [SerializeField]
    private float _animationInterval;
    private VideoShareButton.ShareState _state;

    public VideoShareButton.ShareState State
    {
      get
      {
        return _state;
      }
      set
      {
        _state = value;
        // Each visible state sets all the children it relies on, because the previous state's
        // children may still be showing. TurnedOff keeps the button clickable with the off icon,
        // while Shared makes it non-interactive behind the disabler.
        switch (_state)
        {
          case VideoShareButton.ShareState.Active:
            this.gameObject.SetActive(true);
            this._button.interactable = true;
            this._disabler.SetActive(false);
            this._offIcon.SetActive(false);
            this._icon.SetActive(true);
            this._reward.SetActive(false);
            // Started by name so StopCoroutine("RewardAnimation") can stop it. Setting Active
            // again first stops the running loop.
            this.StopCoroutine("RewardAnimation");
            this.StartCoroutine("RewardAnimation");
            break;
          case VideoShareButton.ShareState.InActive:
            // Deactivating the GameObject also stops any coroutine running on it, including
            // RewardAnimation.
            this.gameObject.SetActive(false);
            break;
          case VideoShareButton.ShareState.Shared:
            this.StopCoroutine("RewardAnimation");
            this._button.interactable = false;
            this._disabler.SetActive(true);
            this._icon.SetActive(true);
            this._reward.SetActive(false);
            this._offIcon.SetActive(false);
            break;
          case VideoShareButton.ShareState.TurnedOff:
            this.gameObject.SetActive(true);
            this._button.interactable = true;
            this._disabler.SetActive(true);
            this._icon.SetActive(false);
            this._reward.SetActive(false);
            this._offIcon.SetActive(true);
            break;
        }
      }
    }

    public string Value
    {
      get
      {
        return this._valueLabel.text;
      }
      set
      {
        this._valueLabel.text = value;
      }
    }

    private IEnumerator RewardAnimation()
    {
      while (true)
      {
        // Active shows the icon and hides the reward before starting this loop, and the first
        // toggle runs immediately. So the reward appears first, and the two then swap every
        // interval.
        this._icon.SetActive(!this._icon.activeSelf);
        this._reward.SetActive(!this._reward.activeSelf);
        yield return new WaitForSeconds(this._animationInterval);
      }
    }

    public enum ShareState
    {
      Active,
      InActive,
      Shared,
      TurnedOff,
    }
  }
}
