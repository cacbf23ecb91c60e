/*
 * A hand obstacle that, while its inherited isAttack flag is set, casts a ray along its right axis
 * each frame. On hitting a living player or enemy, it plays its attack animation once. isAttacking
 * is never cleared, so the ray stops after one attack. DeAttack, invoked after the clip length,
 * clears isAttack and so disarms the trigger handler.
 */
using UnityEngine;

public class ThumbHand : BaseObstances {
    public LayerMask mask;

    public float distance;

    private bool isAttacking;

    private void Update () {
        if (!isAttack || isAttacking) { return; }
        RaycastHit2D check = Physics2D.Raycast (transform.position, transform.right * distance, distance, mask);
        if (check.collider != null && IsAttack (check.transform)) {
            Attack ();
        }
    }

    public bool IsAttack (Transform hit) {
        if (hit.CompareTag ("Player")) {
            return !hit.GetComponent<Character> ().isDie;
        } else if (hit.CompareTag ("Dog") || hit.CompareTag ("Boss") || hit.CompareTag ("Soldier") || hit.CompareTag ("PoliceMan")) {
            return !hit.GetComponent<BaseEnemy> ().isDie;
        }

        return false;
    }

    public void Attack () {
        isAttacking = true;
        var anim = GetComponent<Animation> ();
        anim.Play ("ThumbHand_Attack");

        Invoke ("DeAttack", anim.clip.length);
    }

    public void DeAttack () {
        isAttack = false;
    }

    public override void OnTriggerEnter2D (Collider2D other) {
        if (!isAttack) { return; }
        base.OnTriggerEnter2D(other);
        // While armed, a Boss contact kills the Boss and destroys the hand after the base
        // handling.
        if (other.CompareTag ("Boss")) {
            other.GetComponent<BaseEnemy> ().Die (obstanceType, transform, 1);
            Destroy ();
        }
    }
}
