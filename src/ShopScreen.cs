/*
 * Builds and runs a two-tab store, with gold on tab 0 and gems on tab 1. onCreate fills the five
 * cells of each tab. Cell 0 is a free reward behind a rewarded ad, and cells 1 to 4 sell SKUs
 * whose "sale" variants set the button price and the amount. Show(int) stores the tab, and onStart
 * refreshes the balance and switches to it. Tab buttons call onclickTab, which toggles buttons,
 * scroll views and the background color by index. Purchases and ad rewards both end by calling
 * moneyCtr.updateMoney.
 */
using UnityEngine;
using UnityEngine.UI;
using selnero.sdk;

public class ShopScreen : SingletonScreen<ShopScreen>
{
    public Button btBack;

    public PnMoneyCtr moneyCtr;

    public Transform pnTab;
    public Transform pnTabSelected;
    public Image bgContent;
    public Sprite[] spbgitem;
    public Sprite[] spBt;

    public Transform ItemShop;
    public Transform[] scrollContent;
    public Sprite[] spIcmoney;
    public Sprite[] spPkgMoney;
    public Sprite[] spPkgGem;

    /// <summary>
    /// Background colors per tab, parsed as HTML hex strings in onclickTab.
    /// </summary>
    private string[] colorbgcontent = new string[] { "#f9e2ac", "#86e0fb" };

    /// <summary>
    /// SKU bases by cell index. Index 0 is empty because cell 0 is the ad reward and never reaches
    /// a purchase. "sale" is appended to get the SKU that is actually bought.
    /// </summary>
    private string[] skumoney = new string[]{"", "money4", "money3", "money2", "money1" };
    private string[] skugem = new string[] { "", "gem4", "gem3", "gem2", "gem1" };

    /// <summary>
    /// Bonus percentages by cell index, shown as a "+N%" badge only when above zero, so cells 0 and
    /// 4 show none. They are used only for this text; the granted amounts come from the SKU data.
    /// </summary>
    int[] salemoney = new int[] { 0, 108, 68, 30, 0 };
    int[] salegem = new int[] { 0, 83, 60, 28, 0 };

    /// <summary>
    /// Set by Show(int) before the screen starts; onStart passes it to onclickTab, which indexes
    /// arrays with it, so it must be 0 or 1 by then.
    /// </summary>
    int tab = -1;
    public void Show(int tab)
    {
        this.tab = tab;
        Show(null, null, false);

    }

    /// <summary>
    /// Builds both tabs and wires the buttons here; onStart only refreshes the balance and selects
    /// a tab.
    /// </summary>
    protected override void onCreate()
    {
        base.onCreate();


        btBack.onClick.AddListener(delegate { GameManager.Instance.audio.PlaySound("click"); finishScr();  });


        pnTab.GetChild(0).GetComponent<Button>().onClick.AddListener(delegate { onclickTab(0,true); }) ;
        pnTab.GetChild(1).GetComponent<Button>().onClick.AddListener(delegate { onclickTab(1, true); });


        initGemTab();
        initMoneyTab();


        // Hides the plus control on the balance panel for this screen.
        moneyCtr.showPlus(false);


        // Shifts the balance panel's anchors by ScreenManager.dytouch only while isCallTouch is
        // false. It then sets the flag, so later calls don't stack the offset.
        if (!isCallTouch)
        {
            isCallTouch = true;
            RectTransform rtran = moneyCtr.GetComponent<RectTransform>();
            rtran.anchorMin -= new Vector2(0, ScreenManager.dytouch);
            rtran.anchorMax -= new Vector2(0, ScreenManager.dytouch);

        }
    }

    protected override void onStart()
    {
        base.onStart();

        moneyCtr.updateMoney();
        // Passes false so that opening the screen plays no click sound, while the tab's show event
        // is still logged.
        onclickTab(tab,false);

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

    /// <summary>
    /// Switches the visible tab. For tab 1, child 1 of pnTab is hidden and child 0 is shown, so the
    /// active tab's normal button gives way to its pnTabSelected counterpart. 1 - tab always names
    /// the other tab, so only 0 and 1 work.
    /// </summary>
    private void onclickTab(int tab,bool isplaysound)
    {
        string[] skuanalytic = new string[] { "shop_gold_show", "shop_gem_show" };
        FIRhelper.logEvent(skuanalytic[tab]);

        if (isplaysound)
        {
            GameManager.Instance.audio.PlaySound("click");
        }

        this.tab = tab;
        pnTab.GetChild(tab).gameObject.SetActive(false);
        pnTab.GetChild(1 - tab).gameObject.SetActive(true);

        pnTabSelected.GetChild(tab).gameObject.SetActive(true);
        pnTabSelected.GetChild(1 - tab).gameObject.SetActive(false);


        scrollContent[tab].gameObject.SetActive(true);
        scrollContent[1 - tab].gameObject.SetActive(false);

        Color c;
        // The background changes only if the hex string parses; otherwise the previous color
        // stays.
        if (ColorUtility.TryParseHtmlString(colorbgcontent[tab], out c))
        {
            bgContent.color = c;
        }
    }

    private void initMoneyTab()
    {
        Transform pnScrollMoney = scrollContent[0].GetChild(0).GetChild(0);
        // Cells shrink only on screens narrower than 4:7 width to height. For 1080x2340, the ratio
        // 0.4615 times 7 gives 3.23, which is below 4. ratiocel is then 0.8077, so cells become
        // about 258x315 instead of 320x390.
        float ratio= (float)Screen.width / Screen.height;

        float ratiocel = 1;
        if (ratio * 7.0f < 4.0f)
        {
            ratiocel = ratio*7.0f / 4.0f;
        }
        if(ratiocel<1)
        {
            pnScrollMoney.GetComponent<GridLayoutGroup>().cellSize = new Vector2(320*ratiocel, 390 * ratiocel);
        }


        for (int i = 0; i < 5; i++)
        {
            Transform itemshop;
            // Existing children are reused, and only missing cells up to five are instantiated
            // from ItemShop. Children beyond the fifth are left as they are.
            if (pnScrollMoney.childCount > i)
            {
                itemshop = pnScrollMoney.GetChild(i);
            }
            else
            {
                itemshop = Instantiate(ItemShop, pnScrollMoney);
                itemshop.localScale = new Vector3(1, 1, 1);
            }

            itemshop.Find("bg").GetComponent<Image>().sprite = spbgitem[0];
            itemshop.Find("rcv").Find("ic").GetComponent<Image>().sprite = spIcmoney[0];

            // Cell 0 shows a fixed "50" that must match the 50 gold granted by watchAds(0);
            // nothing links the two values.
            if (i == 0)
            {
                itemshop.Find("rcv").Find("Text").GetComponent<Text>().text = "50";
                itemshop.Find("pkg").GetComponent<Image>().sprite = spPkgMoney[0];

                itemshop.Find("price").GetComponent<Text>().text = "Free";

                itemshop.Find("linetxt").gameObject.SetActive(false);

                itemshop.Find("btBuy").GetComponent<Image>().sprite = spBt[0];
                itemshop.Find("btBuy").Find("Text").gameObject.SetActive(false);
                itemshop.Find("btBuy").Find("Ads").gameObject.SetActive(true);
                itemshop.Find("btBuy").GetComponent<Button>().onClick.AddListener(()=> {
                    watchAds(0);
                });

                itemshop.Find("sale").gameObject.SetActive(false);
            }
            else
            {
                // Package sprites run in reverse: cell 1 uses index 3 and cell 4 uses index 0, the
                // same sprite as the free cell.
                itemshop.Find("pkg").GetComponent<Image>().sprite = spPkgMoney[4 - i];

                itemshop.Find("linetxt").gameObject.SetActive(true);
                // The price label shows the base SKU's price. The button shows the "sale" SKU's
                // price, which is the SKU that buy() purchases.
                itemshop.Find("price").GetComponent<Text>().text = InappHelper.Instance.getPrice(skumoney[i]);

                itemshop.Find("btBuy").GetComponent<Image>().sprite = spBt[1];
                itemshop.Find("btBuy").Find("Text").gameObject.SetActive(true);
                itemshop.Find("btBuy").Find("Ads").gameObject.SetActive(false);
                itemshop.Find("btBuy").Find("Text").GetComponent<Text>().text = InappHelper.Instance.getPrice(skumoney[i] + "sale");

                // The amount is read from the "sale" SKU's reward data and formatted with group
                // separators, e.g. 12000 shows as "12,000" under an English culture.
                itemshop.Find("rcv").Find("Text").GetComponent<Text>().text = InappHelper.Instance.listCurr.listWithId[skumoney[i] + "sale"].rcv.getGold().ToString("n0");

                // Copies the index so each lambda keeps its own value. A for loop shares one i, so
                // capturing it directly would make every button call buy with i = 5.
                int idxbuy = i;
                itemshop.Find("btBuy").GetComponent<Button>().onClick.AddListener(() => {
                    buy(0, idxbuy);
                });

                // For cell 1 this shows "+108%".
                if (salemoney[i] > 0)
                {
                    itemshop.Find("sale").gameObject.SetActive(true);
                    itemshop.Find("sale").Find("Text").GetComponent<Text>().text = "+" + salemoney[i] + "%";
                }
                else
                {
                    itemshop.Find("sale").gameObject.SetActive(false);
                }

            }


        }
    }

    /// <summary>
    /// Mirrors initMoneyTab for gems, using sprite index 1, skugem and salegem. Cell 0 shows a
    /// fixed "10" matching watchAds(1), and the other cells show the crystal amount of each "sale"
    /// SKU.
    /// </summary>
    private void initGemTab()
    {
        Transform pnScrollGem = scrollContent[1].GetChild(0).GetChild(0);
        float ratio = (float)Screen.width / Screen.height;

        float ratiocel = 1;
        if (ratio * 7.0f < 4.0f)
        {
            ratiocel = ratio * 7.0f / 4.0f;
        }
        if (ratiocel < 1)
        {
            pnScrollGem.GetComponent<GridLayoutGroup>().cellSize = new Vector2(320 * ratiocel, 390 * ratiocel);
        }


        for (int i = 0; i < 5; i++)
        {
            Transform itemshop;
            if (pnScrollGem.childCount > i)
            {
                itemshop = pnScrollGem.GetChild(i);
            }
            else
            {
                itemshop = Instantiate(ItemShop, pnScrollGem);
                itemshop.localScale = new Vector3(1, 1, 1);
            }

            itemshop.Find("bg").GetComponent<Image>().sprite = spbgitem[1];
            itemshop.Find("rcv").Find("ic").GetComponent<Image>().sprite = spIcmoney[1];
            if (i == 0)
            {
                itemshop.Find("rcv").Find("Text").GetComponent<Text>().text = "10";
                itemshop.Find("pkg").GetComponent<Image>().sprite = spPkgGem[0];

                itemshop.Find("price").GetComponent<Text>().text = "Free";

                itemshop.Find("linetxt").gameObject.SetActive(false);

                itemshop.Find("btBuy").Find("Text").gameObject.SetActive(false);
                itemshop.Find("btBuy").Find("Ads").gameObject.SetActive(true);

                itemshop.Find("btBuy").GetComponent<Image>().sprite = spBt[0];
                itemshop.Find("btBuy").GetComponent<Button>().onClick.AddListener(() => {
                    watchAds(1);
                });

                itemshop.Find("sale").gameObject.SetActive(false);
            }
            else
            {
                itemshop.Find("pkg").GetComponent<Image>().sprite = spPkgGem[4 - i];

                itemshop.Find("linetxt").gameObject.SetActive(true);
                itemshop.Find("price").GetComponent<Text>().text = InappHelper.Instance.getPrice(skugem[i]);

                itemshop.Find("btBuy").GetComponent<Image>().sprite = spBt[1];
                itemshop.Find("btBuy").Find("Text").gameObject.SetActive(true);
                itemshop.Find("btBuy").Find("Ads").gameObject.SetActive(false);
                itemshop.Find("btBuy").Find("Text").GetComponent<Text>().text = InappHelper.Instance.getPrice(skugem[i] + "sale");

                itemshop.Find("rcv").Find("Text").GetComponent<Text>().text = InappHelper.Instance.listCurr.listWithId[skugem[i] + "sale"].rcv.getCrystal().ToString("n0");

                int idxbuy = i;
                itemshop.Find("btBuy").GetComponent<Button>().onClick.AddListener(() => {
                    buy(1, idxbuy);
                });

                if (salegem[i] > 0)
                {
                    itemshop.Find("sale").gameObject.SetActive(true);
                    itemshop.Find("sale").Find("Text").GetComponent<Text>().text = "+" + salegem[i] + "%";
                }
                else
                {
                    itemshop.Find("sale").gameObject.SetActive(false);
                }

            }


        }
    }

    /// <summary>
    /// typemoney 0 buys gold and 1 buys gems; any other value does nothing beyond the click sound.
    /// idxpack must be 1 to 4, since index 0 of the SKU arrays is empty.
    /// </summary>
    private void buy(int typemoney,int idxpack)
    {
        GameManager.Instance.audio.PlaySound("click");

        if (typemoney==0)
        {
            // Purchases the "sale" SKU, whose price and amount the cell shows, and refreshes the
            // balance whatever the callback reports.
            InappHelper.Instance.BuyPackage(skumoney[idxpack] + "sale", (PurchaseCallback callback) => {
                moneyCtr.updateMoney();
            });
        }
        else if(typemoney==1)
        {
            InappHelper.Instance.BuyPackage(skugem[idxpack] + "sale", (PurchaseCallback callback) => {
                moneyCtr.updateMoney();
            });
        }

    }

    /// <summary>
    /// Grants 50 gold or 10 crystals only when the ad reports AD_REWARD_OK; other states change
    /// nothing.
    /// </summary>
    private void watchAds(int typemoney)
    {
        GameManager.Instance.audio.PlaySound("click");

        AdsHelper.Instance.showGift(delegate (AD_State state)
        {
            if (state == AD_State.AD_REWARD_OK)
            {
                if (typemoney == 0)
                {
                    GameManager.Instance.gameData.addGold(50);
                    moneyCtr.updateMoney();
                }
                else if (typemoney == 1)
                {
                    GameManager.Instance.gameData.addCrystal(10);
                    moneyCtr.updateMoney();
                }
            }
        });
        // Logged right after showGift is called, whether or not the ad is shown or rewarded.
        FIRhelper.logEvent("click_ads_shop");
    }
}
