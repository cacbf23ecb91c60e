/*
 * A breakable container that opens when touched by an object on either of two layers. Its sprites
 * hide at once, an effect object is switched on, and the cage is removed half a second later.
 */
using UnityEngine;

public class Cage : MonoBehaviour
{
    public GameObject fxDes;
    private bool isDestroy;
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.layer == 8 || other.gameObject.layer == 9)
        {
            // Objects named "Right" or "Left" on those layers are excluded, so they never break
            // the cage.
            if (other.gameObject.name != "Right" && other.gameObject.name != "Left")
            {
                Destroy();
            }
        }
    }
    public void Destroy()
    {
        // The flag stops repeated sound and effect when several colliders touch in the same
        // moment.
        if (isDestroy)
        {
            return;
        }
        isDestroy = true;
        SoundManager.Instance.PlaySound("cage_destroy");

        SpriteRenderer[] sprites = GetComponentsInChildren<SpriteRenderer>();
        foreach (var item in sprites)
        {
            item.enabled = false;
        }
        fxDes.gameObject.SetActive(true);
        Destroy(gameObject, 0.5f);
    }
}
