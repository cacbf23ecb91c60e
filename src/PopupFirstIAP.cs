/*
 * Offers a sale bundle of gold, crystal and four skins, with a countdown and a dressed preview
 * character. Show stores the main screen, opens the popup and runs initpop. initpop binds Buy,
 * fills the currency amounts and both prices from the purchase helper, sets four thumbnails and
 * starts a coroutine that dresses the preview. Each frame, Update counts down 24 hours from a
 * start time saved once in PlayerPrefs. A successful purchase sets "is_buy_first", unlocks and
 * equips the four skins, calls setStartTimeNoAds, refreshes the main screen and hides the popup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using selnero.sdk;
using DG.Tweening;


public class PopupFirstIAP : SingletonPopup<PopupFirstIAP>
{
    public Button btClose;
    public Button btBuy;
    public ChangeClothes girl;

    /// <summary>
    /// Indices into the matching skinData lists. The same four indices drive the thumbnails, the
    /// preview and the unlock, so each entry must exist in its list.
    /// </summary>
    public int idxShirt = 2;

    public int idxHair = 3;

    public int idxShoes = 4;

    public int idxEarRings = 5;

    public Text timeleft;
    public Transform groupSkin;
    public Text txtMoney;
    public Text txtDiamond;
    public Text txtOldPrice;
    public Text txtnewPrice;

    /// <summary>
    /// Set by Show. It must be non-null when a purchase succeeds, because the purchase callback
    /// calls it directly.
    /// </summary>
    private MainScreen scr;

    void Start()
    {
        btClose.onClick.AddListener(() => {
            GameManager.Instance.audio.PlaySound("click");
            OnCloseClick();
        });
    }

    // Update is called once per frame
    void Update()
    {
        // The first update ever stores the current time in seconds. The key then persists, so the
        // countdown continues across sessions instead of restarting.
        if (!PlayerPrefs.HasKey("mem_time_first_iap"))
        {
            long timenow = SdkUtil.systemCurrentMiliseconds()/1000;
            PlayerPrefs.SetInt("mem_time_first_iap", (int)timenow);
        }
        var timestart = PlayerPrefs.GetInt("mem_time_first_iap");
        long timenow1 = SdkUtil.systemCurrentMiliseconds() / 1000;
        long timetotime = timenow1 - timestart;
        // 86400 seconds is 24 hours; for example, 3600 seconds after the stored time leaves 82800
        // to format.
        int totalsecond = 86400 - (int)timetotime;
        timeleft.text = SdkUtil.int2TimeString(totalsecond); ;
    }

    public void Show(MainScreen _scr)
    {
        scr = _scr;
        Show();
        initpop();
    }

    private void initpop()
    {
        btBuy.onClick.RemoveAllListeners();
        btBuy.onClick.AddListener(() =>
        {
            onclickBuy(true);
        });
        // Both amounts come from the "firstiapsale" package's reward and are formatted with group
        // separators by "n0", e.g. 50000 shows as 50,000 under an en-US culture.
        txtMoney.text = InappHelper.Instance.listCurr.listWithId["firstiapsale"].rcv.getGold().ToString("n0");
        txtDiamond.text = InappHelper.Instance.listCurr.listWithId["firstiapsale"].rcv.getCrystal().ToString("n0");
        // The old price uses the "firstiap" product and the new price "firstiapsale", so the two
        // shown prices form the discount.
        txtOldPrice.text = InappHelper.Instance.getPrice("firstiap");
        txtnewPrice.text = InappHelper.Instance.getPrice("firstiapsale");
        // Children 0 to 3 of groupSkin hold the shirt, hair, shoes and earrings thumbnails, and
        // each needs a child named "Image".
        groupSkin.GetChild(0).Find("Image").GetComponent<Image>().sprite = GameManager.Instance.skinData.listShirts[idxShirt].Spritehumbnail;
        groupSkin.GetChild(1).Find("Image").GetComponent<Image>().sprite = GameManager.Instance.skinData.listHair[idxHair].Spritehumbnail;
        groupSkin.GetChild(2).Find("Image").GetComponent<Image>().sprite = GameManager.Instance.skinData.listShoes[idxShoes].Spritehumbnail;
        groupSkin.GetChild(3).Find("Image").GetComponent<Image>().sprite = GameManager.Instance.skinData.listEarRings[idxEarRings].Spritehumbnail;
        StartCoroutine(changeSkin());
    }

    IEnumerator changeSkin()
    {
        yield return new WaitForSeconds(0.2f);
        // Shirt uses three sprites, hair two, and shoes and earrings one each from spSkin, so each
        // list entry must hold at least that many.
        var spShirt = GameManager.Instance.skinData.listShirts[idxShirt].spSkin;
        girl.SetShirt(spShirt[0], spShirt[1], spShirt[2]);
        var spHair = GameManager.Instance.skinData.listHair[idxHair].spSkin;
        girl.SetHair(spHair[0], spHair[1]);
        var spShoes = GameManager.Instance.skinData.listShoes[idxShoes].spSkin;
        girl.SetShoes(spShoes[0]);
        var spEarring = GameManager.Instance.skinData.listEarRings[idxEarRings].spSkin;
        girl.SetEarRing(spEarring[0]);

    }

    private void onclickBuy(bool isyes)
    {
        GameManager.Instance.audio.PlaySound("click");
        InappHelper.Instance.BuyPackage("firstiapsale", (PurchaseCallback callback) => {
            // Only status 1 counts as success; a null callback or any other status leaves the
            // popup open and changes nothing.
            if ( callback!=null && callback.status == 1)
            {
                PlayerPrefs.SetInt("is_buy_first",1);

                // All four skins are unlocked first and then equipped, each passed as its type
                // cast to int plus its id.
                GameManager.Instance.gameData.unlockSkin((int)GameManager.Instance.skinData.listShirts[idxShirt].typeskin, GameManager.Instance.skinData.listShirts[idxShirt].id);
                GameManager.Instance.gameData.unlockSkin((int)GameManager.Instance.skinData.listHair[idxHair].typeskin, GameManager.Instance.skinData.listHair[idxHair].id);
                GameManager.Instance.gameData.unlockSkin((int)GameManager.Instance.skinData.listShoes[idxShoes].typeskin, GameManager.Instance.skinData.listShoes[idxShoes].id);
                GameManager.Instance.gameData.unlockSkin((int)GameManager.Instance.skinData.listEarRings[idxEarRings].typeskin, GameManager.Instance.skinData.listEarRings[idxEarRings].id);

                GameManager.Instance.gameData.useSkin((int)GameManager.Instance.skinData.listShirts[idxShirt].typeskin, GameManager.Instance.skinData.listShirts[idxShirt].id);
                GameManager.Instance.gameData.useSkin((int)GameManager.Instance.skinData.listHair[idxHair].typeskin, GameManager.Instance.skinData.listHair[idxHair].id);
                GameManager.Instance.gameData.useSkin((int)GameManager.Instance.skinData.listShoes[idxShoes].typeskin, GameManager.Instance.skinData.listShoes[idxShoes].id);
                GameManager.Instance.gameData.useSkin((int)GameManager.Instance.skinData.listEarRings[idxEarRings].typeskin, GameManager.Instance.skinData.listEarRings[idxEarRings].id);
                AdsHelper.Instance.setStartTimeNoAds();
                scr.updateGirl();
                scr.moneyCtr.updateMoney();
                Hide();
            }
        });
    }
}
