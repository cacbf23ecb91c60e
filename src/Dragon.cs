/*
 * A stationary-attack enemy that checks three rays each frame, forward, backward and upward, for a
 * live player, Dog or Soldier. On a hit it records the direction in atkDir, pauses, and plays an
 * attack state. Shoot then spawns a knife that travels in that recorded direction. The time field
 * is a 2-second cooldown between attack checks.
 */
using UnityEngine;
using DG.Tweening;

public class Dragon : BaseEnemy
{
    public float distance;
    public float bullSpeed;
    public GameObject knife;
    private int atkDir = 0;

    private float time;
    public override void Update()
    {
        if (isDie)
            return;
        // Unlike Dog, base.Update still runs during the cooldown. Only the ray checks wait.
        base.Update();
        if (time > 0)
        {
            time -= Time.deltaTime;
            return;
        }
        // Two hit slots let the second hit be used when the first is empty or the dragon's own
        // collider.
        RaycastHit2D[] hits = new RaycastHit2D[2];
        Physics2D.RaycastNonAlloc(transform.position, transform.right * distance, hits, distance, atkMask);
        RaycastHit2D hit1 = hits[0].collider != null && hits[0].collider.gameObject != gameObject ? hits[0] : hits[1];
        if (hit1.collider != null)
        {
            if (IsAttack(hit1.transform))
            {
                // All three rays can fire in one frame. Attack is then called once per hit, and
                // the last matching direction is left in atkDir.
                atkDir = 1;
                Attack();
            }
        }
        hits = new RaycastHit2D[2];
        // The (-1, 1) factor mirrors the forward direction, so this ray looks behind.
        Physics2D.RaycastNonAlloc(transform.position, transform.right * new Vector2(-1, 1) * distance, hits, distance, atkMask);
        hit1 = hits[0].collider != null && hits[0].collider.gameObject != gameObject ? hits[0] : hits[1];
        if (hit1.collider != null)
        {
            if (IsAttack(hit1.transform))
            {
                atkDir = 2;

                Attack();
            }
        }
        hits = new RaycastHit2D[2];
        // This vertical ray sets atkDir 3, which plays state 3 and shoots upward.
        Physics2D.RaycastNonAlloc(transform.position, transform.up * distance, hits, distance, atkMask);
        hit1 = hits[0].collider != null && hits[0].collider.gameObject != gameObject ? hits[0] : hits[1];
        if (hit1.collider != null)
        {
            if (IsAttack(hit1.transform))
            {
                atkDir = 3;
                Attack();
            }
        }
    }

    /// <summary>
    /// Players qualify unless dead or invisible, or about to become invisible. Other targets must
    /// be a live Dog or Soldier. Everything is refused once isCatch is set.
    /// </summary>
    public bool IsAttack(Transform hit)
    {
        if (isCatch)
            return false;
        if (hit.CompareTag("Player"))
        {
            return !hit.GetComponent<Character>().isDie &&
            !hit.GetComponent<Character>().isInvisibleOrFallWillInvisible();
        }
        else
        {
            return (hit.CompareTag("Dog") || hit.CompareTag("Soldier")) && !hit.GetComponent<BaseEnemy>().isDie;
        }
    }
    public override void Attack(Transform target = null)
    {
        if (GameManager.Instance.playState != GamePlayState.Play)
        {
            return;
        }
        // Attack checks pause for 2 s and movement resumes at the same moment. The animator
        // returns to idle after 0.75 s.
        time = 2f;
        PauseMove();
        CancelInvoke("ResumeMove");
        CancelInvoke("Loop");
        Invoke("ResumeMove", time);
        Invoke("Idle", .75f);

        SoundManager.Instance.PlaySound("dragon_atk", 1, 0.4f);
        if (atkDir == 1)
        {
            // Forward attacks use scale x -1 and backward ones use 1. Shoot relies on atkDir, not
            // on the scale.
            transform.localScale = new Vector3(-1, 1, 1);

            animator.SetInteger("State", 2);
        }
        else if (atkDir == 2)
        {
            transform.localScale = new Vector3(1, 1, 1);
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
    /// <summary>
    /// The knife is parented to the first child and placed just above the dragon. A forward or
    /// backward knife travels 7 units along x, and an upward one travels 18 units up, turned 90
    /// degrees. With bullSpeed 14 these take 0.5 s and about 1.29 s.
    /// </summary>
    public void Shoot()
    {
        GameObject bull = Object.Instantiate(knife, transform.GetChild(0));
        Tweener tween = null;
        bull.transform.localScale = Vector3.one;
        if (atkDir == 1)
        {
            bull.transform.position = transform.position + new Vector3(0, 0.25f);
            tween = bull.transform.DOMoveX(bull.transform.position.x + 7, 7 / bullSpeed);
        }
        else if (atkDir == 2)
        {
            bull.transform.position = transform.position + new Vector3(0, 0.25f);
            tween = bull.transform.DOMoveX(bull.transform.position.x - 7, 7 / bullSpeed);
        }
        else if (atkDir == 3)
        {
            bull.transform.position = transform.position + new Vector3(0, 1f);
            bull.transform.rotation = Quaternion.Euler(0, 0, 90);
            tween = bull.transform.DOMoveY(bull.transform.position.y + 18, 18 / bullSpeed);
        }

        // DOTween kills tweens on completion by default, so the knife is destroyed when its flight
        // ends. With atkDir 0 no tween is made and the knife stays.
        tween?.OnKill(() => Object.Destroy(bull));
    }
    public override void Destroy()
    {
        base.Destroy();
    }
    /// <summary>
    /// The quest update and the layer change happen before base.Die. Lava and gunfire deaths remove
    /// the dragon after 0.6 s.
    /// </summary>
    public override void Die(ObstanceType atkType, Transform target, int isflipDirDie = 1)
    {
        if (isDie)
            return;
        Quest.QuestManager.Instance.updateQuest(Quest.MissionType.Kill_boss);
        gameObject.layer = 21;
        base.Die(atkType, target);
        if (atkType == ObstanceType.LavaPit || atkType == ObstanceType.GunFire)
        {
            animator.SetInteger("State", 6);
            Destroy(gameObject, 0.6f);
        }
        else
        {
            // The death state depends on the attacker's side and the facing. An attacker to the
            // left with positive scale gives 5, and the mirrored cases give 7.
            if (target.transform.position.x < transform.position.x)
                animator.SetInteger("State", transform.localScale.x > 0 ? 5 : 7);
            else
                animator.SetInteger("State", transform.localScale.x > 0 ? 7 : 5);
        }
        SoundManager.Instance.PlaySound("dragon_die");
    }
    public override void OnTriggerEnter2D(Collider2D other)
    {
        if (isDie)
            return;
        base.OnTriggerEnter2D(other);
        // The player is killed on contact with no invisibility check here.
        if (other.CompareTag("Player"))
        {
            other.GetComponent<Character>().Die(obstanceType);
        }
        else if (other.CompareTag("PoliceMan"))
        {
            // Being caught sets isCatch, so IsAttack refuses every target from then on.
            isCatch = true;
            animator.SetInteger("State", 2);


            transform.localScale = other.transform.position.x < transform.position.x ? new Vector3(1, 1, 1) : new Vector3(-1, 1, 1);
            PauseMove();

        }
    }
}
