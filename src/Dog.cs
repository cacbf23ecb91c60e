/*
 * An enemy that patrols and then scans each frame. It looks ahead, then behind, within distance
 * for a player it can attack, and lunges at them. Failing that it looks for a free Bone on the
 * same two sides, walks to it and eats it. Eating sets isRecreative, which then blocks scanning,
 * attacking, Goto and trigger handling. Nothing in this class sets it back to false. The time
 * field works as a cooldown after a lunge, and isWaitRecreative marks a walk to a bone in
 * progress. A PoliceMan touch sets isCatch, which makes IsAttack always false.
 */
using UnityEngine;
using DG.Tweening;

public class Dog : BaseEnemy
{
    public float distance;
    public float speedAttack;
    public bool isRecreative;
    private bool isWaitRecreative;

    private float time;
    public override void Update()
    {
        if (isDie)
            return;
        // While the lunge cooldown runs, base.Update is skipped as well as scanning.
        if (time > 0)
        {
            time -= Time.deltaTime;
            return;
        }
        base.Update();

        if (isRecreative || isWaitRecreative)
            return;
        // Two hit slots are used because the ray starts inside the dog's own collider. If the
        // first hit is empty or the dog itself, the second hit is used instead.
        RaycastHit2D[] hits = new RaycastHit2D[2];
        Physics2D.RaycastNonAlloc(transform.position, transform.right * distance, hits, distance, atkMask);
        RaycastHit2D hit = hits[0].collider != null && hits[0].collider.gameObject != gameObject ? hits[0] : hits[1];
        if (hit.collider != null)
        {
            if (IsAttack(hit.transform))
            {
                Attack(hit.transform);
                return;
            }
        }

        hits = new RaycastHit2D[2];
        // Multiplying by (-1, 1) mirrors the x of transform.right, so this ray looks behind the
        // dog.
        Physics2D.RaycastNonAlloc(transform.position, transform.right * new Vector2(-1, 1) * distance, hits, distance, atkMask);
        hit = hits[0].collider != null && hits[0].collider.gameObject != gameObject ? hits[0] : hits[1];
        if (hit.collider != null)
        {
            if (IsAttack(hit.transform))
            {
                Attack(hit.transform);
                return;
            }
        }

        // Wall and Ground are in this mask, so they block the view. Only the first object hit
        // counts, and it must be an unclaimed Bone.
        hit = Physics2D.Raycast(transform.position, transform.right * distance, distance, LayerMask.GetMask("Bone", "Wall", "Ground"));
        if (hit.collider != null)
        {
            if (hit.collider.CompareTag("Bone") && !hit.collider.GetComponent<Bone>().isDisable)
            {
                Recreative(hit.transform);
                return;
            }
        }
        hit = Physics2D.Raycast(transform.position, transform.right * new Vector2(-1, 1) * distance, distance, LayerMask.GetMask("Bone", "Wall", "Ground"));
        if (hit.collider != null)
        {
            if (hit.collider.CompareTag("Bone") && !hit.collider.GetComponent<Bone>().isDisable)
            {
                Recreative(hit.transform);
                return;
            }

        }
    }
    /// <summary>
    /// With checkFaild set, only a live, failed and non-moving player counts. Otherwise any live
    /// player who is not invisible, or about to become so, counts. In both cases the dog must be
    /// standing on ground.
    /// </summary>
    public bool IsAttack(Transform hit, bool checkFaild = false)
    {
        if (isCatch)
            return false;
        if (hit.CompareTag("Player") && IsEnable())
        {
            if (checkFaild)
                return !hit.GetComponent<Character>().isDie && hit.GetComponent<Character>().isFaild && !hit.GetComponent<Character>().isMoving;
            return !hit.GetComponent<Character>().isDie &&
            !hit.GetComponent<Character>().isInvisibleOrFallWillInvisible();
        }
        return false;
    }
    public override void Attack(Transform target)
    {
        if (isDie || isRecreative || GameManager.Instance.playState != GamePlayState.Play)
        {
            return;
        }
        SoundManager.Instance.PlaySound("dog_atk");
        // A time of 1.5 matches the ResumeMove delay, so scanning and patrol resume together.
        time = 1.5f;
        PauseMove();
        CancelInvoke("ResumeMove");
        CancelInvoke("Loop");
        Invoke("ResumeMove", time);
        animator.SetInteger("State", 2);
        // Scale x is 1 when the target is to the left and -1 otherwise. That sign also sets the
        // lunge end point.
        transform.localScale = target.position.x < transform.position.x ? new Vector3(1, 1, 1) : new Vector3(-1, 1, 1);
        float distance = Mathf.Abs(target.position.x - transform.position.x);

        CancelInvoke("Loop");
        // The lunge ends half a unit short of the target on the dog's side. With the dog at 0 and
        // the target at 3, scale is -1, so it ends at 2.5. With speedAttack 6 that takes 3 / 6 =
        // 0.5 s.
        tween = transform.DOMoveX(target.position.x + 0.5f * transform.localScale.x, distance / speedAttack).SetEase(Ease.Linear).OnComplete(() =>
        {
            Move();
            CancelInvoke("Loop");
        });
    }
    /// <summary>
    /// This is skipped if the dog is dead, or the bone is off the ground or already claimed.
    /// isWaitRecreative stops Update from scanning during the walk.
    /// </summary>
    public void Recreative(Transform target)
    {
        if (isDie || !target.GetComponent<Bone>().IsEnable() || target.GetComponent<Bone>().isDisable)
        {
            return;
        }
        isWaitRecreative = true;
        StopMove();
        CancelInvoke("Loop");
        CancelInvoke("ResumeMove");
        float distance = Vector2.Distance(transform.position, target.position);
        transform.localScale = target.position.x < transform.position.x ? new Vector3(1, 1, 1) : new Vector3(-1, 1, 1);
        animator.SetInteger("State", 1);
        // Only x is tweened, but the duration uses the full 2D distance. A bone above the dog
        // makes the walk slower.
        tween = transform.DOMoveX(target.position.x, distance / speed).SetEase(Ease.Linear).OnComplete(() =>
        {
            if (target == null || target.GetComponent<Bone>().isDisable)
            {
                isWaitRecreative = false;
                animator.SetInteger("State", 0);
                tween?.Kill();
                Move();
                return;
            }
            // The bone is claimed before it is destroyed, so another dog reading isDisable won't
            // chase it.
            target.GetComponent<Bone>().isDisable = true;
            CancelInvoke("Loop");
            animator.SetInteger("State", 7);
            isRecreative = true;
            SoundManager.Instance.PlaySound("dog_love");
            Object.Destroy(target.gameObject);
            tween?.Kill();

        });
        // Checked every tween frame, this aborts the walk and resumes patrol as soon as the bone
        // is destroyed or claimed.
        tween.OnUpdate(() =>
        {
            if (target == null || target.GetComponent<Bone>().isDisable)
            {
                isWaitRecreative = false;
                animator.SetInteger("State", 0);
                tween?.Kill();
                Move();
            }
        });

    }
    /// <summary>
    /// Same three-ray ground check as Bone, but from the exact collider edges with no 0.1 inset.
    /// </summary>
    public bool IsEnable()
    {

        RaycastHit2D rayFoot = Physics2D.Raycast(transform.position + new Vector3(this.col.bounds.size.x / 2, 0), new Vector2(0, -this.col.bounds.size.y), 1.5f, LayerMask.GetMask("Ground"));
        RaycastHit2D rayFoot1 = Physics2D.Raycast(transform.position - new Vector3(this.col.bounds.size.x / 2, 0), new Vector2(0, -this.col.bounds.size.y), 1.5f, LayerMask.GetMask("Ground"));
        RaycastHit2D rayFoot2 = Physics2D.Raycast(transform.position, new Vector2(0, -this.col.bounds.size.y), 1.5f, LayerMask.GetMask("Ground"));
        return (rayFoot.collider != null || rayFoot1.collider != null || rayFoot2.collider != null);
    }
    /// <summary>
    /// Ends a bone walk by swapping the tween's completion callback for an empty one, so the bone
    /// is not eaten, then runs the base handling.
    /// </summary>
    public override void CheckUnForce()
    {
        if (isWaitRecreative)
        {
            isWaitRecreative = false;
            tween?.OnComplete(() =>
            {
            });
        }
        base.CheckUnForce();
    }
    /// <summary>
    /// isflipDirDie is not forwarded, so the base Die receives its own default.
    /// </summary>
    public override void Die(ObstanceType atkType, Transform target, int isflipDirDie = 1)
    {
        if (isDie)
            return;
        base.Die(atkType, target);
        Quest.QuestManager.Instance.updateQuest(Quest.MissionType.Kill_dog);
        gameObject.layer = 21;
        // Lava and gunfire deaths play state 6 and remove the dog after 0.6 s. Other deaths play
        // state 5 and leave the body in place.
        if (atkType == ObstanceType.LavaPit || atkType == ObstanceType.GunFire)
        {
            animator.SetInteger("State", 6);
            Destroy(gameObject, 0.6f);
        }
        else
        {
            animator.SetInteger("State", 5);
        }
        SoundManager.Instance.PlaySound("dog_die");
    }
    /// <summary>
    /// An eating dog ignores movement orders.
    /// </summary>
    public override void Goto(float to, System.Action complete)
    {
        if (isRecreative)
            return;
        base.Goto(to, complete);
    }
    public override void Destroy()
    {
        base.Destroy();
    }
    /// <summary>
    /// After the base handling, a visible player is killed on contact. A PoliceMan freezes the dog
    /// and sets isCatch.
    /// </summary>
    public override void OnTriggerEnter2D(Collider2D other)
    {
        if (isDie || isRecreative)
            return;
        base.OnTriggerEnter2D(other);
        if (other.CompareTag("Player"))
        {
            if (other.GetComponent<Character>().isInvisible)
                return;
            PauseMove();
            animator.SetInteger("State", 2);
            transform.localScale = other.transform.position.x < transform.position.x ? new Vector3(1, 1, 1) : new Vector3(-1, 1, 1);
            other.GetComponent<Character>().Die(obstanceType);

        }
        else if (other.CompareTag("PoliceMan"))
        {
            isCatch = true;
            PauseMove();
            animator.SetInteger("State", 2);
            transform.localScale = other.transform.position.x < transform.position.x ? new Vector3(1, 1, 1) : new Vector3(-1, 1, 1);

        }
    }
}
