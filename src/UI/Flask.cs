/*
 * Animates a percentage label counting up to a target fraction while a bubble animation plays,
 * then raises OnAnimationFinished. Reset stops a run before it can raise that event.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace QuavaRa.UI
{
  public class Flask : MonoBehaviour
  {
    [SerializeField]
    private Animator _bubblesAnimator;
    [SerializeField]
    private Text _label;
    /// <summary>
    /// Holds only the most recently started run, which is the one Reset stops.
    /// </summary>
    private Coroutine _routine;

    public Action OnAnimationFinished;

    private void ShowBubbles()
    {
      _bubblesAnimator.SetTrigger("Appear");
    }

    private void HideBubbles()
    {
      _bubblesAnimator.SetTrigger("Dissappear");
    }

    public void SetProgress(float progress, float animationTime)
    {
      _routine = StartCoroutine(SetProgressRoutine(progress, animationTime));
    }

    private IEnumerator SetProgressRoutine(float progress, float animationTime)
    {
      AudioManager.Instance.PlaySfx("MountBubbles");
      ShowBubbles();
      float timer = 0.0f;
      while (timer < animationTime)
      {
        // Linear count-up: with progress 0.8 and animationTime 2, the label reads 40% after one
        // second. {0:0} rounds to a whole number, and a zero or negative time skips straight to
        // the final value.
        _label.text = string.Format("{0:0}%", timer / animationTime * progress * 100f);
        timer += Time.deltaTime;
        yield return null;
      }
      _label.text = string.Format("{0:0}%", progress * 100f);
      HideBubbles();
      if (OnAnimationFinished != null)
        OnAnimationFinished();
    }

    public void Reset()
    {
      if (_routine != null)
      {
        StopCoroutine(_routine);
        _routine = null;
      }
      HideBubbles();
      _label.text = string.Empty;
    }
  }
}
