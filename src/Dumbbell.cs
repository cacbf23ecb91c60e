/*
 * Acts as a falling weight: it plays a sound on striking ground-layer colliders and, while armed
 * and not resting on ground, kills any dog, soldier, boss, police-man or player it touches and
 * destroys touched balloons. IsEnable gates the damage by casting three rays down against the
 * "Ground" mask, and Destroy switches the animator and removes the object 1.2 s later.
 */
using DG.Tweening;
using UnityEngine;

public class Dumbbell : BaseObstances
{
    private void OnCollisionEnter2D(Collision2D other)
    {
        if(other.gameObject.layer == LayerMask.NameToLayer(LayerData.Ground))
        {
            SoundManager.Instance.PlaySound("dumbbell");
        }
    }
    public override void OnTriggerEnter2D(Collider2D other)
    {
        // Damage needs both the inherited isAttack flag and IsEnable, so a dumbbell already lying
        // on ground is harmless to anything that walks into it.
        if (!isAttack || !IsEnable()) { return; }
        if (other.CompareTag(TagData.Dog) || other.CompareTag(TagData.Soldier) || other.CompareTag(TagData.Boss))
        {
            SoundManager.Instance.PlaySound("dumbbell_atk");
            other.GetComponent<BaseEnemy>().Die(obstanceType, transform);
        }
        else if (other.CompareTag(TagData.Player))
        {
			SoundManager.Instance.PlaySound("dumbbell_atk");
			other.GetComponent<Character>().Die(obstanceType);
        }
        else if (other.CompareTag(TagData.PoliceMan))
        {
            SoundManager.Instance.PlaySound("dumbbell_atk");
            other.GetComponent<BaseEnemy>().Die(obstanceType, transform);
        }
        if (other.CompareTag(TagData.Balloons))
        {
            other.GetComponent<BaseObstances>().Destroy();
        }
    }

    public bool IsEnable()
    {
        // The x offset is half the collider width minus 0.1, which keeps the two edge rays just
        // inside the sides; the third ray runs from the centre, and each reaches 1 unit.
        RaycastHit2D rayFoot = Physics2D.Raycast((Vector2)transform.position + new Vector2(col.bounds.size.x / 2 - 0.1f, 0), new Vector2(0, -col.bounds.size.y / 2 - 0.025f), 1f, LayerMask.GetMask("Ground"));
        RaycastHit2D rayFoot1 = Physics2D.Raycast((Vector2)transform.position - new Vector2(col.bounds.size.x / 2 - 0.1f, 0), new Vector2(0, -col.bounds.size.y / 2 - 0.025f), 1f, LayerMask.GetMask("Ground"));
        RaycastHit2D rayFoot2 = Physics2D.Raycast((Vector2)transform.position, new Vector2(0, -col.bounds.size.y / 2 - 0.025f), 1f, LayerMask.GetMask("Ground"));
        // Returns true only when all three rays miss, so a single ground hit under either edge or
        // the middle disables damage.
        return (rayFoot.collider == null && rayFoot1.collider == null) && rayFoot2.collider == null;
    }
    public override void Destroy()
    {
        animator.SetInteger("State", 2);
        // The 1.2 s delay leaves time for animator state 2 to play before the object is removed.
        Destroy(gameObject,1.2f);
    }
    public override void OnTriggerExit2D(Collider2D other)
    {
        base.OnTriggerExit2D(other);
    }
}
