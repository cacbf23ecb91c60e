/*
 * Handles a skin-gift pickup. On the first chipboard contact it waits 1 s and sets
 * GameManager.isgiftSkin. It then disables its BoxCollider2D and gravity, reveals the Gift child,
 * shrinks the Sprite child, and tweens the object to world position (2.4, 7.15) over 1 s.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkinChar : BaseObstances
{
	public int TShirt = -1;
	public int Shoes = -1;
	public int Hair = -1;
	public int Earing = -1;
	public int Bag = -1;

	bool isGot;

	public override void OnTriggerEnter2D(Collider2D other)
	{
		// isGot makes the sequence start only once per object.
		if(other.CompareTag(TagData.Chipboard) && !isGot)
        {
			isGot = true;
			StartCoroutine(waitaniGetSkin());
        }
    }
	IEnumerator waitaniGetSkin()
    {
		yield return new WaitForSeconds(1f);
		GameManager.Instance.isgiftSkin = true;
		// The collider and gravity are switched off so physics does not fight the position tween.
		GetComponent<BoxCollider2D>().enabled = false;
		GetComponent<Rigidbody2D>().gravityScale = 0;
		anigiftIn();
	}
    void anigiftIn()
    {
        transform.Find("Gift").gameObject.SetActive(true);
		Tweener tweenMove = transform.DOMove(new Vector3(2.4f, 7.15f), 1f).SetEase(Ease.InOutQuart);
        transform.Find("Sprite").DOScale(new Vector3(0, 0, 0), 0.6f);
        transform.Find("Gift").DOScale(new Vector3(0.8f, 0.8f, 1), 0.3f);
		tweenMove.OnComplete(()=> {
			// After the move completes, the tween is killed and anigiftOut starts, which only
			// waits 1 s.
			tweenMove.Kill();
			StartCoroutine(anigiftOut());
        });
    }
	IEnumerator anigiftOut()
	{
		yield return new WaitForSeconds(1);
	}
}
