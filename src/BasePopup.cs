using System;
using UnityEngine;

/// <summary>
/// Base popup, the twin of BaseScreen for PopupManager's stack: index 0 is the top popup and the
/// dim overlay sits just under it. Requires show and hide clips on its Animator. A hidden popup is
/// destroyed, so the next Instance makes a fresh one from the prefab.
/// </summary>
[RequireComponent(typeof(Animator))]
public class BasePopup : MonoBehaviour
{
    [HideInInspector]
    public Animator animator;
    public AnimationClip showAnimationClip;
    public AnimationClip hideAnimationClip;

    protected bool isShowed = false;

    private int mSortOrder;
    private bool isRemoveWhenHide = true;
    private Action hideCompletedCallback;
    private Action showCompletedCallback;

    protected virtual void Awake()
    {
        animator = GetComponent<Animator>();
        mSortOrder = transform.GetSiblingIndex();
        if (animator == null || showAnimationClip == null || hideAnimationClip == null)
        {
            Debug.LogError("mysdk: not add Animator or showAnimationClip, hideAnimationClip for " + this.GetType());
        }
    }

    public void Show()
    {
        Show(null, true, null);
    }

    /// <summary>
    /// removeWhenHide set destroys the popup once hidden, as removeWhenBg does for screens.
    /// </summary>
    public void Show(Action showCompletedCallback, bool removeWhenHide, Action hideCompletedCallback)
    {
        this.showCompletedCallback = showCompletedCallback;
        this.hideCompletedCallback = hideCompletedCallback;
        isRemoveWhenHide = removeWhenHide;
        isShowed = true;
        // Shown again while its hide clip plays, it stays.
        CancelInvoke("gotoBackground");
        gameObject.SetActive(true);

        PopupManager mng = PopupManager.Instance;
        mng.stack.Remove(this);
        mng.stack.Insert(0, this);
        mng.CurrPop = this;
        ChangeSortOrder(transform.parent.childCount - 1);
        mng.ChangeTransparentOrder(transform, true);

        if (animator != null && showAnimationClip != null)
        {
            animator.Play(showAnimationClip.name, -1, 0);
            Invoke("OnShowFinish", GetAnimationClipDuration(showAnimationClip));
        }
        else
        {
            OnShowFinish();
        }
    }

    void OnShowFinish()
    {
        showCompletedCallback?.Invoke();
    }

    /// <summary>
    /// Does nothing when already hidden, so the hide animation never starts twice.
    /// </summary>
    public void Hide()
    {
        if (isShowed)
        {
            isShowed = false;
            AnimateHide();
        }
    }

    public void Hide(Action hideCompletedCallback)
    {
        this.hideCompletedCallback = hideCompletedCallback;
        Hide();
    }

    public virtual void OnCloseClick()
    {
        Hide();
    }

    void AnimateHide()
    {
        if (animator != null && hideAnimationClip != null)
        {
            animator.Play(hideAnimationClip.name);
            Invoke("gotoBackground", GetAnimationClipDuration(hideAnimationClip));
        }
        else
        {
            gotoBackground();
        }
    }

    /// <summary>
    /// Takes the popup off the stack, moves the overlay under the next one (or hides it), runs
    /// the callback, then destroys or only deactivates the popup.
    /// </summary>
    void gotoBackground()
    {
        PopupManager mng = PopupManager.Instance;
        mng.stack.Remove(this);
        mng.CurrPop = mng.stack.Count > 0 ? mng.stack[0] : null;
        gameObject.SetActive(false);
        if (mng.CurrPop != null)
        {
            mng.ResetOrder();
        }
        else
        {
            mng.ChangeTransparentOrder(transform, false);
        }
        hideCompletedCallback?.Invoke();
        // A callback that showed this popup again keeps it.
        if (isRemoveWhenHide && !isShowed)
        {
            Destroy(gameObject);
        }
    }

    public int SortOrder()
    {
        return mSortOrder;
    }

    /// <summary>
    /// -1 means keep the current order.
    /// </summary>
    public void ChangeSortOrder(int newSortOrder = -1)
    {
        if (newSortOrder != -1)
        {
            transform.SetSiblingIndex(newSortOrder);
            mSortOrder = transform.GetSiblingIndex();
        }
    }

    /// <summary>
    /// The clip's length from the controller; 0 when it is missing, so callbacks fire at once.
    /// </summary>
    float GetAnimationClipDuration(AnimationClip clip)
    {
        if (animator != null && clip != null && animator.runtimeAnimatorController != null)
        {
            AnimationClip[] clips = animator.runtimeAnimatorController.animationClips;
            for (int i = 0; i < clips.Length; i++)
            {
                if (clips[i].Equals(clip))
                {
                    return clips[i].length;
                }
            }
        }
        return 0;
    }
}
