using System;
using UnityEngine;

/// <summary>
/// Base of the dialogs that DialogController opens.
/// </summary>
public class Dialog : MonoBehaviour
{
    public AnimationClip hidingAnimation;

    public Action<Dialog> onDialogClosed;
    public Action onDialogCompleteClosed;

    protected Animator anim;

    protected virtual void Awake()
    {
        anim = GetComponent<Animator>();
    }

    protected virtual void Start()
    {
    }

    public virtual void Show()
    {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Plays the "hide" trigger and destroys the dialog when hidingAnimation ends, or at once
    /// without one. onDialogClosed fires at once, onDialogCompleteClosed after the destroy.
    /// </summary>
    public virtual void Close()
    {
        if (anim != null && hidingAnimation != null)
        {
            anim.SetTrigger("hide");
            TimerUtil.Schedule(this, hidingAnimation.length, DoClose);
        }
        else
        {
            DoClose();
        }
        if (onDialogClosed != null)
        {
            onDialogClosed(this);
        }
    }

    private void DoClose()
    {
        Destroy(gameObject);
        if (onDialogCompleteClosed != null)
        {
            onDialogCompleteClosed();
        }
    }

    /// <summary>
    /// The back key does nothing unless a dialog overrides this.
    /// </summary>
    public virtual void OnBackPressed()
    {
    }
}
