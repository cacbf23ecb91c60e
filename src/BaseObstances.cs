using System;
using UnityEngine;

/// <summary>
/// Base of the level's obstacles. Its trigger kills a Player, a Dog or a Soldier; subclasses add
/// their own rules on top or replace it.
/// </summary>
public class BaseObstances : MonoBehaviour
{
    [HideInInspector]
    public Collider2D col;
    [HideInInspector]
    public Animator animator;
    /// <summary>
    /// A level may set a piece unarmed; the subclasses that check it arm it themselves.
    /// </summary>
    public bool isAttack = true;
    [HideInInspector]
    public ObstanceType obstanceType;

    public virtual void Awake()
    {
        col = GetComponent<Collider2D>();
        animator = GetComponent<Animator>();
        // Works out obstanceType from the runtime class name, as BaseEnemy does; a class with no
        // matching member keeps None.
        Enum.TryParse<ObstanceType>(this.GetType().ToString(), out obstanceType);
    }

    public virtual void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag(TagData.Player))
        {
            other.GetComponent<Character>().Die(obstanceType);
        }
        else if (other.CompareTag(TagData.Dog) || other.CompareTag(TagData.Soldier))
        {
            other.GetComponent<BaseEnemy>().Die(obstanceType, transform);
        }
    }

    public virtual void OnTriggerExit2D(Collider2D other)
    {
    }

    public virtual void Destroy()
    {
        Destroy(gameObject);
    }
}
