/*
 * A projectile that kills a Dog, or a Soldier when isShootSolider is set, or the player, and then
 * removes itself on the first such hit.
 */
using UnityEngine;

public class Bullet : BaseObstances
{
    public bool isShootSolider;
    public bool autoSpawn;
    public override void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Dog") || (isShootSolider&& other.CompareTag("Soldier")) )
        {

            other.GetComponent<BaseEnemy>().Die(obstanceType, transform);
            Destroy();
        }

        if (other.CompareTag("Player"))
        {
            // An invisible player is passed through: it is not killed and the bullet stays alive.
            if (other.GetComponent<Character>().isInvisible)
                return;
            other.GetComponent<Character>().Die(obstanceType);

            Destroy();
        }
    }
    public override void Destroy()
    {
        Object.Destroy(gameObject);
    }
}
