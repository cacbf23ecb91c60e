/*
 * Drives the menu's reward popups and purchases through taps, then reads gold, crystals, badges,
 * sprites and stored prefs to check the results. Each test starts from a fresh menu.
 * Services.Store logs every product request, and it credits a purchase only after AnswerPaid is
 * set. TestAds.Add installs an ad adapter that completes rewarded ads; without it, rewarded ads
 * fail. Start restarts the game over the same PlayerPrefs. That lets tests check what persists,
 * and lets them move to a new day by storing a different day value.
 */
using System;
using System.Linq;
using OnlineGift;
using Quest;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using selnero.sdk;

/// <summary>
/// Jobs 12 to 15: daily quests, online gift, first-purchase offer, no-ads and the remove-ads pack.
/// </summary>
public class MenuRewardTests : GameTest
{
    static Transform QuestRow(MissionType type)
    {
        // The popup's rows are assumed to follow QuestList order, so the quest's list index is
        // also its row's child index.
        int i = QuestManager.Instance.questData.QuestList.FindIndex(q => q.missionType == type);
        return PopupDailyQuest.Instance.containList.GetChild(i);
    }

    /// <summary>
    /// Two plays from the menu, the third from a quest's GO.
    /// </summary>
    void PlayThree()
    {
        for (int i = 0; i < 2; i++)
        {
            Tap("btPlay");
            Wait(1);
            Tap("homme");
        }
        Tap("btDailyquest");
        // The third play starts from the Win quest's button, which reads GO while the quest is
        // unfinished and opens play.
        Ui.Tap(QuestRow(MissionType.Win).Find("claim"));
        Wait(1);
        Assert.IsType<PlayScreen>(ScreenManager.Instance.CurrScr);
        Assert.NotNull(Find<Character>());
        Tap("homme");
    }

    [Fact]
    public void DailyQuestsCountPlaysCreditOnceOpenTheBoxAndStartAfreshNextDay()
    {
        // No quest is complete at start, so the menu button shows no badge.
        Assert.False(Ui.Badge(MainScreen.Instance.btDailyquest));
        PlayThree();
        Assert.True(Ui.Badge(MainScreen.Instance.btDailyquest));

        Tap("btDailyquest");
        Transform play = QuestRow(MissionType.Play_count);
        Assert.Equal("3/3", Ui.Txt(play, "Txtprg"));
        Assert.Equal("CLAIM", Ui.Txt(play, "claim/Text"));
        Ui.Tap(play.Find("claim"));
        // Claiming the full Play_count quest gives 50 gold.
        Assert.Equal(50, Ui.Gold);
        Assert.False(play.Find("claim").GetComponent<Button>().interactable);
        QuestManager.Instance.claim(MissionType.Play_count);
        // Claiming again through the manager adds nothing, so the credit is paid once.
        Assert.Equal(50, Ui.Gold);

        // FREE: the rewarded ad completes the ad quest, the second complete quest opens box 1.
        Transform ad = QuestRow(MissionType.Ads_day);
        Assert.Equal("FREE", Ui.Txt(ad, "claim/Text"));
        Ui.Tap(ad.Find("claim"));
        // With no ad adapter the rewarded ad fails and progress stays 0/1.
        Assert.Equal("0/1", Ui.Txt(ad, "Txtprg"));
        TestAds.Add();
        Ui.Tap(ad.Find("claim"));
        Assert.Equal("1/1", Ui.Txt(ad, "Txtprg"));
        // The third tap claims the finished ad quest for 5 crystals; it is the second completed
        // quest, which readies box 1.
        Ui.Tap(ad.Find("claim"));
        Assert.Equal(5, Ui.Crystal);

        Button box1 = PopupDailyQuest.Instance.btQuestComplete[0];
        Assert.Equal("box_ready", Ui.Sp(box1.transform));
        Assert.Equal("box_2", Ui.Sp(PopupDailyQuest.Instance.btQuestComplete[1].transform));
        Assert.True(Ui.Badge(MainScreen.Instance.btDailyquest));
        Ui.Tap(box1);
        // Box 1 adds 100 gold to the 50 already held.
        Assert.Equal(150, Ui.Gold);
        Assert.True(box1.transform.GetChild(0).gameObject.activeSelf);
        Assert.False(Ui.Badge(MainScreen.Instance.btDailyquest));
        Ui.Tap(box1);
        Ui.Tap(PopupDailyQuest.Instance.btQuestComplete[1]);
        // Tapping the opened box again, or box 2 before its quests are done, pays nothing.
        Assert.Equal(150, Ui.Gold);

        // A stored quest day that differs from today's makes the next Start reset progress, the
        // completed count and the box claims.
        PlayerPrefs.SetInt("quest_day", 20000101);
        Start();
        Assert.False(Ui.Badge(MainScreen.Instance.btDailyquest));
        Tap("btDailyquest");
        Assert.Equal("0/3", Ui.Txt(QuestRow(MissionType.Play_count), "Txtprg"));
        Assert.Equal("GO", Ui.Txt(QuestRow(MissionType.Play_count), "claim/Text"));
        Assert.Equal(0, QuestManager.Instance.countCom());
        Assert.Equal(0, PlayerPrefs.GetInt("quest_giftbox_rcv", 0));
    }

    [Fact]
    public void OnlineGiftIsClaimableOnceAfterItsMinutesAndStartsAfreshNextDay()
    {
        Wait(296);
        // At 296 s the first gift is not due; by 301 s it is.
        Assert.False(OnlineGiftManager.Instance.hasGift());
        Assert.False(Ui.Badge(MainScreen.Instance.btOnlineGift));
        Wait(5);
        Assert.True(OnlineGiftManager.Instance.hasGift());
        Wait(60);
        // The badge appears only after a further 60 s, later than hasGift.
        Assert.True(Ui.Badge(MainScreen.Instance.btOnlineGift));

        Tap("btOnlineGift");
        Transform list = PopupOnlineGift.Instance.containList;
        Assert.Equal("bt_claim", Ui.Sp(list.GetChild(0), "Button"));
        Assert.Equal("bt_wait", Ui.Sp(list.GetChild(1), "Button"));
        // Row 1's gift is still waiting, so its button pays nothing.
        Ui.Tap(list.GetChild(1).Find("Button"));
        Assert.Equal(0, Ui.Gold);
        Ui.Tap(list.GetChild(0).Find("Button"));
        Assert.Equal(50, Ui.Gold);
        Assert.False(list.GetChild(0).Find("Button").gameObject.activeSelf);
        Assert.True(list.GetChild(0).Find("Tick").gameObject.activeSelf);
        Assert.False(Ui.Badge(MainScreen.Instance.btOnlineGift));
        // A direct claim through the manager adds no gold here.
        OnlineGiftManager.Instance.claim(5);
        Assert.Equal(50, Ui.Gold);

        // Kept over a restart the same day.
        Start();
        Assert.Equal(1, OnlineGiftManager.Instance.onlineData.ListMission[0].stateRcv);

        PlayerPrefs.SetInt("online_day", 20000101);
        Start();
        Assert.All(OnlineGiftManager.Instance.onlineData.ListMission, m => Assert.Equal(0, m.stateRcv));
        Assert.False(Ui.Badge(MainScreen.Instance.btOnlineGift));
    }

    [Fact]
    public void FirstOfferShowsPacksAndCountdownAndAPaidBuyUnlocksAndEquipsItsSkins()
    {
        // Stores the offer's start time an hour ago, in seconds. The countdown then reads about
        // 86400 - 3600 = 82800 s, i.e. a 24-hour window.
        PlayerPrefs.SetInt("mem_time_first_iap", (int)(SdkUtil.systemCurrentMiliseconds() / 1000) - 3600);
        Start();
        Assert.InRange(Seconds(MainScreen.Instance.btFirstIAP.transform.Find("Time").GetComponent<Text>().text), 82700, 82800);

        Tap("btFirstIAP");
        PopupFirstIAP pop = PopupFirstIAP.Instance;
        Assert.Equal("3,000|150|$9.99|$1.99",
            string.Join("|", pop.txtMoney.text, pop.txtDiamond.text, pop.txtOldPrice.text, pop.txtnewPrice.text));
        Assert.Equal(new[] { "shirt_3_thumb", "hair_4_thumb", "shoes_5_thumb", "earring_6_thumb" },
            Enumerable.Range(0, 4).Select(i => Ui.Sp(pop.groupSkin.GetChild(i), "Image")));
        Assert.Equal("shirt_3_a", Ui.Worn(pop.girl, "shirt1"));
        Assert.InRange(Seconds(pop.timeleft.text), 82700, 82800);

        Tap("btBuy");
        // An unpaid request is logged while the popup stays open and nothing is credited.
        Assert.Equal(new[] { "firstiapsale" }, Services.Store.Requests);
        Assert.Same(pop, PopupManager.Instance.CurrPop);
        Assert.Equal(0, Ui.Gold);
        Assert.Equal(0, GameManager.Instance.gameData.getStatusSkin(0, 3));

        Services.Store.AnswerPaid = true;
        Tap("btBuy");
        Assert.Null(PopupManager.Instance.CurrPop);
        Assert.Equal(3000, Ui.Gold);
        Assert.Equal(150, Ui.Crystal);
        Assert.Equal(1, PlayerPrefs.GetInt("is_buy_first", 0));
        GameData data = GameManager.Instance.gameData;
        // Skin type 4 is the earring type, matching the fifth skin tab; each bought skin is
        // unlocked and equipped.
        Assert.Equal(new[] { 1, 1, 1, 1 }, new[] { data.getStatusSkin(0, 3), data.getStatusSkin(1, 4), data.getStatusSkin(2, 5), data.getStatusSkin(4, 6) });
        Assert.Equal(new[] { 3, 4, 5, 6 }, new[] { data.getSkinUse(0), data.getSkinUse(1), data.getSkinUse(2), data.getSkinUse(4) });
        Assert.Equal("shirt_3_a|hair_4|shoes_5|earring_6", string.Join("|",
            new[] { "shirt1", "hair", "shoes1", "earRing" }.Select(p => Ui.Worn(Ui.MenuGirl(), p))));
        Assert.Contains("text txtGold: 3,000", Show());

        Start();
        // The stored is_buy_first flag hides the offer button after a restart.
        Assert.False(MainScreen.Instance.btFirstIAP.gameObject.activeSelf);
    }

    static int Seconds(string hms)
    {
        // Parses an "hh:mm:ss" countdown into whole seconds.
        return (int)TimeSpan.Parse(hms).TotalSeconds;
    }

    [Fact]
    public void NoAdsBoughtHidesItsButtonAndStopsBannersAndFullScreenAds()
    {
        TestAds ads = TestAds.Add();
        AdsHelper.Instance.showBanner(0, 1);
        // A banner is shown before the purchase, so the test can check that buying hides it.
        Assert.True(ads.dicBanner[0].isBNShow);

        Tap("btNoAds");
        Assert.Equal(new[] { "removeads" }, Services.Store.Requests);
        Assert.True(MainScreen.Instance.btNoAds.gameObject.activeSelf);
        Assert.Equal(0, AdsHelper.isRemoveAds);

        Services.Store.AnswerPaid = true;
        Tap("btNoAds");
        Assert.False(MainScreen.Instance.btNoAds.gameObject.activeSelf);
        Assert.Equal(1, AdsHelper.isRemoveAds);
        Assert.False(ads.dicBanner[0].isBNShow);
        AdsHelper.Instance.showBanner(0, 1);
        Assert.False(AdsHelper.Instance.showFull(false, 1, false));
        // The banner count stays at the single pre-purchase show, and full-screen ads are refused.
        Assert.Equal(1, ads.bannerShows);
        Assert.Equal(0, ads.fullShows);

        Start();
        Assert.False(MainScreen.Instance.btNoAds.gameObject.activeSelf);
        Assert.Equal(1, AdsHelper.isRemoveAds);
    }

    [Fact]
    public void RemoveAdsPackPaidCreditsItAndHidesItsButton()
    {
        Tap("btRemoveAdsPack");
        PackRemoveAds pack = PackRemoveAds.Instance;
        // List price and sale price; the sale price is what the store request buys.
        Assert.Equal("$9.99", pack.price.text);
        Assert.Equal("$4.99", pack.priceSale.text);
        Tap("buyButton");
        Assert.Equal(new[] { "removeadspacksale" }, Services.Store.Requests);
        Assert.Same(pack, PopupManager.Instance.CurrPop);
        Assert.Equal(0, Ui.Gold);

        Services.Store.AnswerPaid = true;
        Tap("buyButton");
        Assert.Null(PopupManager.Instance.CurrPop);
        Assert.False(MainScreen.Instance.btRemoveAdsPack.gameObject.activeSelf);
        Assert.Equal(5000, Ui.Gold);
        Assert.Equal(200, Ui.Crystal);
        Assert.Equal(1, AdsHelper.isRemoveAds);
        Assert.Contains("text txtGold: 5,000", Show());

        Start();
        Assert.False(MainScreen.Instance.btRemoveAdsPack.gameObject.activeSelf);
        // Buying the pack also sets remove-ads, so the no-ads button stays hidden too.
        Assert.False(MainScreen.Instance.btNoAds.gameObject.activeSelf);
    }
}
