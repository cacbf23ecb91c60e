/*
 * Shows a reward popup after a win that picks one random unowned, non-gem skin item, previews it
 * on the character and lets the player claim it by watching a rewarded ad or skip it. Show stores
 * the win results, Start bumps a saved roll counter, rolls the item into skinType and skinId, and
 * starts a coroutine that previews it and later reveals the Next button. Both the claim path and
 * the Next path end by hiding this popup and opening PopupWin with the stored time, gold and gem
 * values. The saved counter widens the pool over time, from shirts only up to every category.
 */
using DG.Tweening;
using Quest;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using selnero;
using selnero.sdk;

public class PopupGiftSkin : SingletonPopup<PopupGiftSkin>
{
    public Button btX2, btNext;
    public ChangeClothes girl;
    public GameObject waiting;
    public Text txtTitle;
    /// <summary>
    /// Win results captured by Show and passed on unchanged to PopupWin when this popup closes.
    /// </summary>
    int timep, goldv, gemv;
    /// <summary>
    /// Result of randomSkin, read later by changeSkinGirl for the preview and by the reward
    /// callback to unlock and equip the item.
    /// </summary>
    int skinType, skinId;
    // Start is called before the first frame update
    void Start()
    {
        // Start runs once per component instance, so listeners are added, the counter is bumped
        // and the item is rolled once per instance.
        btX2.onClick.AddListener(onclickx2);
        btNext.onClick.AddListener(onclickNext);

        btNext.interactable = true;
        btNext.gameObject.SetActive(false);
        // With a rewarded ad ready, Next appears after 2.5 seconds; otherwise it appears almost at
        // once so the player is not left without a way out.
        var WaitTime = 2.5f;
        if (!AdsHelper.Instance.isGift4Show())
        {
            WaitTime = 0.05f;
        }
        else
        {
            btNext.gameObject.SetActive(false);
            btX2.gameObject.SetActive(true);
            btX2.interactable = true;
        }

        // The counter is written before randomSkin runs, so the first roll reads 1 and falls in
        // the shirts-only tier.
        var count = PlayerPrefs.GetInt("key_count_ran_skin",0);
        count++;
        PlayerPrefs.SetInt("key_count_ran_skin", count);
        randomSkin();

        StartCoroutine(waitShowbtNext(WaitTime));
        AdsHelper.Instance.hideBanner(0);
    }

    // Update is called once per frame
    void Update()
    {

    }
    void OnDisable()
    {
        AdsHelper.Instance.hideBanner(1);
    }

    /// <summary>
    /// Values must be stored before base.Show, because closing this popup later forwards them to
    /// PopupWin.
    /// </summary>
    public void Show(int timeplay, int goldrcv, int gemrcv)
    {
        timep = timeplay;
        goldv = goldrcv;
        gemv = gemrcv;
        base.Show();
    }
    IEnumerator waitShowbtNext(float twait)
    {
        // The preview is applied after a short yield rather than directly in Start; Next is
        // revealed only after the further delay.
        yield return new WaitForSeconds(0.01f);
        changeSkinGirl();
        yield return new WaitForSeconds(twait);
        btNext.gameObject.SetActive(true);
    }
    void randomSkin()
    {
        // One candidate list per category, holding the ids of items with status 0 whose typeBuy is
        // not gem.
        List<int> listshirt = new List<int>();
        List<int> listHair = new List<int>();
        List<int> listshoes = new List<int>();
        List<int> listbags = new List<int>();
        List<int> listEar = new List<int>();
        for (int i = 0; i < GameManager.Instance.skinData.listShirts.Count; i++)
        {
            if (GameManager.Instance.skinData.listShirts[i].status == 0 && GameManager.Instance.skinData.listShirts[i].typeBuy != TypeBuySKin.gem)
            {
                listshirt.Add(GameManager.Instance.skinData.listShirts[i].id);
            }
        }
        for (int i = 0; i < GameManager.Instance.skinData.listHair.Count; i++)
        {
            if (GameManager.Instance.skinData.listHair[i].status == 0 && GameManager.Instance.skinData.listHair[i].typeBuy != TypeBuySKin.gem)
            {
                listHair.Add(GameManager.Instance.skinData.listHair[i].id);
            }
        }
        for (int i = 0; i < GameManager.Instance.skinData.listShoes.Count; i++)
        {
            if (GameManager.Instance.skinData.listShoes[i].status == 0 && GameManager.Instance.skinData.listShoes[i].typeBuy != TypeBuySKin.gem)
            {
                listshoes.Add(GameManager.Instance.skinData.listShoes[i].id);
            }
        }
        for (int i = 0; i < GameManager.Instance.skinData.listBags.Count; i++)
        {
            if (GameManager.Instance.skinData.listBags[i].status == 0 && GameManager.Instance.skinData.listBags[i].typeBuy != TypeBuySKin.gem)
            {
                listbags.Add(GameManager.Instance.skinData.listBags[i].id);
            }
        }
        for (int i = 0; i < GameManager.Instance.skinData.listEarRings.Count; i++)
        {
            if (GameManager.Instance.skinData.listEarRings[i].status == 0 && GameManager.Instance.skinData.listEarRings[i].typeBuy != TypeBuySKin.gem)
            {
                listEar.Add(GameManager.Instance.skinData.listEarRings[i].id);
            }
        }

        // The pool size decides which categories can be drawn, in the fixed order shirt, hair,
        // shoes, bag, earring. Below 5 rolls it is shirts only, below 15 shirts and hair, below 25
        // it adds shoes, and after that all five. An empty tier falls through to the next
        // condition, so with no shirts and a count of 3 the pool is shirts plus hair.
        int countAll = listshirt.Count + listHair.Count + listshoes.Count + listbags.Count + listEar.Count;
        var countKey = PlayerPrefs.GetInt("key_count_ran_skin",0);
        if (countKey < 5 && listshirt.Count > 0)
        {
            countAll = listshirt.Count;
        }
        else if (countKey < 15 && listshirt.Count + listHair.Count > 0)
        {
            countAll = listshirt.Count + listHair.Count;
        }
        else if (countKey < 25 && listshirt.Count + listHair.Count + listshoes.Count > 0)
        {
            countAll = listshirt.Count + listHair.Count + listshoes.Count;
        }

        // Unity's integer Random.Range excludes the upper bound, so the draw lies in 0 to countAll
        // - 1.
        int typerandom = UnityEngine.Random.Range(0, countAll);
        if (typerandom == countAll)
        {
            typerandom = countAll - 1;
        }
        List<int> listdataRan = null;
        int index = 0;
        // The draw is mapped to a category by comparing it with running totals. Example: shirts 3,
        // hair 2, shoes 4 and a count of 7 give a pool of 5; a draw of 3 is at least 3 shirts but
        // below 5, so it picks hair at index 3 - 3 = 0.
        if (typerandom >= (listshirt.Count + listHair.Count + listshoes.Count + listbags.Count))
        {
            skinType = (int)SkinType.Earing;
            index = typerandom - listshirt.Count - listHair.Count - listshoes.Count - listbags.Count;
            listdataRan = listEar;
            txtTitle.text = "NEW EARING !!!";
        }
        else if (typerandom >= (listshirt.Count + listHair.Count + listshoes.Count))
        {
            skinType = (int)SkinType.Bag;
            index = typerandom - listshirt.Count - listHair.Count - listshoes.Count;
            listdataRan = listbags;
            txtTitle.text = "NEW BAG !!!";
        }
        else if (typerandom >= (listshirt.Count + listHair.Count))
        {
            skinType = (int)SkinType.Shoes;
            index = typerandom - listshirt.Count - listHair.Count;
            listdataRan = listshoes;
            txtTitle.text = "NEW SHOES !!!";
        }
        else if (typerandom >= (listshirt.Count))
        {
            skinType = (int)SkinType.Hair;
            index = typerandom - listshirt.Count;
            listdataRan = listHair;
            txtTitle.text = "NEW HAIR !!!";
        }
        else 
        {
            skinType = (int)SkinType.Shirt;
            index = typerandom;
            listdataRan = listshirt;
            txtTitle.text = "NEW SHIRT !!!";
        }
        if (index >= listdataRan.Count || index < 0)
        {
            Debug.Log("mysdk: giftskin out of range type=" + skinType + ", idx=" + index);
        }
        skinId = listdataRan[index];
        Debug.Log("mysdk: giftskin type=" + skinType +", id=" + skinId);
    }
    void changeSkinGirl()
    {
        // Each branch indexes the full category list at skinId - 1, treating ids as 1-based
        // positions in it, and passes as many sprites from spSkin as that slot's setter takes.
        if (skinType == (int)SkinType.Shirt)
        {
            var spskin = GameManager.Instance.skinData.listShirts[skinId - 1].spSkin;
            girl.SetShirt(spskin[0], spskin[1], spskin[2]);
        }
        else if (skinType == (int)SkinType.Hair)
        {
            var spskin = GameManager.Instance.skinData.listHair[skinId - 1].spSkin;
            girl.SetHair(spskin[0], spskin[1]);
        }
        else if (skinType == (int)SkinType.Shoes)
        {
            var spskin = GameManager.Instance.skinData.listShoes[skinId - 1].spSkin;
            girl.SetShoes(spskin[0]);
        }
        else if (skinType == (int)SkinType.Bag)
        {
            var spskin = GameManager.Instance.skinData.listBags[skinId - 1].spSkin;
            girl.SetAccessories(spskin[0]);
        }
        else if (skinType == (int)SkinType.Earing)
        {
            var spskin = GameManager.Instance.skinData.listEarRings[skinId - 1].spSkin;
            girl.SetEarRing(spskin[0]);
        }
    }
    void onclickNext()
    {
        GameManager.Instance.audio.PlaySound("click", 1, 0);
        // Both buttons are disabled first so a second tap during the hide animation cannot trigger
        // another transition.
        btX2.interactable = false;
        btNext.interactable = false;
        Hide(() => {
            SingletonPopup<PopupWin>.Instance.Show(timep, goldv, gemv);
        });
    }
    void onclickx2()
    {
        GameManager.Instance.audio.PlaySound("click", 1, 0);
        Debug.Log("mysdk : clickx2 0");
        StartCoroutine(onShowX2());
        return;
    }
    IEnumerator onShowX2()
    {
        // Polls for a rewarded ad up to two times, one second apart, showing the waiting indicator
        // after the first miss, so the wait is at most about two seconds.
        for (int i = 0; i < 2; i++)
        {
            Debug.Log("mysdk : clickx2 1 : " + i);
            if (AdsHelper.Instance.isGift4Show())
                break;
            if (i == 0)
            {
                waiting.gameObject.SetActive(true);
            }
            yield return new WaitForSeconds(1f);
        }
        Debug.Log("mysdk : clickx2 2");
        waiting.gameObject.SetActive(false);
        // If no ad became ready, the indicator is already hidden and the coroutine ends with
        // nothing claimed.
        if (!AdsHelper.Instance.isGift4Show())
        {
            Debug.Log("mysdk : clickx2 no ads");
            yield break;
        }
        AdsHelper.Instance.showGift(state =>
        {
            // Only a completed reward grants anything: the rolled item is unlocked and equipped, a
            // quest step is counted, and the popup closes into PopupWin as with Next.
            if (state == AD_State.AD_REWARD_OK)
            {
                AdsHelper.Instance.setTimeShowFull();
                GameManager.Instance.gameData.unlockSkin(skinType, skinId);
                GameManager.Instance.gameData.useSkin(skinType, skinId);
                QuestManager.Instance.updateQuest(MissionType.Get_kind_in_play, 1);
                btX2.interactable = false;
                btNext.interactable = false;
                Hide(() => {
                    SingletonPopup<PopupWin>.Instance.Show(timep, goldv, gemv);
                });
            }
        });
        // Logged as soon as the ad is requested, whether or not the reward is earned.
        FIRhelper.logEvent("click_ads_claim_skin");
    }
}
