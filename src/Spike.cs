/*
 * Runs the base trigger handling, then kills any boss or police-man it touches, passing the spike
 * as the killer.
 */
using UnityEngine;

public class Spike : BaseObstances
{
    public override void OnTriggerEnter2D(Collider2D other)
    {
        base.OnTriggerEnter2D(other);
        if (other.CompareTag(TagData.Boss))
        {
            other.GetComponent<BaseEnemy>().Die(obstanceType, transform);
        }
        else if (other.CompareTag(TagData.PoliceMan))
        {
            other.GetComponent<BaseEnemy>().Die(obstanceType, transform);
        }
    }
}
