/*
 * A platform that, like BrokenLand, redirects a grounded player past one edge. It applies the
 * redirect once per entry and re-arms it when the player leaves.
 */
using UnityEngine;

public class Chipboard : BaseObstances
{
    public bool isCheckCharrDir = true;
    public MoveDir charMoveDir;
    /// <summary>
    /// This latch is set false on entry and true again in OnTriggerExit2D, so a player staying
    /// inside gets one SetDir.
    /// </summary>
    private bool isSetDir = true;
    public override void OnTriggerEnter2D(Collider2D other)
    {
        if (!isCheckCharrDir)
            return;
        if (other.CompareTag("Player") && isSetDir)
        {
            // The latch clears before the ground check. A player entering while not standing on
            // the board gets no redirect until leaving and re-entering.
            isSetDir = false;
            if (!other.GetComponent<Character>().CheckGround(gameObject))
            {
                return;
            }
            other.GetComponent<Character>().SetDir(charMoveDir, transform.position.x + (charMoveDir == MoveDir.Left ? (-(GetComponent<Collider2D>().bounds.size.x / 2 + 1f)) : (GetComponent<Collider2D>().bounds.size.x / 2 + 1f)), 0.05f);
        }
        else if (other.CompareTag("Dog") || other.CompareTag("Soldier") || other.CompareTag("Boss") || other.CompareTag("PoliceMan"))
        {
            // Enemies must be standing on the board for CheckUnForce to be called.
            if (!other.GetComponent<BaseEnemy>().CheckGround(gameObject))
            {
                return;
            }
            other.GetComponent<BaseEnemy>().CheckUnForce();
        }
    }

    public override void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
            isSetDir = true;
    }
    /// <summary>
    /// Lets other code move the board to another physics layer, which changes what it collides
    /// with.
    /// </summary>
    public void SetLayer(int layer)
    {
        gameObject.layer = layer;
    }
}
