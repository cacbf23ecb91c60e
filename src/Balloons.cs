/*
 * Overrides the obstacle trigger handler with an empty body, ignoring overlaps.
 */
using UnityEngine;

public class Balloons : BaseObstances
{
    public override void OnTriggerEnter2D(Collider2D other)
    {
    }
}
