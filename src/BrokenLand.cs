/*
 * Breakable ground that redirects a grounded player to one unit past its chosen edge. It also
 * calls CheckUnForce on grounded enemies. Destroy plays its Animation and sound, then removes the
 * object once the clip has ended.
 */
using UnityEngine;

public class BrokenLand : BaseObstances
{
    private bool isDestroy;
    public bool isCheckCharrDir = true;
    public MoveDir charMoveDir;
    public override void OnTriggerEnter2D(Collider2D other)
    {
        // When isCheckCharrDir is false, every trigger is ignored, for the player and enemies
        // alike.
        if (!isCheckCharrDir)
            return;
        if (other.CompareTag("Player"))
        {
            // The redirect only happens if the character reports standing on this object. Brushing
            // its side does nothing.
            if (!other.GetComponent<Character>().CheckGround(gameObject))
            {
                return;
            }
            // Target x is 1 past the edge: centre minus or plus half width plus 1. Width 2 at x 0
            // gives -2 or 2.
            other.GetComponent<Character>().SetDir(charMoveDir, transform.position.x + (charMoveDir == MoveDir.Left ? (-(GetComponent<Collider2D>().bounds.size.x / 2 + 1f)) : (GetComponent<Collider2D>().bounds.size.x / 2 + 1f)), 0.05f);

        }
        else if (other.CompareTag("Dog") || other.CompareTag("Soldier") || other.CompareTag("Boss") || other.CompareTag("PoliceMan"))
        {
            // Only these four enemy tags are handled. GetComponent must find a BaseEnemy on each
            // of them.
            if (other.GetComponent<BaseEnemy>().CheckGround(gameObject))
            {
                other.GetComponent<BaseEnemy>().CheckUnForce();
            }

        }
    }
    public override void Destroy()
    {
        // The flag and the disabled collider make repeat calls harmless, and no new triggers
        // arrive during the animation.
        if (isDestroy)
            return;
        col.enabled = false;
        isDestroy = true;
        Animation ani = GetComponent<Animation>();
        ani.Play();
        SoundManager.Instance.PlaySound("land_destroy");
        // With a 0.5 s clip the object is removed 1.5 s after Destroy.
        Object.Destroy(gameObject, ani.clip.length + 1);
    }
}
