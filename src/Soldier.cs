/*
 * Acts as an enemy that scans each frame to its right, its left and straight up and attacks valid
 * targets. Attack pauses patrol for 1.5 s and sets facing and animator state. Shoot spawns a
 * bullet that travels according to atkDir, and Die updates the kill quest and picks an animation.
 * A trigger contact with a police-man marks the soldier caught and pauses it, which also stops it
 * from choosing targets.
 */
using UnityEngine;
using DG.Tweening;
using Quest;

public class Soldier : BaseEnemy
{
    public float distance;
    public float bullSpeed;
    public GameObject shootBull;

    /// <summary>
    /// 1 means right, 2 means left, and 3 means up; Shoot and Attack both read it.
    /// </summary>
    private int atkDir;
    private float time;
    public override void Update()
    {
        if (isDie) return;
        base.Update();
        // time is set by Attack; while it is positive, scanning is skipped.
        if (time > 0)
        {
            time = time - Time.deltaTime;
            return;
        }
        // The body ray starts inside the soldier's own collider, so the second slot is used when
        // the first hit is itself.
        RaycastHit2D[] hits = new RaycastHit2D[2];
        Physics2D.RaycastNonAlloc(transform.position, transform.right, hits, distance, atkMask);
        RaycastHit2D hit = (hits[0].collider!=null && hits[0].collider.gameObject!= gameObject)?hits[0]:hits[1];
        // A second ray 1.75 above the origin looks for targets that pass the checkFaild test.
        RaycastHit2D hit1 = Physics2D.Raycast(transform.position + new Vector3(0, 1.75f), transform.right, distance, atkMask);
        // The upper ray only triggers an attack when the body ray found nothing or found something
        // farther out. For example, a body hit at x 5 and an upper hit at x 3 fires, while any
        // nearer body hit, even an invalid one, blocks it.
        if ((hit.collider != null && IsAttack(hit.transform)) || (hit1.collider != null && IsAttack(hit1.transform, true) && (hit.collider == null || hit.point.x > hit1.point.x)))
        {
            atkDir = 1;
            Attack();
        }
        hits = new RaycastHit2D[2];
        // Multiplying by (-1, 1) mirrors the x component of transform.right, giving the leftward
        // direction.
        Physics2D.RaycastNonAlloc(transform.position, transform.right*new Vector2(-1,1), hits, distance, atkMask);
        hit = (hits[0].collider != null && hits[0].collider.gameObject != gameObject) ? hits[0] : hits[1];
        hit1 = Physics2D.Raycast(transform.position + new Vector3(0, 1.75f), transform.right * new Vector2(-1, 1), distance, atkMask);
        // To the left, nearer means a larger x, so the comparison is reversed.
        if ((hit.collider != null && IsAttack(hit.transform)) || (hit1.collider != null && IsAttack(hit1.transform, true) && (hit.collider == null || (hit.point.x < hit1.point.x))))
        {
            // All three checks run in the same frame, and a later match overwrites atkDir and the
            // animator state set by an earlier Attack call.
            atkDir = 2;
            Attack();
        }
        hits = new RaycastHit2D[2];
        Physics2D.RaycastNonAlloc(transform.position, transform.up, hits, distance, atkMask);
        hit = (hits[0].collider != null && hits[0].collider.gameObject != gameObject) ? hits[0] : hits[1];
        if (hit.collider != null && IsAttack(hit.transform))
        {
            atkDir = 3;
            Attack();
        }
    }
    public bool IsAttack(Transform hit,bool checkFaild = false)
    {
        // A caught soldier rejects every target.
        if (isCatch) return false;
        if (hit.CompareTag(TagData.Player))
        {
            
            if (checkFaild)
            {
                // With checkFaild, the player must be isFaild, standing still and not invisible;
                // in the normal case the player must be alive and not invisible.
                return (!hit.GetComponent<Character>().isInvisibleOrFallWillInvisible() && hit.GetComponent<Character>().isFaild && !hit.GetComponent<Character>().isMoving);
            }
            else
            {
                return (!hit.GetComponent<Character>().isDie && !hit.GetComponent<Character>().isInvisibleOrFallWillInvisible());
            }
        }
        if (hit.CompareTag(TagData.Dog))
        {
            if (checkFaild)
            {
                // Dogs never pass the checkFaild test; in the normal case they must be alive and
                // not isRecreative.
                return false;
            }
            else
            {
                return (!hit.GetComponent<BaseEnemy>().isDie && !hit.GetComponent<Dog>().isRecreative);
            }
        }
        return false;
    }

    public override void Die(ObstanceType atkType, Transform target, int isflipDirDie = 1)
    {
        if (isDie) return;
        base.Die(atkType,target);
        // The isDie guard above ensures the kill quest advances by 1 only once per soldier.
        QuestManager.Instance.updateQuest(MissionType.Kill_solider, 1);
        // Setting the layer to 21 keeps the dead soldier out of later attack-mask casts, as long
        // as atkMask excludes that layer.
        gameObject.layer = 21;
        switch (atkType)
        {
            // Lava and gun-fire deaths use state 6 and remove the soldier after 0.6 s; other
            // deaths leave the body in place.
            case ObstanceType.LavaPit:
                animator.SetInteger("State", 6);
                Destroy(gameObject,0.6f);
                break;
            case ObstanceType.GunFire:
                animator.SetInteger("State", 6);
                Destroy(gameObject, 0.6f);
                break;
            default:
                // Multiplying both positions by isflipDirDie reverses the side test when it is -1.
                // For a target at x 2 and the soldier at x 5, 2 < 5 holds, but -2 < -5 does not,
                // so the state is swapped.
                if (isflipDirDie*target.transform.position.x < isflipDirDie * transform.position.x)
                {
                    animator.SetInteger("State", transform.localScale.x > 0 ? 5 : 7);
                }
                else
                {
                    animator.SetInteger("State", transform.localScale.x > 0 ? 7 : 5);
                }
                break;

        }
        SoundManager.Instance.PlaySound("soldier_die");
    }

    public override void Attack(Transform target = null)
    {
        // Does nothing while isFaild or outside the Play state, although atkDir has already been
        // set by Update.
        if (isFaild || GameManager.Instance.playState != GamePlayState.Play) return;
        time = 1.5f;
        PauseMove();
        CancelInvoke("ResumeMove");
        CancelInvoke("Loop");
        // ResumeMove runs after 1.5 s, matching time, and Idle runs earlier at 1 s.
        Invoke("ResumeMove",time);
        Invoke("Idle", 1f);
        if(atkDir == 1 || atkDir == 2)
        {
            // A right attack sets the x scale to -1 and a left attack sets it to 1.
            transform.localScale = new Vector3(atkDir==1?-1:1, 1, 1);
            animator.SetInteger("State", 2);
        }
        else if(atkDir == 3)
        {
            animator.SetInteger("State", 3);
        }
    }
    public void Idle()
    {
        animator.SetInteger("State", 0);
    }
    public void Shoot()
    {
        // The bullet is created under the soldier's parent rather than the soldier, so later flips
        // of the soldier do not move it.
        GameObject bull = Instantiate(shootBull, transform.parent);
        SoundManager.Instance.PlaySound("solider_shoot");
        Tweener tweenerbull = null;
        if (atkDir == 1)
        {
            bull.transform.localScale = new Vector3(bull.transform.localScale.x * -1, bull.transform.localScale.y, 1);
            bull.transform.position = transform.position + new Vector3(0, 0.25f);
            // Flight time is distance divided by bullSpeed, giving constant speed; with bullSpeed
            // 14, the 7-unit shot takes 0.5 s.
            tweenerbull = bull.transform.DOMoveX(bull.transform.position.x + 7, 7 / bullSpeed);
        }
        else if (atkDir == 2)
        {
            bull.transform.position = transform.position +new Vector3(0,0.25f);
            tweenerbull = bull.transform.DOMoveX(bull.transform.position.x - 7, 7 / bullSpeed);
        }
        else if (atkDir == 3)
        {
            bull.transform.position = transform.position + new Vector3(0, 1);
            bull.transform.rotation = Quaternion.Euler(0,0,-90);
            // The upward shot starts 1 unit up, is rotated -90°, and travels 18 units.
            tweenerbull = bull.transform.DOMoveY(bull.transform.position.y + 18, 18 / bullSpeed);
        }
        if(tweenerbull!= null)
        {
            // With DOTween's default auto-kill, OnKill also runs when the move completes, so the
            // bullet is destroyed at the end of its path.
            tweenerbull.OnKill(() =>
            {
                Destroy(bull);
            });
        }
    }
    public override void Destroy()
    {
        base.Destroy();
    }

    public override void OnTriggerEnter2D(Collider2D other)
    {
        base.OnTriggerEnter2D(other);
        if (other.CompareTag(TagData.PoliceMan))
        {
            isCatch = true;
            animator.SetInteger("State", 2);
            // The x scale becomes 1 when the police-man is to the left and -1 otherwise.
            transform.localScale = other.transform.position.x < transform.position.x ? new Vector3(1, 1, 1) : new Vector3(-1, 1, 1);
            // Setting isCatch makes IsAttack reject every target, so the soldier stops attacking
            // once caught.
            PauseMove();
        }
    }
}
