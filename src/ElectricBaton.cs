/*
 * Starts unarmed and is armed by the first chipboard-tagged contact; once armed, it kills dogs,
 * soldiers, bosses or the player it touches, up to numofEffect kills.
 */
using DG.Tweening;
using UnityEngine;

public class ElectricBaton : BaseObstances
{
	/// <summary>
	/// Counts down once per kill; at 0, later contacts are ignored, so the default of 2 allows
	/// exactly two kills.
	/// </summary>
	public int numofEffect = 2;
    public override void OnTriggerEnter2D(Collider2D other)
    {
        if (!isAttack)
        {
            if(other.CompareTag(TagData.Chipboard))
            {
                isAttack= true;
                // Returning here means the arming contact itself never deals damage.
                return;
            }
        }
        else
        {
            if (numofEffect > 0)
            {
                if (other.CompareTag(TagData.Dog) || other.CompareTag(TagData.Soldier) || other.CompareTag(TagData.Boss))
                {
                    numofEffect--;
                    other.GetComponent<BaseEnemy>().Die(obstanceType, transform);
                }
                else if (other.CompareTag(TagData.Player))
                {
                    numofEffect--;
                    other.GetComponent<Character>().Die(obstanceType);
                }
            }
        }
    }
}
