/*
 * A spring pad that launches characters and enemies toward one of two preset points. On trigger
 * entry from a listed tag, it proceeds only if a Ground-layer collider lies within 1.5 units below
 * the pad. It then calls the entrant's Force and starts the Force coroutine. An entrant whose
 * bottom edge is above the pad's first child is held on top for 0.25 s and then sent toward
 * target. Any other entrant first walks to the pad via Goto and is launched when that finishes.
 * The coroutine calls UnWaitForce at its end unless it stops early because the entrant has died.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Springs : BaseObstances {

    public Vector3 target;
    public Vector3 target2;

    public GameObject fxDes;

    /// <summary>
    /// Solves end = start + v·t + g·t²/2 for v, so a body starting with this velocity reaches end
    /// after wantedDuration seconds; e.g. start (0,0), end (4,0), t 1 and g (0,-9.81) give (4,
    /// 4.905). wantedDuration must be non-zero.
    /// </summary>
    public static Vector2 StartVelocityForTime (Vector2 start, Vector2 end, float wantedDuration, float gravityScale = 1) {
        var g = Physics2D.gravity * gravityScale;
        return (end - start - g * wantedDuration * wantedDuration * 0.5f) / wantedDuration;
    }

    /// <summary>
    /// Gives a launch velocity at the elevation angle in degrees. The direction is the horizontal
    /// offset raised by tan(angle). The speed follows the range formula, using distance adjusted by
    /// height / tan(angle) and the 3D Physics.gravity magnitude.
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
        // Any layer-8 contact sets the Idle trigger, separately from the tag checks below.
        if (other.gameObject.layer == 8) {
            animator.SetTrigger ("Idle");
        }

        if (other.CompareTag ("Dog") || other.CompareTag ("Soldier") || other.CompareTag ("Player") || other.CompareTag ("Boss") || other.CompareTag ("PoliceMan")) {
            var check = Physics2D.Raycast (transform.position, new Vector2 (0, -col.bounds.size.y), 1.5f, LayerMask.GetMask ("Ground"));
            if (check.collider != null) {
                if (other.CompareTag ("Dog") || other.CompareTag ("Soldier") || other.CompareTag ("PoliceMan") || other.CompareTag ("Boss")) {
                    other.GetComponent<BaseEnemy> ().Force ();
                } else if (other.CompareTag ("Player")) {
                    other.GetComponent<Character> ().Force ();
                }
                animator.SetTrigger ("Force");
                StartCoroutine (Force (other));
            }
        }
    }

    public IEnumerator Force (Collider2D other) {
        // ct is half the collider height, so position y minus ct gives the entrant's bottom edge.
        float tm = Time.time, ct = other.bounds.extents.y;
        if (other.transform.position.y - ct > transform.GetChild (0).position.y) {
            if (other.CompareTag ("Dog") || other.CompareTag ("Soldier") || other.CompareTag ("Boss") || other.CompareTag ("PoliceMan")) {
                if (other.GetComponent<BaseEnemy> ().isDie) { yield break; }
            }
            if (other.CompareTag ("Player") && other.GetComponent<Character> ().isDie) { yield break; }

            // Each frame, y is pinned so the bottom sits 0.37 above the first child while x stays
            // free; e.g. child y 1 and ct 0.5 give y 1.87.
            while (Time.time - tm < 0.25f) {
                yield return null;
                if (other.CompareTag ("Dog") || other.CompareTag ("Soldier") || other.CompareTag ("Boss") || other.CompareTag ("PoliceMan")) {
                    if (other.GetComponent<BaseEnemy> ().isDie) { yield break; }
                }
                if (other.CompareTag ("Player") && other.GetComponent<Character> ().isDie) { yield break; }
                Vector2 pos = new Vector2 (
                    other.transform.position.x,
                    transform.GetChild (0).position.y + ct + 0.37f);
                other.transform.position = pos;
            }
            if (other.CompareTag ("Dog") || other.CompareTag ("Soldier") || other.CompareTag ("Boss") || other.CompareTag ("PoliceMan")) {
                if (other.GetComponent<BaseEnemy> ().isDie) { yield break; }
            }
            if (other.CompareTag ("Player") && other.GetComponent<Character> ().isDie) { yield break; }

            other.GetComponent<Animator> ().SetInteger ("State", 8);
            Jump (other, Direction.Left);
        } else if (other.CompareTag ("Dog") || other.CompareTag ("Soldier") || other.CompareTag ("Boss") || other.CompareTag ("PoliceMan")) {
            if (other.GetComponent<BaseEnemy> ().isDie) { yield break; }
            other.GetComponent<BaseEnemy> ().Goto (transform.position.x, () => {
                if (other.GetComponent<BaseEnemy> ().isDie) { return; }
                other.GetComponent<Animator> ().SetInteger ("State", 8);
                // After the walk, the side comes from world x: entrants right of x = 0 go to
                // target, the rest to target2.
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

        // In the walking paths this runs as soon as Goto returns, whatever the callback later
        // does.
        if (other.CompareTag ("Dog") || other.CompareTag ("Soldier") || other.CompareTag ("Boss") || other.CompareTag ("PoliceMan")) {
            other.GetComponent<BaseEnemy> ().UnWaitForce ();
        } else if (other.CompareTag ("Player")) {
            other.GetComponent<Character> ().UnWaitForce ();
        }

    }

    public void Jump (Collider2D other, Direction dir = Direction.Left) {
        SoundManager.Instance.PlaySound ("srings_jump", 1);
        var rb = other.GetComponent<Rigidbody2D> ();
        // Left selects target and Right selects target2; the body's velocity is replaced outright,
        // and gravity scale 1 is used regardless of the body's own.
        var velocityToHit = StartVelocityForTime (other.transform.position, dir == Direction.Left ? target : target2, 1f, 1);

        // Facing follows the target the character is sent toward.
        other.transform.localScale = (dir == Direction.Left ? target : target2).x < other.transform.position.x ? new Vector3 (1, 1, 1) : new Vector3 (-1, 1, 1);
        rb.velocity = velocityToHit;
    }

    /// <summary>
    /// Sets animator State 2 and removes the object 1.2 s later.
    /// </summary>
    public override void Destroy () {
        animator.SetInteger ("State", 2);
        Destroy (gameObject, 1.2f);
    }
}
