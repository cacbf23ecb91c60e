/*
 * Arms on its first chipboard contact. After that, a player contact calls setInvisible on that
 * Character, and Update keeps the box on the player's position until setGotoDoor drops the
 * reference.
 */
using DG.Tweening;
using UnityEngine;

public class InvisibleBox : BaseObstances
{
	private Transform character;
	public override void Awake()
	{
		base.Awake();
		// Forces the box to start unarmed, whatever the base Awake set.
		isAttack = false;
	}

	public override void OnTriggerEnter2D(Collider2D other)
	{
		if (!isAttack)
		{
			if (other.CompareTag(TagData.Chipboard))
			{
				isAttack = true;
				return;
			}
		}
		else
		{
            if (other.CompareTag(TagData.Player))
            {
                other.GetComponent<Character>().setInvisible(this, true);
                character = other.transform;
            }
		}
	}

    public void setGotoDoor()
    {
		character = null;
    }
    private void Update()
    {
        if(character != null)
        {
            transform.position = character.position;
        }
    }
}
