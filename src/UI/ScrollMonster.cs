/*
 * Wraps the Animator on the same object with trigger methods that also play sounds, and raises
 * OnAppearFinished when OnAppearAnimationFinished is invoked.
 */
using System;
using UnityEngine;

namespace QuavaRa.UI
{
  [RequireComponent(typeof (Animator))]
  public class ScrollMonster : MonoBehaviour
  {
    private Animator _animator;

    public Action OnAppearFinished;

    private void Awake()
    {
      _animator = GetComponent<Animator>();
    }

    /// <summary>
    /// CompleteMenu waits on this event before revealing its text rows.
    /// </summary>
    private void OnAppearAnimationFinished()
    {
      if (OnAppearFinished == null)
        return;
      OnAppearFinished();
    }

    public void Idle()
    {
      _animator.SetTrigger("Idle");
    }

    public void Appear()
    {
      AudioManager.Instance.PlaySfx("ScrollMonsterAppear");
      _animator.SetTrigger("Appear");
    }

    public void Point()
    {
      AudioManager.Instance.PlaySfx("ScrollMonsterPoint");
      _animator.SetTrigger("Point");
    }
  }
}
