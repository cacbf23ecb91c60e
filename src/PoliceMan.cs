/*
 * Acts as an enemy that hunts other enemies. Each frame it casts 10-unit rays to the right and
 * then to the left. On the first valid target it pauses its own movement and slides toward that
 * target horizontally, and it resumes movement once the target is gone or dead. A trigger contact
 * with a valid target pauses it and starts a 1 s resume. Die picks an animator state from the
 * attack type or from the attacker's side, and Attack pauses for 1.5 s with a facing change.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PoliceMan : BaseEnemy
{
    public float distance;
    public float bullSpeed;
    public GameObject shootBull;

    private int atkDir;
    private float time;
    private bool isCatchingEnemy;
    /// <summary>
    /// Holds the enemy being chased; it is reset to null when the chase ends.
    /// </summary>
    private BaseEnemy enemyCatch;

    public override void Update()
    {
        // A dead police-man skips the base update as well.
        if (isDie) return;
        base.Update();
        // time is set to 1.5 by Attack; while it is positive, scanning and chasing are both
        // skipped.
        if (time > 0)
        {
            time = time - Time.deltaTime;
            return;
        }
        if (!isCatchingEnemy)
        {
            // The ray starts inside the police-man's own collider, so two slots are kept and the
            // second is used when the first is itself.
            RaycastHit2D[] hits = new RaycastHit2D[2];
            Physics2D.RaycastNonAlloc(transform.position, Vector2.right, hits, 10f);
            // If hits[0] is empty, hits[1] is empty too, so hit.collider stays null and no target
            // is taken.
            RaycastHit2D hit = (hits[0].collider != null && hits[0].collider.gameObject != gameObject) ? hits[0] : hits[1];

            if (hit.collider != null && IsAttack(hit.transform))
            {
                atkDir = 1;
                isCatchingEnemy = true;
                enemyCatch = hit.transform.GetComponent<BaseEnemy>();
                PauseMove();
            }

            hits = new RaycastHit2D[2];
            Physics2D.RaycastNonAlloc(transform.position, -Vector2.right, hits, 10f);
            hit = (hits[0].collider != null && hits[0].collider.gameObject != gameObject) ? hits[0] : hits[1];

            // The !isCatchingEnemy test gives a right-side target priority over a left-side one in
            // the same frame.
            if (!isCatchingEnemy && hit.collider != null && IsAttack(hit.transform))
            {
                atkDir = -1; 
                isCatchingEnemy = true;
                enemyCatch = hit.transform.GetComponent<BaseEnemy>();
                PauseMove();
            }
        }
        else
        {
            if (enemyCatch == null || enemyCatch.isDie)
            {
                isCatchingEnemy= false;
                enemyCatch = null;
                ResumeMove();
            }
        }
        // Chasing stops once the game state is Win or Lose, although the target is still held.
        if (isCatchingEnemy && enemyCatch != null && GameManager.Instance.playState != GamePlayState.Win && GameManager.Instance.playState != GamePlayState.Lose)
        {
            catchingEnemy();
        }
    }
    void catchingEnemy()
    {
        // Moves atkDir × speed × deltaTime per frame; with speed 2 and a 0.02 s frame, atkDir -1
        // moves -0.04. Movement halts when the target is dead or already caught.
        if (!isDie && !enemyCatch.isDie && !enemyCatch.isCatch) transform.position += new Vector3(atkDir * speed * Time.deltaTime, 0, 0);
    }

    /// <summary>
    /// With checkFaild false, bosses and soldiers only need to be alive, while dogs must also be
    /// neither isRecreative nor caught. With checkFaild true, bosses and soldiers must also be
    /// isFaild and not caught, and dogs are always rejected.
    /// </summary>
    public bool IsAttack(Transform hit, bool checkFaild = false)
    {
        if (hit.CompareTag(TagData.Boss))
        {
            if (checkFaild)
            {
                return (!hit.GetComponent<BaseEnemy>().isDie && hit.GetComponent<BaseEnemy>().isFaild && !hit.GetComponent<BaseEnemy>().isCatch);
            }
            else
            {
                return (!hit.GetComponent<BaseEnemy>().isDie);
            }
        }
        if (hit.CompareTag(TagData.Soldier))
        {
            if (checkFaild)
            {
                return (!hit.GetComponent<BaseEnemy>().isDie && hit.GetComponent<BaseEnemy>().isFaild && !hit.GetComponent<BaseEnemy>().isCatch);
            }
            else
            {
                return (!hit.GetComponent<BaseEnemy>().isDie);
            }
        }
        if (hit.CompareTag(TagData.Dog))
        {
            if (checkFaild)
            {
                return false;
            }
            else
            {
                return (!hit.GetComponent<BaseEnemy>().isDie && !hit.GetComponent<Dog>().isRecreative && !hit.GetComponent<BaseEnemy>().isCatch);
            }
        }
        return false;
    }
    

    public override void Die(ObstanceType atkType, Transform target, int isflipDirDie = 1)
    {
        if (isDie) return;
        // base.Die gets no isflipDirDie argument, so the side test below ignores the parameter.
        base.Die(atkType, target);
        gameObject.layer = 21;
        switch (atkType)
        {
            // Lava and gun-fire deaths use state 6 and remove the object after 0.6 s; other deaths
            // leave it in the scene.
            case ObstanceType.LavaPit:
                animator.SetInteger("State", 6);
                Destroy(gameObject,0.6f);
                break;
            case ObstanceType.GunFire:
                animator.SetInteger("State", 6);
                Destroy(gameObject, 0.6f);
                break;
            default:
                // An attacker on the left gives state 5 when the x scale is positive and 7
                // otherwise; an attacker on the right gives the reverse.
                if (target.transform.position.x < transform.position.x)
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
        // Does nothing while isFaild or outside the Play state.
        if (isFaild || GameManager.Instance.playState != GamePlayState.Play) return;
        time = 1.5f;
        PauseMove();
        // Cancelling pending ResumeMove and Loop calls stops an earlier timer from ending this new
        // 1.5 s pause early.
        CancelInvoke("ResumeMove");
        CancelInvoke("Loop");
        Invoke("ResumeMove",time);
        Invoke("Idle", 1f);
        // atkDir 1 faces right (scale -1), -1 faces left, 3 plays the upward shot.
        if (atkDir == 1 || atkDir == -1)
        {
            transform.localScale = new Vector3(atkDir==1?-1:1, 1, 1);
            animator.SetInteger("State", 2);
        }
        else if (atkDir == 3)
        {
            animator.SetInteger("State", 3);
        }
    }
    public void Idle()
    {
        animator.SetInteger("State", 0);
    }
    public IEnumerator Shoot()
    {
        yield return new WaitForSeconds(1);
        ResumeMove();
    }
    public override void Destroy()
    {
        base.Destroy();
    }
    public override void OnTriggerEnter2D(Collider2D other)
    {
        base.OnTriggerEnter2D(other);
        if (other.CompareTag(TagData.Dog) || other.CompareTag(TagData.Soldier) || other.CompareTag(TagData.Boss))
        {
            if (IsAttack(other.transform))
            {
                PauseMove();
                // Shoot runs as a coroutine: after 1 s the patrol resumes.
                StartCoroutine(Shoot());
            }
        }
    }
}
