/*
 * A water object destroyed by any layer-8 contact. Destroying it shows its effect, hides its
 * sprite, cuts each Rope2D whose target is this object, and removes it after one second.
 */
using UnityEngine;

public class Water : BaseObstances {

    public GameObject fxDestroy;

    public override void OnTriggerEnter2D (Collider2D other) {
        if (other.gameObject.layer == 8) {
            Destroy ();
        }
    }

    public override void Destroy () {
        fxDestroy.SetActive (true);
        SoundManager.Instance.PlaySound ("water_destroy", 1);
        GetComponentInChildren<SpriteRenderer> ().enabled = false;
        Rope2D[] objs = FindObjectsOfType<Rope2D> ();
        foreach (var l in objs) {
            if (l.target == transform) {
                l.Cutting ();
            }
        }
        Destroy (gameObject, 1f);
    }
}
