/*
 * A clamp trap with two states. It arms when a Chipboard or BrokenLand enters its trigger. While
 * armed, the first player or listed enemy that enters or stays inside is killed, the two jaw
 * sprites snap shut, and the state drops back to unarmed. Re-arming needs another Chipboard or
 * BrokenLand entry.
 */
using UnityEngine;
using DG.Tweening;

public class ClampTrap : BaseObstances
{
    /// <summary>
    /// 0 means unarmed and 1 means armed. No other value is assigned.
    /// </summary>
    private int stateTrap;
    public override void OnTriggerEnter2D(Collider2D other)
    {
        if (stateTrap == 0)
        {
            if (other.CompareTag("Chipboard") || other.CompareTag("BrokenLand"))
            {
                stateTrap = 1;
            }
        }
        else if (stateTrap == 1)
        {
            if (other.CompareTag("Player"))
            {
                aniTrap();
                // The player is killed through Character.Die with this trap's obstacle type.
                other.GetComponent<Character>().Die(obstanceType);
                isAttack = true;
                stateTrap = 0;
            }
            else if (other.CompareTag("Dog") || other.CompareTag("Soldier") || other.CompareTag("Boss") || other.CompareTag("PoliceMan"))
            {
                SoundManager.Instance.PlaySound("dumbbell_atk");
                aniTrap();
                // The third argument, -1, is passed as isflipDirDie to the enemy's Die.
                other.GetComponent<BaseEnemy>().Die(obstanceType, transform, -1);
                stateTrap = 0;
            }
        }
    }

    /// <summary>
    /// Stay catches a target that was already inside the trigger when the trap armed, because no
    /// new Enter comes for it.
    /// </summary>
    public void OnTriggerStay2D(Collider2D other)
    {
        if (stateTrap == 1)
        {
            if (other.CompareTag("Player"))
            {
                aniTrap();
                other.GetComponent<Character>().Die(obstanceType);
                stateTrap = 0;
            }
            else if (other.CompareTag("Dog") || other.CompareTag("Soldier") || other.CompareTag("Boss") || other.CompareTag("PoliceMan"))
            {
                SoundManager.Instance.PlaySound("dumbbell_atk");
                aniTrap();
                other.GetComponent<BaseEnemy>().Die(obstanceType, transform, -1);
                stateTrap = 0;
            }
        }
    }
    void aniTrap()
    {
        // Looks up the children by the names "Sprite" and "Sprite1" and rotates them to +80 and
        // -80 degrees over 0.2 s, so those child names are required.
        transform.Find("Sprite").DORotate(new Vector3(0, 0, 80f), 0.2f);
        transform.Find("Sprite1").DORotate(new Vector3(0, 0, -80f), 0.2f);
    }
}
