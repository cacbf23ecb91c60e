/*
 * Shows the level-lost popup with the elapsed play time and four ways out: return home, retry the
 * level, skip it by watching a rewarded ad, or skip it for 100 crystals. Show records the play
 * screen and time before activation. OnEnable decides whether the ad skip or the paid skip button
 * is visible and schedules the delayed Retry button. Banner slots are switched while the popup is
 * open and switched back in OnDisable. Every path that leaves for another level asks the ad helper
 * to preload ads for the next one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using selnero;
using selnero.sdk;

public class PopupLose : SingletonPopup<PopupLose>
{
    public Button btHome;
    public Button btTry;
    public Button btSkip, btMoneySkip;
    public PnMoneyCtr moneyCtr;
    public Text txttime;

    /// <summary>
    /// Set by Show; the Home button calls finishScr on it, so Show must run before Home can be
    /// used.
    /// </summary>
    BaseScreen playscreen;
    int gold, gem;
    int tplay;
    void Start()
    {
        btHome.onClick.AddListener(() => {
            Hide();
            AdsHelper.Instance.hideBanner(1);
            LevelManager.Instance.KillLevel();
            playscreen.finishScr();
            FIRhelper.logEvent("click_home_lose");
        });
        btTry.onClick.AddListener(onclickTry);
        btSkip.onClick.AddListener(onclickSkip);
        btMoneySkip.onClick.AddListener(onMoneySkip);
        btSkip.interactable = AdsHelper.Instance.isGift4Show();
        moneyCtr.showPlus(false);
        // Both anchors move down by the same ScreenManager.dytouch, shifting the money panel
        // without changing its size.
        moneyCtr.GetComponent<RectTransform>().anchorMin -= new Vector2(0, ScreenManager.dytouch);
        moneyCtr.GetComponent<RectTransform>().anchorMax -= new Vector2(0, ScreenManager.dytouch);
        // Seconds are split into hours, minutes and seconds, each padded to two digits; 3725
        // becomes 01:02:05.
        txttime.text = string.Format("{0:D2}:{1:D2}:{2:D2}", tplay / 3600, (tplay % 3600) / 60, (tplay % 3600) % 60);
        AdsHelper.Instance.hideBanner(0);
        AdsHelper.Instance.showBanner(1, 1);
        AdsHelper.Instance.showFull(false, PrefsUtils.CurrentLevel, true);
        FIRhelper.logEvent(string.Format("Play_level_{0:d3}_lose", PrefsUtils.CurrentLevel));
    }
    IEnumerator waitShowTry()
    {
        yield return new WaitForSeconds(1.5f);
        // The Retry button starts at zero scale and hidden, and only appears 1.5 seconds after the
        // popup is enabled, when its Animation plays.
        btTry.transform.localScale = Vector3.zero;
        btTry.gameObject.SetActive(true);
        btTry.GetComponent<Animation>().Play();
    }
    void Update()
    {

    }
    void OnEnable()
    {
        btTry.gameObject.SetActive(false);
        StartCoroutine(waitShowTry());
        // Exactly one skip button is shown: the ad skip if a rewarded ad is ready, otherwise the
        // crystal skip.
        if (AdsHelper.Instance.isGift4Show())
        {
            btSkip.gameObject.SetActive(true);
            btMoneySkip.gameObject.SetActive(false);
        }
        else
        {
            btSkip.gameObject.SetActive(false);
            btMoneySkip.gameObject.SetActive(true);
        }
    }
    void OnDisable()
    {
        AdsHelper.Instance.hideBanner(1);
        AdsHelper.Instance.showBanner(0, 1);
    }
    public void Show(int timeplay)
    {
        playscreen = SingletonScreen<PlayScreen>.Instance;
        tplay = timeplay;
        base.Show();
    }
    void onclickTry()
    {
        GameManager.Instance.audio.PlaySound("click", 1, 0);
        btTry.interactable = false;
        btSkip.interactable = false;
        Hide();
        GameManager.Instance.PlayGame();
        AdsHelper.Instance.hideBanner(1);
        AdsHelper.Instance.loadGift4ThisTurn(null);
        // Preloads the next turn's ads using the level number after the current one.
        AdsHelper.Instance.loadFull4ThisTurn(false, PrefsUtils.CurrentLevel + 1, true, null);
    }
    void onclickSkip()
    {
        GameManager.Instance.audio.PlaySound("click", 1, 0);
        AdsHelper.Instance.showGift(state =>
        {
            // Nothing happens unless the reward is granted; then buttons are locked and the level
            // is skipped as in the paid path.
            if (state == AD_State.AD_REWARD_OK)
            {
                btTry.interactable = false;
                btSkip.interactable = false;
                btMoneySkip.interactable = false;
                Hide();
                FIRhelper.logEvent(string.Format("Play_level_{0:d3}_skip_ads", PrefsUtils.CurrentLevel));
                AdsHelper.Instance.hideBanner(1);
                GameManager.Instance.SkipLevel();
                AdsHelper.Instance.loadGift4ThisTurn(null);
                AdsHelper.Instance.loadFull4ThisTurn(false, PrefsUtils.CurrentLevel + 1, true, null);
            }
        });
    }
    public void onMoneySkip()
    {
        // addCrystal is called with -100 and its result decides the branch: on true the skip
        // proceeds and the money display is refreshed, on false a message is shown and nothing
        // changes.
        if (GameManager.Instance.gameData.addCrystal(-100))
        {
            btTry.interactable = false;
            btSkip.interactable = false;
            btMoneySkip.interactable = false;
            moneyCtr.updateMoney();
            Hide();
            FIRhelper.logEvent(string.Format("Play_level_{0:d3}_skip_money", PrefsUtils.CurrentLevel));
            AdsHelper.Instance.hideBanner(1);
            GameManager.Instance.SkipLevel();
            AdsHelper.Instance.loadGift4ThisTurn(null);
            AdsHelper.Instance.loadFull4ThisTurn(false, PrefsUtils.CurrentLevel + 1, true, null);
        }
        else
        {
            SingletonPopup<PopupConfirm>.Instance.Show("", "Not enough money?", "Close", confirm => { }, "", null);
        }
    }
}
