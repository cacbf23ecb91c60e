/*
 * A spring pad with the same launch flow as Springs, but trigger entry starts it only for Dog,
 * Soldier and Player tags. In the held path, the death check runs after each frame's wait inside
 * the loop. It reads Character for Player and BaseEnemy for the other tags, and no check comes
 * before or after the hold.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpringsTrap : BaseObstances {

    public Vector3 target;
    public Vector3 target2;

    public GameObject fxDes;

    /// <summary>
    /// Same formula as Springs: the velocity that reaches end in wantedDuration seconds under
    /// gravity times gravityScale. For example, gravityScale 2 with t 1 adds another 4.905 upward.
    /// </summary>
    public static Vector2 StartVelocityForTime (Vector2 start, Vector2 end, float wantedDuration, float gravityScale = 1) {
        var g = Physics2D.gravity * gravityScale;
        return (end - start - g * wantedDuration * wantedDuration * 0.5f) / wantedDuration;
    }

    /// <summary>
    /// Launch velocity at the given angle in degrees; it is finite only for angles strictly between
    /// 0 and 90, where tan and sin(2a) are positive.
    /// </summary>
    public static Vector3 CalcVelocity (Vector2 start, Vector2 end, float angle) {
        Vector3 dir = end - start;
        float h = dir.y;
        dir.y = 0;
        float dist = dir.magnitude;
        float a = angle * Mathf.Deg2Rad;
        dir.y = dist * Mathf.Tan(a);
        dist += h / Mathf.Tan(a);

        // Calculate the velocity magnitude
        float velocity = Mathf.Sqrt(dist * Physics.gravity.magnitude / Mathf.Sin(2 * a));

        return velocity * dir.normalized;
    }

    public override void OnTriggerEnter2D (Collider2D other) {
        if (other.gameObject.layer == 8) {
            animator.SetTrigger ("Idle");
        }

        if (other.CompareTag ("Dog") || other.CompareTag ("Soldier") || other.CompareTag ("Player")) {
            // The launch proceeds only when a Ground-layer collider lies within 1.5 units below
            // the pad.
            var check = Physics2D.Raycast (transform.position, new Vector2 (0, -col.bounds.size.y), 1.5f, LayerMask.GetMask ("Ground"));
            if (check.collider != null) {
                if (other.CompareTag ("Dog") || other.CompareTag ("Soldier") || other.CompareTag ("Boss")) {
                    other.GetComponent<BaseEnemy> ().Force ();
                } else if (other.CompareTag ("Player")) {
                    other.GetComponent<Character> ().Force ();
                }
                animator.SetTrigger ("Force");
                StartCoroutine (Force (other));
            }
        }
    }

    /// <summary>
    /// A character that dies during the hold on the pad is let go and not launched.
    /// </summary>
    public IEnumerator Force (Collider2D other) {
        float tm = Time.time, ct = other.bounds.extents.y;
        // The branch is chosen by whether the entrant's bottom edge (y minus half the collider
        // height) is above the pad's first child.
        if (other.transform.position.y - ct > transform.GetChild (0).position.y) {

            while (Time.time - tm < 0.25f) {
                yield return null;
                if (other.CompareTag ("Player") ? other.GetComponent<Character> ().isDie : other.GetComponent<BaseEnemy> ().isDie) { yield break; }
                Vector2 pos = new Vector2 (
                    other.transform.position.x,
                    transform.GetChild (0).position.y + ct + 0.37f);
                // Pins the bottom 0.37 above the first child each frame; e.g. child y 2 and ct 0.4
                // give y 2.77.
                other.transform.position = pos;
            }

            other.GetComponent<Animator> ().SetInteger ("State", 8);
            Jump (other, Direction.Left);
        } else if (other.CompareTag ("Dog") || other.CompareTag ("Soldier") || other.CompareTag ("Boss")) {
            if (other.GetComponent<BaseEnemy> ().isDie) { yield break; }
            other.GetComponent<BaseEnemy> ().Goto (transform.position.x, () => {
                if (other.GetComponent<BaseEnemy> ().isDie) { return; }
                other.GetComponent<Animator> ().SetInteger ("State", 8);
                // Entrants right of world x = 0 are sent to target, others to target2.
                Jump (other, other.transform.position.x > 0 ? Direction.Left : Direction.Right);
            });

        } else if (other.CompareTag ("Player")) {
            if (other.GetComponent<Character> ().isDie) { yield break; }
            other.GetComponent<Character> ().Goto (transform.position.x, () => {
                if (other.GetComponent<Character> ().isDie) { return; }

                other.GetComponent<Animator> ().SetInteger ("State", 8);
                Jump (other, other.transform.position.x > 0 ? Direction.Left : Direction.Right);
            });
        }

        if (other.CompareTag ("Dog") || other.CompareTag ("Soldier") || other.CompareTag ("Boss")) {
            other.GetComponent<BaseEnemy> ().UnWaitForce ();
        } else if (other.CompareTag ("Player")) {
            other.GetComponent<Character> ().UnWaitForce ();
        }
    }

    public void Jump (Collider2D other, Direction dir = Direction.Left) {
        SoundManager.Instance.PlaySound ("srings_jump", 1);
        var rb = other.GetComponent<Rigidbody2D> ();
        // A one-second flight under gravity scale 1; the velocity replaces the body's current
        // motion.
        var velocityToHit = StartVelocityForTime (other.transform.position, dir == Direction.Left ? target : target2, 1f, 1);

        // Facing is chosen from the target that was used.
        other.transform.localScale = (dir == Direction.Left ? target : target2).x < other.transform.position.x ? new Vector3 (1, 1, 1) : new Vector3 (-1, 1, 1);
        rb.velocity = velocityToHit;
    }

    /// <summary>
    /// Sets animator State 2 and removes the object after 1.2 s.
    /// </summary>
    public override void Destroy () {
        animator.SetInteger ("State", 2);
        Destroy (gameObject, 1.2f);
    }
}
