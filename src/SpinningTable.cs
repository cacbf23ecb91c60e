/*
 * Overrides the base trigger handler with an empty one, ignoring contacts.
 */
using UnityEngine;

public class SpinningTable : BaseObstances {
    public override void OnTriggerEnter2D (Collider2D other) {

    }
}
