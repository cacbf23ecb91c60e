/*
 * Shoots a horizontal ray that lengthens each physics step and kills enemies and the player it
 * crosses until a timer runs out. The flow begins when a chipboard or broken-land contact arrives.
 * stateFire then moves from 0 to 2, a coroutine changes it to 1 after 0.2 s, and it becomes -1
 * when the timer ends or stopFire or Destroy run. Only state 0 accepts a trigger, so the gun fires
 * once. FixedUpdate performs the ray hits and shrinks the fill sprite in step with the remaining
 * time.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GunFire : BaseObstances
{
    public GameObject fireFx;
    public SpriteRenderer fill;
    private Transform posFire;
    /// <summary>
    /// Sets both the sign of the x scale and the ray direction: 1 fires along +x, -1 along -x.
    /// </summary>
    public int directFire = 1;
    public float timeFire = 2f;
    private int stateFire ;
    /// <summary>
    /// Grows by 0.2 each firing step while below 30, so from 0.1 it passes 30 after about 150
    /// steps.
    /// </summary>
    private float distanceFire = 0.1f;
    /// <summary>
    /// Keeps the starting value of timeFire, which counts down, so the fill ratio has a fixed
    /// denominator.
    /// </summary>
    private float totalTime;
    public override void Awake()
    {
        base.Awake();
        totalTime = timeFire;
        posFire = transform.Find("Sprite").Find("PointFire");
        transform.localScale = new Vector3(directFire,1,1);
        transform.Find("FireFx").localScale = new Vector3(directFire, 1, 1);
        ParticleSystem.MainModule main = fireFx.GetComponent<ParticleSystem>().main;
        // The particle system lasts 70% of the firing time; with timeFire 2 that is 1.4 s.
        main.duration= totalTime*0.7f;
    }

    IEnumerator waitfire(float delay)
    {
        yield return new WaitForSeconds(delay);
        // The state check prevents a stopFire or Destroy that ran during the delay from being
        // undone.
        if (stateFire == 2)
        {
            stateFire = 1;
            fireFx.SetActive(true);
        }
    }
    private void FixedUpdate()
    {
        if(stateFire == 1)
        {
            if (timeFire > 0)
            {
                // A buffer of 5 means at most five colliders are handled per step.
                RaycastHit2D[] hits = new RaycastHit2D[5];
                Physics2D.RaycastNonAlloc(posFire.position, Vector3.right * directFire, hits, distanceFire); ;
                if(distanceFire < 30f)
                {
                    distanceFire = distanceFire + 0.2f;
                }
                for (int i = 0; i < hits.Length; i++)
                {
                    RaycastHit2D hit = hits[i];
                    if (hit)
                    {
                        if (hit.collider != null)
                        {
                            if (hit.collider.CompareTag(TagData.Soldier) || hit.collider.CompareTag(TagData.Dog) || hit.collider.CompareTag(TagData.Boss))
                            {
                                // The isDie checks stop targets that stay in the ray from having
                                // Die called again on every step.
                                if (!hit.collider.transform.GetComponent<BaseEnemy>().isDie)
                                {
                                    hit.collider.transform.GetComponent<BaseEnemy>().Die(obstanceType, transform);
                                }
                            }
                            else if (hit.collider.CompareTag(TagData.Player))
                            {
                                if (!hit.collider.transform.GetComponent<Character>().isDie)
                                {
                                    hit.collider.transform.GetComponent<Character>().Die(obstanceType);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                stateFire = -1;
                fireFx.SetActive(false);
            }
            // The timer also drops on the step that stops the fire, so it can go below 0; the fill
            // clamps it.
            timeFire = timeFire - Time.fixedDeltaTime;
            // The fill height scales from 2.5 down to 0; with timeFire 1 and totalTime 2 it
            // becomes 1.25.
            fill.size = new Vector2(fill.size.x, 2.5f * (Mathf.Max(timeFire, 0) / totalTime));
        }
    }
    public void stopFire()
    {
        stateFire = -1;
        fireFx.SetActive(false);
    }
    public override void OnTriggerEnter2D(Collider2D other)
    {
        if (stateFire == 0)
        {
            if (other.CompareTag(TagData.Chipboard)||other.CompareTag(TagData.BrokenLand))
            {
                stateFire = 2;
                StartCoroutine(waitfire(0.2f));
            }
        }
    }
    public override void Destroy()
    {
        stopFire();
        animator.SetInteger("State", 2);
        Destroy(gameObject,1.2f);
    }
}
