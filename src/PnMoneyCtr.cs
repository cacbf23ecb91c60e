/*
 * Shows the gold and crystal totals from GameData and plays a coin-flight effect toward their
 * icons. Button clicks are passed on to the goldClick and crystalClick actions, which the owner
 * assigns. The texts refresh only when updateMoney is called.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PnMoneyCtr : MonoBehaviour
{
    public Text txtGold;
    public Text txtCrystal;
    public System.Action goldClick;
    public System.Action crystalClick;
    [SerializeField]
    private Button btgold;
    [SerializeField]
    private Button btcrystal;

    public Image iconCrystal;
    public Image iconGold;
    public List<Image> fx;

    void Start()
    {
        this.btgold.onClick.AddListener(() =>
        {
            this.goldClick?.Invoke();
        });

        this.btcrystal.onClick.AddListener(() =>
        {
            this.crystalClick?.Invoke();
        });
        updateMoney();
    }

    void Update()
    {

    }

    public void updateMoney()
    {
        txtGold.text = GameManager.Instance.gameData.gold.ToString("n0");
        // n0 adds group separators and no decimals, so 12345 shows as 12,345 in an English
        // culture.
        txtCrystal.text = GameManager.Instance.gameData.crystal.ToString("n0");
    }

    public IEnumerator ShowFxAddMoney(Vector2 start, int value, bool isGold)
    {
        if (value == 0)
            yield break;

        // count1 counts icons launched and count2 walks the pool. value is clamped to 1 through 10
        // icons, so 25 launches 10 and a negative value launches 1.
        var count1 = 0;
        var count2 = 0;

        // Reuses inactive icons from fx in order. When an icon is busy or the list runs out, a
        // copy is added to the list instead, so the pool grows as needed.
        while (count1 < Mathf.Clamp(value, 1, 10))
        {
            if (count2 < fx.Count && !fx[count2].gameObject.activeSelf)
            {
                count1++;
                fx[count2].sprite = isGold ? iconGold.sprite : iconCrystal.sprite;
                fx[count2].transform.position = start;
                fx[count2].gameObject.SetActive(true);

                float distance = Vector2.Distance(start, isGold ? iconGold.transform.position : iconCrystal.transform.position);

                // Copying the index gives each completion callback its own icon, since count2
                // keeps changing.
                int c = count2;
                // Flight time is distance over 5, so every icon travels at the same speed.
                // Launches are 0.1 seconds apart.
                fx[count2].transform.DOMove(isGold ? iconGold.transform.position : iconCrystal.transform.position, distance / 5).OnComplete(() =>
               {
                   fx[c].gameObject.SetActive(false);
               });

                yield return new WaitForSeconds(0.1f);
            }
            else
            {
                if (count1 < Mathf.Clamp(value, 1, 10))
                {
                    count1++;
                    // New icons are cloned from fx[0] under the same parent, so the list must hold
                    // at least one icon.
                    Image o = Instantiate(fx[0], fx[0].transform.parent);
                    o.gameObject.SetActive(false);
                    o.sprite = isGold ? iconGold.sprite : iconCrystal.sprite;
                    o.transform.position = start;
                    o.gameObject.SetActive(true);
                    var distance = Vector2.Distance(start, isGold ? iconGold.transform.position : iconCrystal.transform.position);

                    o.transform.DOMove(isGold ? iconGold.transform.position : iconCrystal.transform.position, distance / 5).OnComplete(() =>
                    {
                        o.gameObject.SetActive(false);
                    });

                    fx.Add(o);

                    yield return new WaitForSeconds(0.1f);
                }
            }

            count2++;
        }
    }

    public void showPlus(bool isShow)
    {
        // Each button needs a child named plus.
        btgold.transform.Find("plus").gameObject.SetActive(isShow);
        btcrystal.transform.Find("plus").gameObject.SetActive(isShow);
    }
}
