/*
 * Behaves in two modes. While unarmed, it halts the player through SetDir(MoveDir.Auto, 0, 0) and
 * destroys water. While armed, it kills enemies and the player and destroys several pickups and
 * objects. Water reaching armed lava turns the lava into a disarmed wall-layer chipboard with its
 * own animation and sound.
 */
using UnityEngine;

public class LavaPit : BaseObstances
{
    public override void OnTriggerEnter2D(Collider2D other)
    {
        if(!isAttack)
        {
            if (other.CompareTag(TagData.Player))
            {
                // In the unarmed mode the player is only redirected, not killed.
                other.GetComponent<Character>().SetDir(MoveDir.Auto, 0, 0);
            }
            else if(other.CompareTag(TagData.Water))
            {
                other.GetComponent<Water>().Destroy();
            }
        }
        else
        {
            if (other.CompareTag(TagData.Dog) || other.CompareTag(TagData.Soldier) || other.CompareTag(TagData.Boss) || other.CompareTag(TagData.PoliceMan))
            {
                other.GetComponent<BaseEnemy>().Die(obstanceType, transform);
            }
            else if (other.CompareTag(TagData.Player))
            {
                other.GetComponent<Character>().Die(obstanceType);
            }
            else if (other.CompareTag(TagData.Water))
            {
                // Once retagged as Chipboard and disarmed, later contacts take the unarmed branch,
                // and obstacles that arm on chipboard contact, such as ElectricBaton or GunFire,
                // react to this lava.
                gameObject.layer = LayerMask.NameToLayer(LayerData.Wall);
                gameObject.tag = TagData.Chipboard;
                isAttack = false;
                other.GetComponent<Water>().Destroy();
                GetComponent<Animation>().Play("Lava_Change");
                SoundManager.Instance.PlaySound("lava_destroy", 1, 0.3f);
            }
            else if (other.CompareTag(TagData.Bouns))
            {
                other.GetComponent<GoldTreasury>().Destroy();
            }
            else if (other.CompareTag(TagData.Springs))
            {
                other.GetComponent<Springs>().Destroy();
            }
            else if (other.CompareTag(TagData.Bone))
            {
                other.GetComponent<Bone>().Destroy();
            }
            else if (other.CompareTag(TagData.Dumbbell))
            {
                other.GetComponent<Dumbbell>().Destroy();
            }
            else if (other.CompareTag(TagData.Balloons))
            {
                // Balloons and bombs are removed after 1 s directly rather than through their own
                // Destroy.
                Destroy(other.gameObject,1f);
            }
            else if (other.CompareTag(TagData.Bomb))
            {
                Destroy(other.gameObject, 1f);
            }
            else if (other.CompareTag(TagData.Obstances))
            {
                // Among Obstances-tagged objects, only those carrying GunFire are affected; others
                // pass through untouched.
                if (other.GetComponent<GunFire>() != null)
                {
                    other.GetComponent<GunFire>().Destroy();
                }
            }
        }
    }
}
