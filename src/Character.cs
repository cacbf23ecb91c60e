/*
 * Drives one walking character in a 2D puzzle level: SetDir gives it a direction, it walks along x
 * with DOTween, it checks the ground every frame, and it ends either by reaching an exit door
 * (win) or through Die (lose). Move starts from a delayed Invoke in SetDir, or directly at the end
 * of OnDetonators. Any of the flags isForce, isWaitingMove, isGotoDoor or isDie stops Move from
 * starting. Force, OnDetonators and GotoDoor hold the character while other objects act. The
 * shared tween field holds the current movement, so PauseMove, SetDir and the door walk all act on
 * the latest one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using selnero.sdk;

public class Character : MonoBehaviour
{
    [HideInInspector] public bool isDie;
    public int speed;
    public GameObject fxDie;
    public GameObject cage;
    public MoveDir dir;

    /// <summary>
    /// Target x stored by SetDir and walked toward by Move.
    /// </summary>
    float next;
    Animator animator;

    /// <summary>
    /// Current DOTween movement. Move, Goto and the door walk replace it, and SetDir and PauseMove
    /// kill or pause it.
    /// </summary>
    Tweener tween;
    private Rigidbody2D rb;

    private Collider2D col;

    /// <summary>
    /// While this is zero, Update copies the fall test into isFaild. Any other value leaves isFaild
    /// as it was.
    /// </summary>
    public int isHang;
    public bool isFaild;

    private bool isGotoDoor;

    public bool isMoving;
    /// <summary>
    /// Set for the whole of OnDetonators, so Move calls made in that time are ignored.
    /// </summary>
    private bool isWaitingMove;
    /// <summary>
    /// isForce blocks Move, and isWaitForce keeps SetDir from lifting the force until UnWaitForce
    /// clears it.
    /// </summary>
    private bool isForce;
    private bool isWaitForce;
    private InvisibleBox invisibleBox;
    public bool isInvisible;

    void Awake()
    {
        col = GetComponent<Collider2D>();
        rb = GetComponent<Rigidbody2D>();
        animator = GetComponent<Animator>();
    }

    private void Start()
    {
        HanTut.startTut();
    }

    public void Update()
    {
        // Two downward rays start 0.2 beyond each side of the collider. The character counts as
        // falling only when neither ray reaches Ground, so standing with one side over an edge
        // still counts as grounded.
        var hit = Physics2D.Raycast(transform.position + new Vector3(col.bounds.size.x / 2f + 0.2f, 0), new Vector2(0, -col.bounds.size.y / 2 - 0.35f), 1.5f, LayerMask.GetMask("Ground"));
        var hit2 = Physics2D.Raycast(transform.position - new Vector3(col.bounds.size.x / 2f + 0.2f, 0), new Vector2(0, -col.bounds.size.y / 2 - 0.35f), 1.5f, LayerMask.GetMask("Ground"));                

        var fall = hit.collider == null && hit2.collider == null;

        if (fall)
        {
            if (isHang == 0)
                isFaild = true;

            // A fall while idle only updates isFaild. Walking off a ledge switches to the falling
            // animation (state 3) and pauses the walk tween.
            if (!isMoving)
                return;

            animator.SetInteger("State", 3);
            PauseMove();
        }                
        else
        {
            if (isHang == 0)
                isFaild = false;
        }
    }

    public void Move()
    {
        if (isGotoDoor || isDie || isWaitingMove || isForce)
            return;

        animator.SetInteger("State", 1);

        isMoving = true;
        // Scale x of 1 faces left and -1 faces right. Move, Goto, GotoDoor and the win pose all
        // use this convention.
        transform.localScale = dir == MoveDir.Left ? new Vector3(1, 1, 1) : new Vector3(-1, 1, 1);

        var distance = Vector2.Distance(new Vector2(next, transform.position.y), transform.position);

        // The stop point is half a unit beyond next, on the far side in the facing direction.
        // Going right with next 10 gives scale.x -1 and a target of 10.5. Duration is distance
        // over speed, so the walking pace stays constant.
        tween = transform.DOMoveX(next - transform.localScale.x * 0.5f, distance / speed).OnComplete(() =>
        {
            tween.Kill();
        });
    }

    public void PauseMove()
    {
        // Before the first tween exists there is nothing to pause, and isMoving is left unchanged.
        if (tween == null)
            return;

        isMoving = false;
        tween?.Pause();
    }

    public void Goto(float to, Action complete)
    {
        // Walks to an exact x with no offset and calls complete on arrival. Unlike Move, it checks
        // none of the blocking flags and does not set isMoving.
        animator.SetInteger("State", 1);
        transform.localScale = to < transform.position.x ? new Vector3(1, 1, 1) : new Vector3(-1, 1, 1);

        var distance = Vector2.Distance(new Vector2(to, transform.position.y), transform.position);

        tween = transform.DOMoveX(to, distance / speed).OnComplete(() =>
        {
            tween.Kill();
            complete();
        });
    }

    IEnumerator WaitCallBack(Action complete, float t)
    {
        yield return new WaitForSeconds(t);

        complete();
    }

    public void Force()
    {
        if (isDie)
            return;

        // isWaitForce stays set until UnWaitForce, so a SetDir that arrives in between keeps the
        // character forced. The order Force, UnWaitForce, then SetDir releases it.
        isForce = true;
        isWaitForce = true;
        animator.SetInteger("State", 0);
        PauseMove();
    }

    public void UnWaitForce()
    {
        isWaitForce = false;
    }

    public void UnForce()
    {
        if (isDie)
            return;

        isForce = false;
        animator.SetInteger("State", 0);
    }

    public void setInvisible(InvisibleBox box, bool isVisible)
    {
        if (isVisible)
        {
            invisibleBox = box;
            isInvisible = true;
        }
        else
        {
            invisibleBox = null;
            isInvisible = false;
        }
    }

    public bool isFallWillInvisible()
    {
        // The ray starts inside the character's own collider, which may be the first Player-layer
        // hit. So the second hit is used whenever the first is empty or is this object. The result
        // is true only if the object below has a name starting with InvisibleBox.
        RaycastHit2D[] hit = new RaycastHit2D[2];
        Physics2D.RaycastNonAlloc(transform.position, Vector3.down, hit, 5f, LayerMask.GetMask("Player"));
        RaycastHit2D res = (hit[0].collider != null && hit[0].collider.gameObject != this.gameObject) ? hit[0] : hit[1];
        if (res.collider!=null && res.collider.gameObject.name.StartsWith("InvisibleBox"))
        {
            return true;
        }
        return false;
    }

    public bool isInvisibleOrFallWillInvisible()
    {
        return isInvisible || isFallWillInvisible();
    }

    public void GotoDoor(Transform target)
    {
        if (isDie)
            return;

        // isGotoDoor is never cleared, so from here on Move does nothing.
        isGotoDoor = true;
        if (invisibleBox != null)
        {
            invisibleBox.setGotoDoor();
        }
        animator.SetInteger("State", 0);
        PauseMove();
        transform.localScale = target.position.x < transform.position.x ? new Vector3(1, 1, 1) : new Vector3(-1, 1, 1);
        StartCoroutine(WaitGoDoor(target));
    }

    public IEnumerator OnDetonators(Transform target, Action ex, Action act)
    {
        // Move is blocked until this coroutine ends. The character first waits frame by frame
        // until a ray from its centre finds Ground, so an airborne character lands before act
        // runs.
        isWaitingMove = true;
        animator.SetInteger("State", 0);
        transform.localScale = target.position.x < transform.position.x ? new Vector3(1, 1, 1) : new Vector3(-1, 1, 1);

        var hit = Physics2D.Raycast(transform.position, new Vector2(0, -col.bounds.size.y / 2 - 0.3f), 1.5f, LayerMask.GetMask("Ground"));

        while (hit.collider == null)
        {
            hit = Physics2D.Raycast(transform.position, new Vector2(0, -col.bounds.size.y / 2 - 0.3f), 1.5f, LayerMask.GetMask("Ground"));
            yield return null;
        }

        PauseMove();

        // act runs on landing and ex runs 0.5 seconds later. Walking resumes 0.2 seconds after
        // that, using the dir and next stored by the last SetDir.
        act?.Invoke();

        yield return new WaitForSeconds(0.5f);

        ex?.Invoke();

        yield return new WaitForSeconds(0.2f);

        isWaitingMove = false;

        Move();
    }

    IEnumerator WaitGoDoor(Transform target)
    {
        var hit = Physics2D.Raycast(transform.position, new Vector2(0, -col.bounds.size.y / 2 - 0.3f), 1.5f, LayerMask.GetMask("Ground"));

        // The destination sits 0.1 below the door's pivot.
        var p = new Vector3(target.position.x, target.position.y - 0.1f);

        while (hit.collider == null)
        {
            hit = Physics2D.Raycast(transform.position, new Vector2(0, -col.bounds.size.y / 2 - 0.3f), 1.5f, LayerMask.GetMask("Ground"));
            yield return null;
        }

        yield return new WaitForSeconds(0.2f);

        // An isDie check follows each wait, so a character killed during the door sequence never
        // walks in or triggers the win.
        if (isDie)
            yield break;

        // OpenDoor returns how long to wait before walking in.
        yield return new WaitForSeconds(target.GetComponent<ExitDoor>().OpenDoor());

        yield return new WaitForSeconds(0.5f);

        if (isDie)
            yield break;

        animator.SetInteger("State", 1);

        var d = Vector3.Distance(p, transform.position);

        // On arrival the win sequence runs. Music pauses and the celebration sound and state 4
        // play. The character faces left when x is positive and right otherwise, and
        // GameManager.OnWin follows after 1.5 seconds.
        tween = transform.DOMove(p, d / speed).OnComplete(() =>
        {
            if (isDie)
                return;

            tween.Kill();
            SoundManager.Instance.PauseMusic();
            SoundManager.Instance.PlaySound("char_celebration", 1f, 0);
            isMoving = false;
            transform.localScale = new Vector3(transform.position.x > 0 ? 1 : -1, 1, 1);
            animator.SetInteger("State", 4);
            StartCoroutine(GameManager.Instance.OnWin(1.5f));
        });

        // The body is frozen as soon as the tween starts, so physics cannot move the character
        // while DOMove positions it.
        GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeAll;
    }

    public bool CheckGround(GameObject target)
    {
        // Casts three downward rays, one 0.1 out from each side and one from the centre, and
        // reports whether the first Ground hit of any of them is the given object.
        RaycastHit2D hit1 = Physics2D.Raycast(transform.position + new Vector3(col.bounds.size.x / 2f + 0.1f, 0), new Vector2(0, -col.bounds.size.y / 2 - 0.5f), 1.5f, LayerMask.GetMask("Ground"));
        RaycastHit2D hit2 = Physics2D.Raycast(transform.position - new Vector3(col.bounds.size.x / 2f + 0.1f, 0), new Vector2(0, -col.bounds.size.y / 2 - 0.5f), 1.5f, LayerMask.GetMask("Ground"));
        RaycastHit2D hit3 = Physics2D.Raycast(transform.position, new Vector2(0, -col.bounds.size.y / 2 - 0.5f), 1.5f, LayerMask.GetMask("Ground"));

        if (hit1.collider != null && hit1.collider.gameObject == target)
            return true;

        if (hit2.collider != null && hit2.collider.gameObject == target)
            return true;

        return (hit3.collider != null && hit3.collider.gameObject == target);
    }


    public void SetDir(MoveDir dir, float next = 0, float delay = 0.05f)
    {
        if (isDie)
            return;

        // A force is lifted only after UnWaitForce has cleared isWaitForce.
        if (isForce && !isWaitForce)
        {
            UnForce();
        }

        // None idles, plays the two-turn hesitation in WaitDie and then dies with
        // ObstanceType.None.
        if (dir == MoveDir.None)
        {
            animator.SetInteger("State", 0);
            StartCoroutine(WaitDie());
            return;
        }

        if (dir == MoveDir.Auto)
        {
            // Auto looks 15 units each way from half a unit above the pivot. A first hit on layer
            // 12 decides the direction, checking right before left, and calls SetDir again with
            // next of 10 or -10.
            var autoDir = Physics2D.Raycast(transform.position + new Vector3(0, 0.5f), transform.right * 10, 15, LayerMask.GetMask("Door", "Wall", "Ground"));
            var autoDir2 = Physics2D.Raycast(transform.position + new Vector3(0, 0.5f), transform.right * -10, 15, LayerMask.GetMask("Door", "Wall", "Ground"));

            if (autoDir.collider!=null && autoDir.collider.gameObject.layer==12)
            {
                SetDir(MoveDir.Right, 10, delay);
            }
            else if (autoDir2.collider != null && autoDir2.collider.gameObject.layer == 12)
            {
                SetDir(MoveDir.Left, -10, delay);
            }
            else
            {
                // Otherwise up to ten hits per side along a lower ray are searched for a Springs
                // component, right side first.
                RaycastHit2D[] autoDirSpring = new RaycastHit2D[10];
                Physics2D.RaycastNonAlloc(transform.position + new Vector3(0, -0.25f), transform.right * 10, autoDirSpring, 15, LayerMask.GetMask("Obstances", "Wall", "Ground"));

                foreach (var item in autoDirSpring)
                {
                    if (item.collider!=null && item.collider.GetComponent<Springs>() != null)
                    {
                        SetDir(MoveDir.Right, 10, 0.05f);
                        return;
                    }
                }

                autoDirSpring = new RaycastHit2D[10];
                Physics2D.RaycastNonAlloc(transform.position + new Vector3(0, -0.25f), transform.right * -10, autoDirSpring, 15, LayerMask.GetMask("Obstances", "Wall", "Ground"));

                foreach (var item in autoDirSpring)
                {
                    if (item.collider != null && item.collider.GetComponent<Springs>() != null)
                    {
                        SetDir(MoveDir.Left, -10, 0);
                        return;
                    }
                }

                // With nothing found, the None branch starts WaitDie and any running tween is
                // killed.
                SetDir(MoveDir.None, 0, 0.05f);
                tween?.Kill();
            }

            return;
        }

        // Kills the old tween and cancels any pending Move so only the newest direction runs. A
        // character with a cage waits 0.15 seconds instead of delay.
        tween?.Kill();
        this.dir = dir;
        this.next = next;
        CancelInvoke("Move");
        Invoke("Move", cage != null ? 0.15f : delay);
    }

    public IEnumerator WaitDie()
    {
        // Turns around twice, 0.35 seconds apart, then dies with ObstanceType.None. Each step
        // stops if the character has already died.
        yield return new WaitForSeconds(0.35f);

        if (isDie)
            yield break;

        transform.localScale = new Vector3(transform.localScale.x * -1, 1, 1);

        yield return new WaitForSeconds(0.35f);

        if (isDie)
            yield break;

        transform.localScale = new Vector3(transform.localScale.x * -1, 1, 1);

        if (isDie)
            yield break;

        Die(ObstanceType.None);
    }

    public void Die(ObstanceType atkType)
    {
        // Runs once per character and only during play, so deaths after a win or loss are ignored.
        if (isDie || GameManager.Instance.playState != GamePlayState.Play)
            return;

        PauseMove();

        isDie = true;

        // None cries (state -1). LavaPit and GunFire play state 6 and remove the object after 0.6
        // seconds. Every other type plays state 5 and shows fxDie.
        if (atkType == ObstanceType.None)
        {
            SoundManager.Instance.PlaySound("char_cry", 1f, 0);
            animator.SetInteger("State", -1);
        }
        else if (atkType == ObstanceType.LavaPit || ObstanceType.GunFire == atkType)
        {
            SoundManager.Instance.PlaySound("char_die", 1f, 0);
            animator.SetInteger("State", 6);
            Destroy(gameObject, 0.6f);
        }
        else
        {
            if (atkType == ObstanceType.ThumbHand || atkType == ObstanceType.Dumbbell)
            {
                // For ThumbHand or Dumbbell with a Cage child, ropes are collected before the cage
                // is destroyed, and those whose target is this transform are cut.
                if (GetComponentInChildren<Cage>() != null)
                {
                    var ropes = FindObjectsOfType<Rope2D>();
                    GetComponentInChildren<Cage>().Destroy();

                    foreach (var item in ropes)
                    {
                        if (item.target == transform)
                        {
                            item.Cutting();
                        }
                    }
                }
            }
            SoundManager.Instance.PlaySound("char_die", 1f, 0);
            animator.SetInteger("State", 5);
            fxDie.SetActive(true);
        }
        // Logs an event such as level_007_die_because_LavaPit for level 7.
        FIRhelper.logEvent(string.Format("level_{0:d3}_die_because_{1}", PrefsUtils.CurrentLevel, atkType.ToString()));

        StartCoroutine(GameManager.Instance.OnLose());
    }
}
