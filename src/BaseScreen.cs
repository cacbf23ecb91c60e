/*
 * Base class for full-screen UI panels kept on ScreenManager's stack, where index 0 is the screen
 * on top. Unity's Awake, Start, OnEnable, OnDisable and OnDestroy are turned into virtual hooks
 * (onCreate, onStart/onResume, onPause/onStop, onDestroyScr) that subclasses override. Show puts
 * the screen at the front of the stack, deactivates the others, raises its sibling index and plays
 * the show clip, then fires the show callback after the clip's length. Hide plays the hide clip,
 * and gotoBackground then deactivates the screen, may remove it from the stack, and renumbers the
 * stack.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class BaseScreen : MonoBehaviour
{
    /// <summary>
    /// Filled in Awake from the Animator that RequireComponent guarantees.
    /// </summary>
    [HideInInspector]
    public Animator animator;
    /// <summary>
    /// Each clip's name is passed to Animator.Play as a state name, and its length is looked up
    /// among the controller's clips to time the follow-up call.
    /// </summary>
    public AnimationClip showAnimationClip;
    public AnimationClip hideAnimationClip;

    /// <summary>
    /// Gates both Hide overloads so the hide animation and gotoBackground run once per show.
    /// </summary>
    protected bool isShowed = false;

    /// <summary>
    /// Mirrors the transform's sibling index, which sets draw order among screens under the same
    /// parent.
    /// </summary>
    private int mSortOrder;
    /// <summary>
    /// Only set on the first-insert branch of Show; gotoBackground reads it to decide whether the
    /// screen is also finished and destroyed.
    /// </summary>
    private bool isRemoveWhenbackGround = false;
    private Action hideCompletedCallback;
    private Action showCompletedCallback;

    private bool isCallonCreate = false;
    /// <summary>
    /// Unity calls OnEnable before Start on first activation, so this flag keeps OnEnable from
    /// running onStart/onResume a second time before Start does.
    /// </summary>
    private bool isCallOnStart = false;
    /// <summary>
    /// Lets subclasses apply a one-time layout shift even though onStart runs on every re-enable.
    /// </summary>
    protected bool isCallTouch = false;
    protected virtual void onCreate()
    {
        Debug.Log("mysdk: scr oncreate:" + GetType().Name);
    }

    protected virtual void onStart()
    {
        Debug.Log("mysdk: scr onstart:" + GetType().Name);
    }

    protected virtual void onResume()
    {
        Debug.Log("mysdk: scr onresume:" + GetType().Name);
    }

    protected virtual void onPause()
    {
        Debug.Log("mysdk: scr onpause:" + GetType().Name);
    }

    protected virtual void onStop()
    {
        Debug.Log("mysdk: scr onstop:" + GetType().Name);
    }

    protected virtual void onDestroyScr()
    {
        Debug.Log("mysdk: scr onDestroyScr:" + GetType().Name);
    }

    /// <summary>
    /// The initial sibling index becomes the starting sort order; missing clips only log an error,
    /// and the animate methods then complete immediately.
    /// </summary>
    protected virtual void Awake()
    {
        animator = GetComponent<Animator>();
        mSortOrder = transform.GetSiblingIndex();

        if (animator == null || showAnimationClip == null || hideAnimationClip == null)
        {
            Debug.LogError("mysdk: not add Animator or showAnimationClip, hideAnimationClip for " + this.GetType());
        }
        onCreate();
        isCallonCreate = true;
    }

    protected virtual void Start()
    {
        isCallOnStart = true;
        onStart();
        onResume();
    }

    /// <summary>
    /// On every re-enable after the first, the start and resume hooks run again, so subclass
    /// refresh code in onStart runs each time the screen reappears.
    /// </summary>
    protected void OnEnable()
    {
        if (isCallOnStart)
        {
            onStart();
            onResume();
        }
    }

    /// <summary>
    /// Any SetActive(false) triggers this, including when ScreenManager deactivates lower screens,
    /// so onStop runs for each covered screen.
    /// </summary>
    protected void OnDisable()
    {
        onPause();
        onStop();
    }

    protected void OnDestroy()
    {
        onDestroyScr();
    }

    /// <summary>
    /// Both callbacks overwrite any stored earlier. A screen already in the stack is restarted and
    /// moved to the top; otherwise it is inserted at index 0, every other screen is deactivated,
    /// and its sibling index becomes the new stack count (with two screens already stacked it gets
    /// 3).
    /// </summary>
    public void Show(Action showCompletedCallback, Action hideCompletedCallback = null, bool removeWhenBg = false)
    {
        this.showCompletedCallback = showCompletedCallback;
        this.hideCompletedCallback = hideCompletedCallback;

        if (ScreenManager.Instance.containScr(this))
        {
            Reshow();
            MoveElementToTopStack();
        }
        else
        {
            float showDelay = 0;
            isRemoveWhenbackGround = removeWhenBg;
            isShowed = true;
            gameObject.SetActive(true);
            ScreenManager.Instance.stack.Insert(0, this);
            ScreenManager.Instance.setCurrScr(this);
            ChangeSortOrder(ScreenManager.Instance.stack.Count);
            if (showDelay != 0f)
            {
                Invoke("AnimateShow", showDelay);
            }
            else
            {
                AnimateShow();
            }
        }
    }

    /// <summary>
    /// Playing with normalized time 0 on layer -1 restarts the show state from its first frame even
    /// if it is already playing.
    /// </summary>
    public void Reshow()
    {
        isShowed = true;
        gameObject.SetActive(true);
        if (animator != null && showAnimationClip != null)
        {
            animator.Play(showAnimationClip.name, -1, 0);
            float duration = GetAnimationClipDuration(showAnimationClip);
            Invoke("OnShowFinish", duration);
        }
        else
        {
            OnShowFinish();
        }
    }

    /// <summary>
    /// Keeps whatever hide callback an earlier Show or Hide stored.
    /// </summary>
    public virtual void Hide()
    {
        if (isShowed)
        {
            isShowed = false;
            AnimateHide();
        }
    }

    /// <summary>
    /// The callback is stored even when the screen is not showing, so it applies to the next hide.
    /// </summary>
    public void Hide(Action hideCompletedCallback)
    {
        this.hideCompletedCallback = hideCompletedCallback;
        if (isShowed)
        {
            isShowed = false;
            AnimateHide();
        }
    }

    /// <summary>
    /// Invoke is keyed by method name, so renaming OnShowFinish or gotoBackground silently breaks
    /// the delayed call.
    /// </summary>
    void AnimateShow()
    {
        if (animator != null && showAnimationClip != null)
        {
            float duration = GetAnimationClipDuration(showAnimationClip);
            Invoke("OnShowFinish", duration);
            animator.Play(showAnimationClip.name);
        }
        else
        {
            OnShowFinish();
        }
    }

    void OnShowFinish()
    {
        if (showCompletedCallback != null)
        {
            showCompletedCallback();
        }
    }

    void AnimateHide()
    {
        if (animator != null && hideAnimationClip != null)
        {
            animator.Play(hideAnimationClip.name);
            float duration = GetAnimationClipDuration(hideAnimationClip);
            Invoke("gotoBackground", duration);
        }
        else
        {
            gotoBackground();
        }
    }

    /// <summary>
    /// The hide callback runs while the screen is still active; with remove-on-background the
    /// screen is then finished, which destroys its GameObject, and in both cases the stack is
    /// renumbered afterwards.
    /// </summary>
    void gotoBackground()
    {
        if (isRemoveWhenbackGround)
        {
            if (hideCompletedCallback != null)
            {
                hideCompletedCallback();
            }
            gameObject.SetActive(false);
            ScreenManager.Instance.finishScreen(this);
        }
        else
        {
            if (hideCompletedCallback != null)
            {
                hideCompletedCallback();
            }
            gameObject.SetActive(false);
        }
        ScreenManager.Instance.ResetOrder();
    }

    public int SortOrder()
    {
        return mSortOrder;
    }

    /// <summary>
    /// -1 is the default sentinel meaning leave both the sibling index and mSortOrder unchanged.
    /// </summary>
    public void ChangeSortOrder(int newSortOrder = -1)
    {
        if (newSortOrder != -1)
        {
            transform.SetSiblingIndex(newSortOrder);
            mSortOrder = newSortOrder;
        }
    }

    /// <summary>
    /// Matches the clip against the controller's clip list; when it is not found the result is 0
    /// and the follow-up Invoke has no delay.
    /// </summary>
    float GetAnimationClipDuration(AnimationClip clip)
    {
        if (animator != null && clip != null)
        {
            RuntimeAnimatorController ac = animator.runtimeAnimatorController;
            for (int i = 0; i < ac.animationClips.Length; i++)
            {
                if (ac.animationClips[i].Equals(clip))
                {
                    return ac.animationClips[i].length;
                }
            }
        }
        return 0;
    }

    void MoveElementToTopStack()
    {
        ScreenManager.Instance.MoveScreenToTopStack(this);
    }

    /// <summary>
    /// Removes this screen from the stack and destroys its GameObject.
    /// </summary>
    public virtual void finishScr()
    {
        ScreenManager.Instance.finishScreen(this);
    }
}
