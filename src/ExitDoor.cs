/*
 * A door that sends a player touching its trigger to Character.GotoDoor with the door's transform.
 * It plays open or close animations and returns the clip length in seconds.
 */
using UnityEngine;

public class ExitDoor : MonoBehaviour
{

    public SpriteRenderer[] sp;

    Animation anim;

    private void Awake()
    {
        anim = GetComponent<Animation>();
    }
    

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            other.GetComponent<Character>().GotoDoor(this.transform);
        }
    }

    public float OpenDoor()
    {
        anim.Play();


        return anim.clip.length;
    }

    public float CloseDoor()
    {
        anim.Play("Door_Close");

        return anim.GetClip("Door_Close").length;
    }
}
