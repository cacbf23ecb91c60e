/*
 * Win popup. Show(int,int,int) stores the play time, gold and gem rewards and the PlayScreen
 * before the popup appears; Start, which Unity runs once per instance, wires the buttons, formats
 * the values, credits the reward, swaps banners, shows a full-screen ad and schedules the Next
 * button. The x2 button waits up to two seconds for a rewarded ad and, on reward, credits the same
 * amounts again while Update counts the displayed numbers up to double. OnDisable swaps the
 * banners back.
 */
using OnlineGift;
using Quest;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using selnero.sdk;

public class PopupWin : SingletonPopup<PopupWin>
{
    public Button btHome, btX2, btNext;
    public PnMoneyCtr moneyCtr;
    public Text txttime, txtgold, txtgem;
    public GameObject icFree;
    public GameObject waiting;

    /// <summary>
    /// Captured in Show so Home can finish the play screen, which removes it from the stack and
    /// destroys it.
    /// </summary>
    private BaseScreen playscreen;
    private int gold;
    private int gem;
    private int tplay;
    /// <summary>
    /// Reads gold, gem and tplay, so Show(int,int,int) must set them before the popup is first
    /// activated.
    /// </summary>
    private void Start()
    {
        btHome.onClick.AddListener(() =>
        {
            Hide();
            AdsHelper.Instance.hideBanner(1);
            LevelManager.Instance.KillLevel();
            if(playscreen!=null)
            {
                playscreen.finishScr();
            }
            FIRhelper.logEvent("click_home_win");
        });

        btX2.onClick.AddListener(onclickx2);
        btNext.onClick.AddListener(onclickNext);

        btNext.interactable = true;
        btNext.gameObject.SetActive(false);

        QuestManager.Instance.updateQuest(MissionType.Win, 1);
        // Seconds split as hours, minutes, seconds with two digits each: 3725 gives 01:02:05.
        txttime.text = string.Format("{0:D2}:{1:D2}:{2:D2}", tplay / 3600, (tplay % 3600) / 60, (tplay % 3600) % 60);

        txtgold.text = "+" + gold.ToString("n0");
        txtgem.text = "+" + gem.ToString("n0");
        if (gem > 0)
        {
            txtgem.gameObject.SetActive(true);
        }else{
            txtgem.gameObject.SetActive(false);
        }

        // With no rewarded ad ready, Next appears after 0.05 seconds; otherwise the x2 button and
        // free icon are offered and Next waits 1.5 seconds.
        float twait = 1.5f;
        if (!AdsHelper.Instance.isGift4Show(true))
        {
            twait = 0.05f;
            btNext.gameObject.SetActive(true);
        }
        else
        {
            btNext.gameObject.SetActive(false);
            btX2.gameObject.SetActive(true);
            icFree.SetActive(true);
            btX2.interactable = true;
        }
        StartCoroutine(waitShowbtNext(twait));

        // The base reward is credited as soon as the popup starts; x2 adds the same amount again
        // rather than replacing it.
        GameManager.Instance.gameData.addGold(gold);
        GameManager.Instance.gameData.addCrystal(gem);
        moneyCtr.updateMoney();

        moneyCtr.GetComponent<RectTransform>().anchorMin -= new Vector2(0, ScreenManager.dytouch);
        moneyCtr.GetComponent<RectTransform>().anchorMax -= new Vector2(0, ScreenManager.dytouch);

        AdsHelper.Instance.hideBanner(0);
        AdsHelper.Instance.showBanner(1, 1);
        AdsHelper.Instance.showFull(false, PrefsUtils.CurrentLevel, true);
        moneyCtr.showPlus(false);

        // Uses the level number minus one, three-digit padded: CurrentLevel 8 logs
        // Play_level_007_win.
        FIRhelper.logEvent("Play_level_" + string.Format("{0:d3}_win", PrefsUtils.CurrentLevel - 1));
    }

    private void Update()
    {
        anix2();
    }

    /// <summary>
    /// Reverses the banner swap made in Start so the main banner returns when the popup closes.
    /// </summary>
    private void OnDisable()
    {

        AdsHelper.Instance.hideBanner(1);
        AdsHelper.Instance.showBanner(0, 1);
    }

    bool isAnix2 = false;
    float tanix2;
    /// <summary>
    /// Counts linearly from the base to double over 1.5 seconds: gold 100 at 0.75 seconds shows
    /// 150, and at or past 1.5 seconds it is set to exactly 200 and the count stops.
    /// </summary>
    void anix2()
    {
        if (isAnix2)
        {
            tanix2 += Time.deltaTime;
            int _gold = gold + (int)(tanix2 * gold / 1.5f);
            int _gem = gem + (int)(tanix2 * gem / 1.5f);
            if (tanix2 >= 1.5f)
            {
                isAnix2 = false;
                _gold = 2 * gold;
                _gem = 2 * gem;
            }
            txtgold.text = "+" + _gold.ToString("n0");
            txtgem.text = "+" + _gem.ToString("n0");
        }
    }

    public void Show(int timeplay, int goldrcv, int gemrcv)
    {
        gold = goldrcv;
        gem = gemrcv;
        playscreen = SingletonScreen<PlayScreen>.Instance;
        tplay = timeplay;
        Show();
    }

    /// <summary>
    /// Next starts at zero scale and becomes visible before its Animation component plays.
    /// </summary>
    IEnumerator waitShowbtNext(float twait)
    {
        yield return new WaitForSeconds(twait);
        btNext.transform.localScale = Vector3.zero;
        btNext.gameObject.SetActive(true);
        btNext.GetComponent<Animation>().Play();
    }


    /// <summary>
    /// Both buttons are disabled first so a second tap cannot claim x2 or trigger Next again; ads
    /// for the next turn are preloaded with the level plus one.
    /// </summary>
    void onclickNext()
    {

        GameManager.Instance.audio.PlaySound("click");
        btX2.interactable = false;
        btNext.interactable = false;
        Hide();

        AdsHelper.Instance.hideBanner(1);
        AdsHelper.Instance.loadGift4ThisTurn(null);
        AdsHelper.Instance.loadFull4ThisTurn(false, PrefsUtils.CurrentLevel+1, true, null);

        GameManager.Instance.PlayGame();
        QuestManager.Instance.updateQuest(MissionType.Play_count, 1);

    }

    void onclickx2()
    {
        Debug.Log("mysdk : clickx2 0");
        GameManager.Instance.audio.PlaySound("click");
        StartCoroutine(onShowX2());
    }

    /// <summary>
    /// Checks for a rewarded ad up to two times with a 1-second wait after each miss, showing the
    /// waiting indicator on the first miss, then checks once more. The reward is credited only on
    /// AD_REWARD_OK, while the click event is logged whenever an ad show is requested.
    /// </summary>
    IEnumerator onShowX2()
    {
        for (int i = 0; i < 2; i++)
        {
            Debug.Log("mysdk : clickx2 1 : " + i);
            if (AdsHelper.Instance.isGift4Show(true))
            {
                break;
            }
            else
            {
                if (i == 0)
                {
                    waiting.gameObject.SetActive(true);
                }

                yield return new WaitForSeconds(1f);
            }
        }

        Debug.Log("mysdk : clickx2 2");

        if (!AdsHelper.Instance.isGift4Show(true))
        {
            waiting.gameObject.SetActive(false);
            Debug.Log("mysdk : clickx2 no ads");
            yield break;
        }
        else
        {
            waiting.gameObject.SetActive(false);
            Debug.Log("mysdk : clickx2 ads show");
            AdsHelper.Instance.showGift(delegate (AD_State state)
            {
                if (state == AD_State.AD_REWARD_OK)
                {
                    GameManager.Instance.gameData.addGold(gold);
                    GameManager.Instance.gameData.addCrystal(gem);
                    moneyCtr.updateMoney();
                    btX2.interactable = false;
                    isAnix2 = true;
                    tanix2 = 0;
                }
            });
            FIRhelper.logEvent("click_ads_x2_win");
        }
    }
}
