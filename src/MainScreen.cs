/*
 * Main menu screen. onCreate runs once from Awake and wires button and money-panel handlers;
 * onStart runs on every show or re-enable and refreshes the level text, money, a one-time
 * safe-area shift, the 24-hour first-purchase countdown, the badge dots and banners. Update keeps
 * the countdown ticking while its button is visible and refreshes the online-gift badge every 60
 * seconds. Button handlers open shops, popups or the play screen, passing this screen to popups.
 */
using Newtonsoft.Json;
using OnlineGift;
using Quest;
using UnityEngine;
using UnityEngine.UI;
using selnero.sdk;

public class MainScreen : SingletonScreen<MainScreen>
{
    public Button btSetting, btPack, btSHop, btSkin, btPlay, btNoAds;
    public Button btFirstIAP, btRemoveAdsPack, btOnlineGift,btDailyquest;
    public PnMoneyCtr moneyCtr;
    public GameObject girl;
    public Text lvTxt;
    public GameObject obMybn;

    /// <summary>
    /// Shows with no completion callback; ScreenManager.Start uses this to open the first screen.
    /// </summary>
    public void Show()
    {
        Show(null);
    }
    /// <summary>
    /// Listeners are added here rather than in onStart because onStart repeats on every enable and
    /// would stack duplicate handlers. Pack, Shop and the gold counter open shop tab 0, the crystal
    /// counter opens tab 1.
    /// </summary>
    protected override void onCreate()
    {
        btSetting.onClick.AddListener(() => {
            GameManager.Instance.audio.PlaySound("click");
            PopupSetting.Instance.Show();
        });

        btPack.onClick.AddListener(() =>
        {
            onclickShop(0);
        });
        btSHop.onClick.AddListener(() =>
        {
            onclickShop(0);
        });
        btNoAds.onClick.AddListener(onclickNoAds);

        btSkin.onClick.AddListener(onclickSkin);
        btPlay.onClick.AddListener(onclickPlay);

        btFirstIAP.onClick.AddListener(onclickFirstIAP);
        btOnlineGift.onClick.AddListener(onclickOnlineGift);
        btDailyquest.onClick.AddListener(onclickDailyQuest);
        
        btRemoveAdsPack.onClick.AddListener(onclickRemoveAdsPack);

        moneyCtr.goldClick = () =>
        {
            onclickShop(0);
        };

        moneyCtr.crystalClick = () =>
        {
            onclickShop(1);
        };

        // Button visibility here is decided once per instance from stored flags; remove-ads state
        // 1 also hides the custom banner holder.
        btRemoveAdsPack.gameObject.SetActive(PrefsUtils.EnableRemoveAdsPack == 1);

        if(AdsHelper.isRemoveAds == 1)
        {
            btNoAds.gameObject.SetActive(false);
            obMybn.SetActive(false);
        }
    }

    protected override void onStart()
    {
        base.onStart();
        lvTxt.text = "Level " + PrefsUtils.CurrentLevel;
        girl.SetActive(true);

        moneyCtr.updateMoney();

        // Anchors are shifted down by the safe-area fraction only once; repeating it on each
        // onStart would push the panel further every time the screen reappears.
        if (!isCallTouch)
        {
            isCallTouch = true;
            moneyCtr.GetComponent<RectTransform>().anchorMin -= new Vector2(0, ScreenManager.dytouch);
            moneyCtr.GetComponent<RectTransform>().anchorMax -= new Vector2(0, ScreenManager.dytouch);
        }

        // -1 means no first-seen time is stored, so the current time in seconds is saved and the
        // offer starts. The offer stays for 86400 seconds: stored 1000 and now 4600 gives 3600
        // elapsed and 82800 seconds shown as remaining.
        int t = PlayerPrefs.GetInt("mem_time_first_iap",-1);
        if (t == -1)
        {
            t = (int)(SdkUtil.systemCurrentMiliseconds()/1000);
            PlayerPrefs.SetInt("mem_time_first_iap", t);
        }

        long t2 = SdkUtil.systemCurrentMiliseconds() / 1000;

        if (t2 - t < 24*3600)
        {
            int t3 = 24 * 3600 - (int)(t2 - t);
            btFirstIAP.gameObject.SetActive(true);
            btFirstIAP.transform.Find("Time").GetComponent<Text>().text = SdkUtil.int2TimeString(t3);
        }
        else
        {
            btFirstIAP.gameObject.SetActive(false);
        }

        // Once the first purchase is recorded the button stays hidden whatever the remaining time.
        if(PlayerPrefs.GetInt("is_buy_first",0)==1)
        {
            btFirstIAP.gameObject.SetActive(false);
        }

        refreshBtOnl();
        refreshBtQuest();


        // isShowBn is static, so this banner call happens on the first onStart of the session
        // only, not on each return to the menu.
        if (!isShowBn)
        {
            isShowBn = true;
            AdsHelper.Instance.showBanner(0, 1);
        }
        AdsHelper.Instance.loadGift4ThisTurn(null);

        if (AdsHelper.isRemoveAds == 1)
        {
            obMybn.SetActive(false);
        }
        else
        {
            // Any banner state other than -1 sizes the holder to 50 dp in pixels using 160 dpi as
            // the baseline, e.g. 320 dpi gives 100 px, keeping the width.
            if (AdsHelper.Instance.stateMybanner != -1)
            {
                float dp = Screen.dpi * 50f / 160;
                print("mysdk: 50dp=" + dp);
                RectTransform rtbn = obMybn.GetComponent<RectTransform>();
                rtbn.sizeDelta = new Vector2(rtbn.sizeDelta.x, dp);
                obMybn.SetActive(true);
                AdsHelper.Instance.showMyBanner(obMybn.GetComponent<Button>());
            }
            else
            {
                obMybn.SetActive(false);
            }
        }
    }

    static bool isShowBn = false;

    /// <summary>
    /// Seconds accumulated toward the next online-gift badge refresh.
    /// </summary>
    float tcount = 0;

    /// <summary>
    /// The countdown is recomputed each frame only while its button is active; once the 24 hours
    /// pass the button is hidden and this block stops until the next onStart. The timer resets to 0
    /// rather than subtracting 60, so the fraction past 60 is dropped.
    /// </summary>
    private void Update()
    {
        if (btFirstIAP.IsActive())
        {
            int t = PlayerPrefs.GetInt("mem_time_first_iap", -1);
            if (t == -1)
            {
                t = (int)(SdkUtil.systemCurrentMiliseconds() / 1000);
                PlayerPrefs.SetInt("mem_time_first_iap", t);
            }

            long t2 = SdkUtil.systemCurrentMiliseconds() / 1000;

            if (t2 - t < 24 * 3600)
            {
                int t3 = 24 * 3600 - (int)(t2 - t);
                btFirstIAP.gameObject.SetActive(true);
                btFirstIAP.transform.Find("Time").GetComponent<Text>().text = SdkUtil.int2TimeString(t3);
            }
            else
            {
                btFirstIAP.gameObject.SetActive(false);
            }
        }

        tcount += Time.deltaTime;
        if (tcount >= 60)
        {
            tcount = 0;
            refreshBtOnl();
        }
    }

    /// <summary>
    /// The girl object is re-enabled in onStart, so it is only visible while this screen is active.
    /// </summary>
    protected override void onStop()
    {
        base.onStop();
        girl.SetActive(false);
    }

    protected override void onDestroyScr()
    {
        base.onDestroyScr();
    }

    /// <summary>
    /// Re-applies the current skin to the character through its ChangeClothes component.
    /// </summary>
    public void updateGirl()
    {
        girl.GetComponent<ChangeClothes>().initSkin();
    }


    void onclickShop(int tab)
    {
        GameManager.Instance.audio.PlaySound("click");
        SingletonScreen<ShopScreen>.Instance.Show(tab);

    }


    void onclickNoAds()
    {
        // Only a callback with status 1 hides the no-ads button; a null callback or any other
        // status leaves it visible.
        InappHelper.Instance.BuyPackage("removeads", (PurchaseCallback callback)=> {
            if(callback!=null)
            {
                if (callback.status == 1)
                {
                    btNoAds.gameObject.SetActive(false);
                }
            }
        });
    }

    void onclickFirstIAP()
    {
        PopupFirstIAP.Instance.Show(this);
    }

    void onclickOnlineGift()
    {
        PopupOnlineGift.Instance.Show(this);
    }

    void onclickDailyQuest()
    {
        PopupDailyQuest.Instance.Show(this);
    }

    void onclickRemoveAdsPack()
    {
        PackRemoveAds.Instance.Show(this);
    }

    /// <summary>
    /// Called from outside, so the pack button can change after onCreate set its starting state.
    /// </summary>
    public void HidePackRemoveAds()
    {
        btRemoveAdsPack.gameObject.SetActive(false);
    }

    public void ShowPackRemoveAds()
    {
        btRemoveAdsPack.gameObject.SetActive(true);
    }

    /// <summary>
    /// The button's first child serves as the badge and follows hasGift.
    /// </summary>
    public void refreshBtQuest()
    {
        if (QuestManager.Instance.hasGift())
        {
            btDailyquest.transform.GetChild(0).gameObject.SetActive(true);
        }else{
            btDailyquest.transform.GetChild(0).gameObject.SetActive(false);
        }
    }

    public void refreshBtOnl()
    {
        if (OnlineGiftManager.Instance.hasGift())
        {
            btOnlineGift.transform.GetChild(0).gameObject.SetActive(true);
        }
        else
        {
            btOnlineGift.transform.GetChild(0).gameObject.SetActive(false);
        }
    }

    void onclickSkin()
    {
        GameManager.Instance.audio.PlaySound("click");
        // The fade animation starts before the skin screen opens on the shirt category.
        Singleton<FadeScreen>.Instance.Show();
        SingletonScreen<SkinScreen>.Instance.Show(SkinType.Shirt);
        FIRhelper.logEvent("click_shop_skin");
    }

    /// <summary>
    /// The play-count quest advances on the click; PlayGame is passed as the show-completed
    /// callback, so it runs after PlayScreen's show clip.
    /// </summary>
    void onclickPlay()
    {
        GameManager.Instance.audio.PlaySound("click");
        QuestManager.Instance.updateQuest(MissionType.Play_count, 1);
        SingletonScreen<PlayScreen>.Instance.Show(()=>{
            GameManager.Instance.PlayGame();
        });
    }

}
