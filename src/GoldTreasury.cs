/*
 * A chest that a player opens once on contact, but only while there is ground below it. Opening
 * plays a sound, sets the animator State to 1, awards a bonus and removes the chest after 2
 * seconds. Destroy() sets State 2 instead, and isDie lets only the first path run.
 */
using UnityEngine;

public class GoldTreasury : MonoBehaviour
{
    public GameObject fxDes;

    Animator animator;
    Collider2D col;

    bool isDie;

    void Awake()
    {
        col = GetComponent<Collider2D>();
        animator = GetComponent<Animator>();
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player") && !isDie && IsEnable())
        {
            isDie = true;
            SoundManager.Instance.PlaySound("treasury", 1);
            animator.SetInteger("State", 1);
            GameManager.Instance.AddBouns();
            Destroy(this.gameObject, 2);
        }
    }

    public bool IsEnable()
    {
        // Casts 1.5 units downward on the Ground layer. The vector only sets the direction, not
        // the distance.
        RaycastHit2D rai = Physics2D.Raycast(this.transform.position, new Vector2(0, -col.bounds.size.y), 1.5f, LayerMask.GetMask("Ground"));

        return rai.collider != null;

    }

    public void Destroy()
    {
        if (isDie) return;
        isDie = true;

        animator.SetInteger("State", 2);
        Destroy(this.gameObject, 2);
    }
}
