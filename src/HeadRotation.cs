/*
 * Overrides the trigger handler with an empty body and does not call the base handler.
 */
using UnityEngine;

public class HeadRotation : BaseObstances
{
    public override void OnTriggerEnter2D(Collider2D other)
    {
       
    }
}
