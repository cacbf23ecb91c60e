/*
 * Gives a ground-standing check and a timed self-removal to a pickup that Dog reads through
 * isDisable and IsEnable. The empty trigger override means touching a Bone does nothing by itself.
 */
using UnityEngine;

public class Bone : BaseObstances
{
    public bool isDisable;
    public override void OnTriggerEnter2D(Collider2D other)
    {

    }
    /// <summary>
    /// Casts three 1.5-unit rays downward against "Ground", from 0.1 inside each edge and from the
    /// centre. It returns true if any of them hits.
    /// </summary>
    public bool IsEnable()
    {
        RaycastHit2D rayFoot = Physics2D.Raycast(transform.position + new Vector3(this.col.bounds.size.x / 2 - 0.1f, 0), new Vector2(0, -this.col.bounds.size.y), 1.5f, LayerMask.GetMask("Ground"));
        RaycastHit2D rayFoot1 = Physics2D.Raycast(transform.position - new Vector3(this.col.bounds.size.x / 2 - 0.1f, 0), new Vector2(0, -this.col.bounds.size.y), 1.5f, LayerMask.GetMask("Ground"));
        RaycastHit2D rayFoot2 = Physics2D.Raycast(transform.position, new Vector2(0, -this.col.bounds.size.y), 1.5f, LayerMask.GetMask("Ground"));
        return (rayFoot.collider != null || rayFoot1.collider != null || rayFoot2.collider != null);
    }
    public override void Destroy()
    {
        // The flag is set before the delayed destroy, so for those 1.2 s a dog already skips the
        // bone.
        isDisable = true;
        animator.SetInteger("State", 2);
        Object.Destroy(gameObject, 1.2f);
    }
}
