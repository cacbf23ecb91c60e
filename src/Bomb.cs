/*
 * Explodes once: it shows the blast effect, hides the sprite, plays a sound, and hands every
 * atkMask collider within dameRadius to the base trigger handler. Brittle land and balloons in
 * range are destroyed, and bosses are killed through Die with the bomb's own obstacle type.
 */
using UnityEngine;

public class Bomb : BaseObstances
{
    public float dameRadius;
    public LayerMask atkMask;
    public GameObject exEffect;

    public void Explode()
    {
        // isAttack is cleared on the first call, so later calls return at once.
        if (!isAttack)
        {
            return;
        }
        isAttack = false;
        exEffect.SetActive(true);
        GetComponent<SpriteRenderer>().enabled = false;
        SoundManager.Instance.PlaySound("bomb_explorer");

        // The fixed buffer holds at most 10 hits; any colliders beyond that are not processed.
        Collider2D[] hitEnemy = new Collider2D[10];

        Physics2D.OverlapCircleNonAlloc(transform.position, dameRadius, hitEnemy, atkMask);

        // The whole buffer is walked; unfilled slots stay null and are skipped.
        for (int i = 0; i < hitEnemy.Length; i++)
        {
            Collider2D col = hitEnemy[i];
            if (col != null)
            {
                base.OnTriggerEnter2D(col);
                if (col.CompareTag("BrokenLand") || col.CompareTag("Balloons"))
                {
                    col.GetComponent<BaseObstances>().Destroy();
                }
                else if (col.CompareTag("Boss"))
                {
                    col.GetComponent<BaseEnemy>().Die(obstanceType, transform);
                }
            }
        }

        // The object is removed 0.9 seconds later, leaving time for the blast effect to play.
        Destroy(gameObject, 0.9f);
    }
}
