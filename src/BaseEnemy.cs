/*
 * Drives a ground enemy that patrols back and forth along the x axis between the limits a and b
 * with a DOTween tween. Move starts one leg toward the limit named by dir; when the leg finishes
 * or a wall is sensed, the enemy idles and Loop runs after delayLoop, flips dir and calls Move
 * again. Each frame Update pauses the tween on a win or when neither lower edge has ground beneath
 * it. Force, UnWaitForce and CheckUnForce hold the patrol and restart it, and Die ends it for good
 * and calls the overridable Destroy hook.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class BaseEnemy : MonoBehaviour
{

    /// <summary>
    /// When false, Move only sets the idle animation and the enemy never patrols.
    /// </summary>
    public bool isMove;
    /// <summary>
    /// When true, each Move recomputes a and b from the nearest mMask colliders on either side.
    /// </summary>
    public bool autoGenPos;
    /// <summary>
    /// Enables the per-frame wall probe inside the patrol tween.
    /// </summary>
    public bool autoCheckWall;
    public Direction dir;
    public LayerMask mMask;
    public LayerMask atkMask;
    /// <summary>
    /// Gap kept from walls when limits are generated, and also the length of the wall probe.
    /// </summary>
    public float padding;
    /// <summary>
    /// Left and right patrol limits in world x; dir Left targets a, dir Right targets b.
    /// </summary>
    public float a;
    public float b;
    /// <summary>
    /// Seconds spent idle at each end before the next leg starts.
    /// </summary>
    public float delayLoop;
    public float speed;
    public Ease ease;
    public GameObject fxDie;
    [HideInInspector]
    public bool isCatch;
    [HideInInspector]
    public Animator animator;
    [HideInInspector]
    public Collider2D col;
    [HideInInspector]
    public Rigidbody2D rb;
    [HideInInspector]
    public ObstanceType obstanceType;
    [HideInInspector]
    public bool isDie;
    /// <summary>
    /// The current movement tween; PauseMove keeps it so ResumeMove can test it, StopMove clears
    /// it.
    /// </summary>
    protected Tweener tween;
    /// <summary>
    /// True only while a patrol leg is running; Update does nothing when it is false.
    /// </summary>
    protected bool isMoving;
    /// <summary>
    /// isForce marks a forced hold set by Force; isWaitForce stays true until UnWaitForce, and
    /// CheckUnForce checks both.
    /// </summary>
    protected bool isForce;
    protected bool isWaitForce;
    /// <summary>
    /// Set when Update finds no ground under either edge, cleared by the next Move.
    /// </summary>
    public bool isFaild;
    public virtual void Awake()
    {
        col = GetComponent<Collider2D>();
        rb = GetComponent<Rigidbody2D>();
        animator = GetComponent<Animator>();
        // The runtime class name is matched to an ObstanceType member; if no member matches,
        // TryParse leaves obstanceType at its default value.
        Enum.TryParse<ObstanceType>(this.GetType().ToString(), out obstanceType);
    }

    /// <summary>
    /// The first patrol leg starts on Start, after Awake has cached the animator that Move uses.
    /// </summary>
    void Start()
    {
        Move();
    }

    public virtual void Update()
    {
        if (!isMoving)
        {
            return;
        }
        // On a win the tween is paused rather than killed, so the enemy freezes in place.
        if (GameManager.Instance.playState == GamePlayState.Win)
        {
            PauseMove();
            return;
        }
        // Each ray starts at one horizontal edge of the collider and runs 1.5 units straight down;
        // the offset is multiplied by localScale.x, so the two edges swap when the sprite is
        // flipped, but both edges are still tested.
        RaycastHit2D hitRight = Physics2D.Raycast(transform.position + new Vector3(col.bounds.size.x / 2 * transform.localScale.x, 0f), new Vector2(0, -col.bounds.size.y / 2 - 0.2f), 1.5f, LayerMask.GetMask("Ground"));
        RaycastHit2D hitLeft = Physics2D.Raycast(transform.position - new Vector3(col.bounds.size.x / 2 * transform.localScale.x, 0f), new Vector2(0, -col.bounds.size.y / 2 - 0.2f), 1.5f, LayerMask.GetMask("Ground"));

        // One edge over ground is enough to continue.
        if (hitRight.collider != null || hitLeft.collider != null)
        {
            ResumeMove();
        }
        else
        {
            isFaild = true;
            PauseMove();
        }
    }

    public void Move()
    {
        if (isDie)
        {
            return;
        }
        // A non-moving enemy stays idle and never creates a tween.
        if (!isMove)
        {
            isMoving = false;
            animator.SetInteger("State", 0);
            return;
        }

        // Any old tween is killed first, so only one tween moves the transform at a time.
        tween?.Kill();

        animator.SetInteger("State", 1);
        isMoving = true;
        isFaild = false;
        if (autoGenPos)
        {
            // Example: a wall hit at x = -4 with padding 0.5 gives a = -4 + 0.5 + 0.5 = -3; with
            // no hit the previous limit is kept.
            RaycastHit2D hit = Physics2D.Raycast(transform.position, Vector2.right * -9f, 9f, mMask);

            if (hit.collider != null)
            {
                a = hit.point.x + padding + 0.5f;
            }
            hit = Physics2D.Raycast(transform.position, Vector2.right * 9f, 9f, mMask);

            if (hit.collider != null)
            {
                b = hit.point.x - padding - 0.5f;
            }
        }
        // Scale x is 1 when the target lies to the left and -1 when it lies to the right, which
        // flips the sprite to face the way it walks.
        transform.localScale = transform.position.x > ((dir == Direction.Left) ? a : b) ? new Vector3(1f, 1f, 1f) : new Vector3(-1, 1f, 1f);
        // The duration gives a constant speed: from x = 2 to a target of x = -4 is 6 units, so at
        // speed 2 the leg takes 3 seconds.
        float distance = Vector2.Distance(new Vector2((dir == Direction.Left) ? a : b, transform.position.y), transform.position);
        tween = transform.DOMoveX((dir == Direction.Left) ? a : b, distance / speed).SetEase(ease);
        // At the end of a leg the enemy idles, and Loop reverses dir after delayLoop; a dead enemy
        // schedules nothing.
        tween.OnComplete(() =>
        {
            if (isDie)
            {
                return;
            }
            tween.Kill();
            isMoving = false;
            animator.SetInteger("State", 0);
            Invoke("Loop", delayLoop);
        });
        // Each tween step casts padding-length rays from both edges in the walking direction and
        // ends the leg early on an mMask hit, with the same idle-then-Loop handling as completion.
        tween.OnUpdate(() =>
        {
            if (!autoCheckWall || isDie)
            {
                return;
            }
            RaycastHit2D hitLeft = Physics2D.Raycast(transform.position + new Vector3(col.bounds.size.x / 2, 0f), ((dir == Direction.Right) ? Vector2.right : Vector2.left) * padding, padding, mMask);
            RaycastHit2D hitRight = Physics2D.Raycast(transform.position - new Vector3(col.bounds.size.x / 2, 0f), ((dir == Direction.Right) ? Vector2.right : Vector2.left) * padding, padding, mMask);

            if (hitLeft.collider != null || hitRight.collider != null)
            {
                tween.Kill();
                isMoving = false;
                animator.SetInteger("State", 0);
                Invoke("Loop", delayLoop);
            }
        });
    }
    /// <summary>
    /// Freezes the enemy and cancels any scheduled Loop, so the patrol will not restart by itself;
    /// CheckUnForce restarts it.
    /// </summary>
    public void Force()
    {
        if (isDie)
        {
            return;
        }
        isForce = true;
        isWaitForce = true;
        PauseMove();
        animator.SetInteger("State", 0);
        CancelInvoke("Loop");
        CancelInvoke("ResumeMove");

    }

    /// <summary>
    /// Walks to x = to and then runs complete; it does not change isMoving, so Update does not
    /// check the ground during this walk.
    /// </summary>
    public virtual void Goto(float to, Action complete)
    {
        if (isDie)
        {
            return;
        }
        animator.SetInteger("State", 1);
        transform.localScale = to < transform.position.x ? new Vector3(1f, 1f, 1f) : new Vector3(-1, 1f, 1f);
        float distance = Vector2.Distance(new Vector2(to, transform.position.y), transform.position);
        tween = transform.DOMoveX(to, distance / speed).SetEase(ease);
        tween.OnComplete(() =>
        {
            tween.Kill();
            complete();
        });
    }

    public virtual void CheckUnForce()
    {
        if (isDie)
        {
            return;
        }
        // The hold is released only after UnWaitForce has cleared isWaitForce; otherwise the
        // current tween is killed and a new patrol leg starts while isForce stays set.
        if (isForce && !isWaitForce)
        {
            isForce = false;
            animator.SetInteger("State", 0);
            Move();
        }
        else
        {
            tween.Kill();
            Move();
        }
    }
    public virtual void UnWaitForce()
    {
        isWaitForce = false;
    }
    /// <summary>
    /// Flips dir before Move so the next leg heads to the opposite limit.
    /// </summary>
    public void Loop()
    {
        dir = dir == Direction.Right ? Direction.Left : Direction.Right;
        Move();
    }
    /// <summary>
    /// Kills the tween and drops the reference, so a later ResumeMove returns without doing
    /// anything.
    /// </summary>
    public void StopMove()
    {
        if (tween == null)
        {
            return;
        }
        isMoving = false;
        if (!isDie)
        {
            animator.SetInteger("State", 0);
        }
        tween?.Kill();
        tween = null;
    }
    /// <summary>
    /// The animation is only reset while alive, so a death animation set elsewhere is not replaced.
    /// </summary>
    public void PauseMove()
    {
        if (tween == null)
        {
            return;
        }
        isMoving = false;
        if (!isDie)
        {
            animator.SetInteger("State", 0);
        }
        tween.Pause();
    }
    /// <summary>
    /// Only a paused, existing tween on a live enemy is acted on.
    /// </summary>
    public void ResumeMove()
    {
        if (tween == null || tween.IsPlaying() || isDie)
        {
            return;
        }
        // A leg that was still in progress restarts with a new tween from the current position;
        // otherwise the enemy idles and the next leg is scheduled.
        if (isMoving)
        {
            Move();
        }
        else
        {
            animator.SetInteger("State", 0);
            Invoke("Loop", delayLoop);
        }
    }
    /// <summary>
    /// Guarded by isDie, so the death effects happen once; pending Loop calls are cancelled so no
    /// new leg can start.
    /// </summary>
    public virtual void Die(ObstanceType atkType, Transform target, int isflipDirDie = 1)
    {
        if (isDie)
        {
            return;
        }
        isDie = true;
        CancelInvoke("Loop");
        CancelInvoke("ResumeMove");
        
        // The death effect object is shown for every attacker except LavaPit and GunFire.
        fxDie.SetActive(atkType != ObstanceType.LavaPit && atkType != ObstanceType.GunFire);

        StopMove();
        Destroy();
        Debug.Log(atkType + "attack player : " + gameObject.tag);

    }

    /// <summary>
    /// Casts three downward rays, from just beyond the front edge, just beyond the back edge and
    /// the center, and returns true if any of them hits the given object.
    /// </summary>
    public bool CheckGround(GameObject target)
    {
        RaycastHit2D hitF = Physics2D.Raycast(transform.position + new Vector3(col.bounds.size.x / 2 + 0.1f, 0f), new Vector2(0, -col.bounds.size.y / 2 - 0.3f), 1.5f, LayerMask.GetMask("Ground"));
        RaycastHit2D hitB = Physics2D.Raycast(transform.position - new Vector3(col.bounds.size.x / 2 + 0.1f, 0f), new Vector2(0, -col.bounds.size.y / 2 - 0.3f), 1.5f, LayerMask.GetMask("Ground"));
        RaycastHit2D hitC = Physics2D.Raycast(transform.position, new Vector2(0, -col.bounds.size.y / 2 - 0.3f), 1.5f, LayerMask.GetMask("Ground"));

        if (hitF.collider != null && hitF.collider.gameObject == target)
        {
            return true;
        }
        if (hitB.collider != null && hitB.collider.gameObject == target)
        {
            return true;
        }
        if (hitC.collider != null && hitC.collider.gameObject == target)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Empty hooks for subclasses; Die calls Destroy after stopping movement.
    /// </summary>
    public virtual void Attack(Transform target)
    {

    }

    public virtual void Destroy()
    {

    }
    public virtual void OnTriggerExit2D(Collider2D other)
    {

    }
    public virtual void OnTriggerEnter2D(Collider2D other)
    {
    }
}
