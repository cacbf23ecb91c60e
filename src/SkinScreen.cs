/*
 * Runs the skin shop screen. It has five tabs (shirt, hair, shoes, bag, earring), and every tab's
 * item cells are built once from GameManager's skin data when the screen is created. Tapping a
 * cell previews the skin on changeClothes. The buy button pays in gold or crystal, or plays a
 * rewarded ad for skins whose buy type is None. Use saves the owned skin as equipped and redraws
 * its category. The active tab is stored in tab, so Show(tab) picks the tab that onStart opens.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using selnero.sdk;


public class SkinScreen : SingletonScreen<SkinScreen>
{
    public Button btBack, btBuyRandom, btBuyAll;
    public PnMoneyCtr moneyCtr;
    public Transform pnTab, pnTabSelected, ItemShop;
    public Sprite[] spbgitem, spBt, spIcmoney;

    public Transform[] scrollContent;
    private SkinType tab;
    public ChangeClothes changeClothes;
    public ParticleSystem spark;
    /// <summary>
    /// Skins previewed since the last Show, keyed by skin id; a repeat tap replaces the entry.
    /// </summary>
    Dictionary<int, SkinOb> dicChooseSkin = new Dictionary<int, SkinOb>();
    /// <summary>
    /// The tab is stored before the base Show so that onStart opens it; earlier previews are
    /// forgotten.
    /// </summary>
    public void Show(SkinType tab)
    {
        this.tab = tab;
        dicChooseSkin.Clear();
        Show(null);
    }

    protected override void onCreate()
    {
        base.onCreate();
        btBack.onClick.AddListener(() =>
        {
            GameManager.Instance.audio.PlaySound("click");
            finishScr();
        });

        moneyCtr.goldClick = () =>
        {
            onclickShop(0);
        };

        moneyCtr.crystalClick = () =>
        {
            onclickShop(1);
        };
        // Child order of pnTab has to match SkinType values 0 to 4, because onclickTab uses the
        // enum value to index scrollContent and pnTabSelected.
        pnTab.GetChild(0).GetComponent<Button>().onClick.AddListener(() =>
        {
            onclickTab(SkinType.Shirt);
        });
        pnTab.GetChild(1).GetComponent<Button>().onClick.AddListener(() =>
        {
            onclickTab(SkinType.Hair);
        });
        pnTab.GetChild(2).GetComponent<Button>().onClick.AddListener(() =>
        {
            onclickTab(SkinType.Shoes);
        });
        pnTab.GetChild(3).GetComponent<Button>().onClick.AddListener(() =>
        {
            onclickTab(SkinType.Bag);
        });
        pnTab.GetChild(4).GetComponent<Button>().onClick.AddListener(() =>
        {
            onclickTab(SkinType.Earing);
        });
        // Cells and their click listeners are built only here, once per screen; later redraws
        // reuse the cells without adding listeners.
        initSkinTab(SkinType.Shirt);
        initSkinTab(SkinType.Hair);
        initSkinTab(SkinType.Shoes);
        initSkinTab(SkinType.Bag);
        initSkinTab(SkinType.Earing);
    }
    protected override void onStart()
    {
        base.onStart();
        moneyCtr.updateMoney();
        // The inherited isCallTouch flag makes the money bar anchor shift happen once, not on
        // every show.
        if (!isCallTouch)
        {
            isCallTouch = true;
            moneyCtr.GetComponent<RectTransform>().anchorMin -= new Vector2(0, ScreenManager.dytouch);
            moneyCtr.GetComponent<RectTransform>().anchorMax -= new Vector2(0, ScreenManager.dytouch);
        }
        onclickTab(tab, false);
        float screenRatio = (float)Screen.width / Screen.height;
        float ratiocell = 1;

        // Cells shrink only on screens narrower than 4:7. Example: 1080x2400 gives a ratio of
        // 0.45, so ratiocell = 0.45 * 7 / 4 = 0.7875 and tab cells become about 98.4 x 51.2.
        if ((screenRatio * 7) < (4f))
        {
            ratiocell = screenRatio * 7 / (4f);
        }

        if (ratiocell < 1)
        {
            pnTab.GetComponent<GridLayoutGroup>().cellSize = new Vector2(125 * ratiocell, 65 * ratiocell);
            pnTabSelected.GetComponent<GridLayoutGroup>().cellSize = new Vector2(125 * ratiocell, 73 * ratiocell);
            pnTabSelected.GetComponent<GridLayoutGroup>().childAlignment = TextAnchor.LowerCenter;
          
        }
        AdsHelper.Instance.loadGift4ThisTurn();
    }
    protected override void onStop()
    {
        base.onStop();
    }

    protected override void onDestroyScr()
    {
        base.onDestroyScr();
    }



    void onclickShop(int tab)
    {
        GameManager.Instance.audio.PlaySound("click");
        SingletonScreen<ShopScreen>.Instance.Show(tab);
    }
    /// <summary>
    /// The analytics names are indexed by the enum value, so their order must follow SkinType.
    /// </summary>
    void onclickTab(SkinType tab, bool isplaysound = true)
    {
        FIRhelper.logEvent(new string[] { "skin_shirt_show", "skin_hair_show", "skin_shoes_show", "skin_bg_show", "skin_earing_show" }[(int)tab]);
        if (isplaysound)
        {
            GameManager.Instance.audio.PlaySound("click");
        }
        this.tab = tab;
        // Fixed at five tabs: only the chosen content panel and its highlight are shown.
        for (int i = 0; i < 5; i++)
        {
            scrollContent[i].gameObject.SetActive(i == (int)tab);
            pnTabSelected.GetChild(i).GetComponent<Image>().enabled = i == (int)tab;
            pnTabSelected.GetChild(i).GetChild(0).gameObject.SetActive(i == (int)tab);
        }
    }


    void initSkinTab(SkinType type)
    {
        float screenRatio = (float)Screen.width / Screen.height;
        float ratiocell = 1;

        if ((screenRatio * 7) < (4f))
        {
            ratiocell = screenRatio * 7 / (4f);
        }
        // The item grid is the first child of the first child of the tab's scroll content.
        Transform listM = scrollContent[(int)type].GetChild(0).GetChild(0);


        if (ratiocell < 1)
        {
            listM.GetComponent<GridLayoutGroup>().cellSize = new Vector2(204 * ratiocell, 228 * ratiocell);
        }

        // dicSkin must have an entry for every type; the indexer throws on a missing key.
        List<SkinOb> listSkin = GameManager.Instance.skinData.dicSkin[type];
        for (int i = 0; i < listSkin.Count; i++)
        {
            Transform tf;
            // Existing cells are reused by index, and new cells are cloned from ItemShop only when
            // the list is longer than the cell count.
            if (listM.childCount > i)
            {
                tf = listM.GetChild(i);
            }
            else
            {
                tf = Instantiate(ItemShop, listM);
                tf.localScale = new Vector3(1f, 1f, 1f);
            }
            initItemSkin(listSkin[i], tf, i, true);
        }
    }

    /// <summary>
    /// Status 1 means owned: an owned skin shows either the in-use badge or the Use button, and an
    /// unowned one shows the buy button.
    /// </summary>
    void initItemSkin(SkinOb skin, Transform item, int idxpack, bool isInit = false)
    {
        if (skin.status == 1)
        {
            item.Find("bg").GetComponent<Image>().sprite = spbgitem[1];
            item.Find("imgstatus").gameObject.SetActive(skin.isUse);
            item.Find("btuse").gameObject.SetActive(!skin.isUse);

            item.Find("btBuy").gameObject.SetActive(false);
        }
        else
        {
            item.Find("bg").GetComponent<Image>().sprite = spbgitem[0];

            item.Find("imgstatus").gameObject.SetActive(false);
            item.Find("btuse").gameObject.SetActive(false);

            item.Find("btBuy").gameObject.SetActive(true);
            // Skins with buy type None hide the price icon and text.
            item.Find("btBuy").Find("ic").gameObject.SetActive(skin.typeBuy != TypeBuySKin.None);
            item.Find("btBuy").Find("Text").gameObject.SetActive(skin.typeBuy != TypeBuySKin.None);
            item.Find("btBuy").Find("Ads").gameObject.SetActive(skin.typeBuy == TypeBuySKin.Ads);
            // Money and gem skins get the currency icon and the second button sprite; all other
            // types use the first button sprite.
            if (skin.typeBuy == TypeBuySKin.money)
            {
                item.Find("btBuy").Find("ic").GetComponent<Image>().sprite = spIcmoney[0];
                item.Find("btBuy").GetComponent<Image>().sprite = spBt[1];
            }
            else if (skin.typeBuy == TypeBuySKin.gem)
            {
                item.Find("btBuy").Find("ic").GetComponent<Image>().sprite = spIcmoney[1];
                item.Find("btBuy").GetComponent<Image>().sprite = spBt[1];
            }else
            {
                item.Find("btBuy").GetComponent<Image>().sprite = spBt[0];
            }
            // n0 prints the price with group separators and no decimals, for example 1500 as 1,500
            // in an English culture.
            item.Find("btBuy").Find("Text").GetComponent<Text>().text = skin.price.ToString("n0");
        }

        item.Find("pkg").GetComponent<Image>().sprite = skin.Spritehumbnail;
        // The listeners capture this skin and index; they are added only while building, so
        // redraws never stack duplicates.
        if (isInit)
        {
            item.Find("bg").GetComponent<Button>().onClick.AddListener(() =>
            {
                onclickItem(skin, idxpack);
            });
            item.Find("btuse").GetComponent<Button>().onClick.AddListener(() =>
            {
                onclickUse(skin, idxpack);
            });
            item.Find("btBuy").GetComponent<Button>().onClick.AddListener(() =>
            {
                onclickBuy(skin, idxpack);
            });
        }
    }
    /// <summary>
    /// Redraws one cell without touching listeners, and does nothing if no cell exists at idx.
    /// </summary>
    void refreshItemSkin(SkinOb skin, int idx)
    {
        Transform listM = scrollContent[(int)skin.typeskin].GetChild(0).GetChild(0);
        if (listM.childCount > idx)
        {
            initItemSkin(skin, listM.GetChild(idx), idx);
        }
    }
    /// <summary>
    /// Each skin's status is rechecked before its cell is redrawn, so ownership and use badges
    /// follow the saved data.
    /// </summary>
    public void refreshAllSkin(SkinType typeSkin)
    {
        Transform listM = scrollContent[(int)typeSkin].GetChild(0).GetChild(0);
        List<SkinOb> listSkin = GameManager.Instance.skinData.dicSkin[typeSkin];
        for (int i = 0; i < listSkin.Count; i++)
        {
            listSkin[i].checkStatus();
            Transform tf;
            if (listM.childCount > i)
            {
                tf = listM.GetChild(i);
            }
            else
            {
                tf = Instantiate(ItemShop, listM);
                tf.localScale = new Vector3(1f, 1f, 1f);
            }
            initItemSkin(listSkin[i], tf, i);
        }
    }
    /// <summary>
    /// Changes only the preview on changeClothes and the local choice table, not the saved data.
    /// </summary>
    void onclickItem(SkinOb skin, int idxpack, bool isSound = true)
    {
        if (isSound)
        {
            GameManager.Instance.audio.PlaySound("click");
        }
        if (!dicChooseSkin.ContainsKey(skin.id))
        {
            dicChooseSkin.Add(skin.id, skin);
        }
        else
        {
            dicChooseSkin[skin.id] = skin;
        }
        // Each skin type stores its sprites in spSkin in a fixed order: shirts use three, hair
        // uses two plus an eyebrow sprite, and the other types use one.
        if (skin.typeskin == SkinType.Shirt)
        {
            changeClothes.SetShirt(skin.spSkin[0], skin.spSkin[1], skin.spSkin[2]);
        }
        else if (skin.typeskin == SkinType.Hair)
        {
            changeClothes.SetHair(skin.spSkin[0], skin.spSkin[1]);
            changeClothes.SetEyeBrown(skin.spSkin[2]);
        }
        else if (skin.typeskin == SkinType.Shoes)
        {
            changeClothes.SetShoes(skin.spSkin[0]);
        }
        else if (skin.typeskin == SkinType.Bag)
        {
            changeClothes.SetAccessories(skin.spSkin[0]);
        }
        else if (skin.typeskin == SkinType.Earing)
        {
            changeClothes.SetEarRing(skin.spSkin[0]);
        }
        spark.Play();
    }
    void onclickUse(SkinOb skin, int idxpack, bool isSound = true)
    {
        if (isSound)
        {
            GameManager.Instance.audio.PlaySound("click");
        }
        // Only owned skins are equipped; the analytics event below is logged either way.
        if (skin.status == 1)
        {
            GameManager.Instance.gameData.useSkin((int)skin.typeskin, skin.id);

            skin.checkStatus();
            // The whole category is redrawn, not just this cell, so every cell shows the changed
            // use state.
            refreshAllSkin(skin.typeskin);

            if (skin.typeskin == SkinType.Shirt)
            {
                changeClothes.SetShirt(skin.spSkin[0], skin.spSkin[1], skin.spSkin[2]);
            }
            else if (skin.typeskin == SkinType.Hair)
            {
                changeClothes.SetHair(skin.spSkin[0], skin.spSkin[1]);
                changeClothes.SetEyeBrown(skin.spSkin[2]);
            }
            else if (skin.typeskin == SkinType.Shoes)
            {
                changeClothes.SetShoes(skin.spSkin[0]);
            }
            else if (skin.typeskin == SkinType.Bag)
            {
                changeClothes.SetAccessories(skin.spSkin[0]);
            }
            else if (skin.typeskin == SkinType.Earing)
            {
                changeClothes.SetEarRing(skin.spSkin[0]);
            }
            spark.Play();
        }
        FIRhelper.logEvent("use_skin_" + skin.typeskin + "_" + skin.id);
    }

    /// <summary>
    /// Owned skins ignore the buy button; buy type None goes to the rewarded ad and the other types
    /// go to buy.
    /// </summary>
    void onclickBuy(SkinOb skin, int idxpack)
    {
        GameManager.Instance.audio.PlaySound("click");
        if (skin.status != 1)
        {
            if (skin.typeBuy == TypeBuySKin.None)
            {
                watchAds(skin, idxpack);
            }
            else
            {
                buy(skin, idxpack);
            }
        }
    }
    void buy(SkinOb skin, int idxpack)
    {
        if (skin.typeBuy == TypeBuySKin.money)
        {
            // The balance is checked before it is charged, so the amount never goes below zero
            // through this path.
            if (GameManager.Instance.gameData.gold >= skin.price)
            {
                GameManager.Instance.gameData.addGold(-skin.price);
                GameManager.Instance.gameData.unlockSkin((int)skin.typeskin, skin.id);
                moneyCtr.updateMoney();
                // Status is refreshed after unlocking so that onclickUse, which needs status 1,
                // equips the new skin.
                skin.checkStatus();
                onclickUse(skin, idxpack, false);
                FIRhelper.logEvent("buy_skin_" + skin.typeskin + "_" + skin.id);
                onclickUse(skin, idxpack, false);
            }
            else
            {
                // With too little gold, the popup offers shop tab 0; the gem branch offers tab 1,
                // the same mapping used by the money bar.
                SingletonPopup<PopupConfirm>.Instance.Show("More Money", "Do you want more money?", "Yes", (pop) =>
                {
                    gotoShop(0);
                }, "No", null);
            }
        }
        else if (skin.typeBuy == TypeBuySKin.gem)
        {
            if (GameManager.Instance.gameData.crystal >= skin.price)
            {
                GameManager.Instance.gameData.addCrystal(-skin.price);
                GameManager.Instance.gameData.unlockSkin((int)skin.typeskin, skin.id);
                moneyCtr.updateMoney();
                skin.checkStatus();
               
                onclickUse(skin, idxpack, false);
                FIRhelper.logEvent("buy_skin_" + skin.typeskin + "_" + skin.id);
               
            }
            else
            {
                SingletonPopup<PopupConfirm>.Instance.Show("More Gem", "Do you want more gem?", "Yes", (pop) =>
                {
                    gotoShop(1);
                }, "No", null);
            }
        }
    }
    void buyAll()
    {

    }
    /// <summary>
    /// Opens the shop without the click sound that onclickShop plays.
    /// </summary>
    void gotoShop(int tab)
    {
        
        SingletonScreen<ShopScreen>.Instance.Show(tab);
    }

    void watchAds(SkinOb skin, int idxpack)
    {
        AdsHelper.Instance.showGift((state) =>
        {
            // The skin is unlocked and equipped only on a completed reward; any other ad state
            // changes nothing.
            if (state == AD_State.AD_REWARD_OK)
            {
              
                GameManager.Instance.gameData.unlockSkin((int)skin.typeskin, skin.id);
              
                skin.checkStatus();
                onclickUse(skin, idxpack, false);

                FIRhelper.logEvent("watch_ads_get_skin_" + skin.typeskin + "_" + skin.id);
            }
        });
    }
}
