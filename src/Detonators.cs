/*
 * A plunger that sets off a linked Bomb. The player must touch it while it stands on ground and
 * while isAttack is still true.
 */
using UnityEngine;

public class Detonators : BaseObstances
{
    public Bomb bomb;
    public override void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player") && IsEnable() && isAttack)
        {
            // Character.OnDetonators runs as a coroutine with two callbacks. The first explodes
            // the bomb and clears isAttack, so the detonator only works once. The second plays
            // this object's Animation.
            StartCoroutine(other.GetComponent<Character>().OnDetonators(transform, () =>
            {
                bomb.Explode();

                isAttack = false;
            }, () =>
            {
                GetComponent<Animation>().Play();
            }));
        }
    }
    /// <summary>
    /// Casts three 1-unit downward rays against "Ground", from both collider edges and the centre.
    /// Only the ray direction comes from the size.
    /// </summary>
    public bool IsEnable()
    {
        RaycastHit2D rayFoot = Physics2D.Raycast(transform.position + new Vector3(col.bounds.size.x / 2, 0), new Vector2(0, -(col.bounds.size.y / 2) - 0.025f), 1f, LayerMask.GetMask("Ground"));
        RaycastHit2D rayFoot1 = Physics2D.Raycast(transform.position - new Vector3(col.bounds.size.x / 2, 0), new Vector2(0, -(col.bounds.size.y / 2) - 0.025f), 1f, LayerMask.GetMask("Ground"));
        RaycastHit2D rayFoot2 = Physics2D.Raycast(transform.position, new Vector2(0, -(col.bounds.size.y / 2) - 0.025f), 1f, LayerMask.GetMask("Ground"));
        return (rayFoot.collider != null || rayFoot1.collider != null || rayFoot2.collider != null);
    }
}
