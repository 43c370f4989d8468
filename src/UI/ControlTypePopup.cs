/*
 * Shows a control-type notice that closes itself after _dismissDelay seconds, or at once when
 * clicked. Both paths close the active window and then invoke OnClose.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace QuavaRa.UI
{
  public class ControlTypePopup : Window
  {
    [SerializeField]
    private Text _label;
    [SerializeField]
    private Image _icon;
    private ControlType _controlType;
    [SerializeField]
    private Sprite[] _icons;
    [SerializeField]
    private float _dismissDelay;
    private Coroutine _delayCoroutine;

    public Action OnClose;

    public ControlType ControlType
    {
      get
      {
        return _controlType;
      }
      set
      {
        _controlType = value;
        // The enum value is used as an index into _icons, so the array must follow the enum's
        // order, and its name is the localization key for the label.
        _icon.sprite = _icons[(int) _controlType];
        _label.text = I2.Loc.ScriptLocalization.Get(value.ToString());
      }
    }

    public override void Open()
    {
      base.Open();
      _delayCoroutine = StartCoroutine(CloseWindowWithDelay());
    }

    public override void Close()
    {
      base.Close();
    }

    private IEnumerator CloseWindowWithDelay()
    {
      yield return new WaitForSeconds(_dismissDelay);
      UIManager.Instance.CloseActiveWindow();
      if (OnClose != null)
        OnClose();
    }

    public void OnClick()
    {
      // Cancelling the timer keeps it from closing another window later and calling OnClose a
      // second time.
      if (_delayCoroutine != null)
      {
        StopCoroutine(_delayCoroutine);
        _delayCoroutine = null;
      }
      UIManager.Instance.CloseActiveWindow();
      if (OnClose == null)
        return;
      OnClose();
    }
  }
}
