/*
 * Tests the shop, skin screen, settings, rate popup and analytics events by tapping through the
 * menu and reading the UI back. ShopCells flattens every cell of a shop tab into a
 * "price|button|reward|sale" string, so a whole price table can be compared in one assert.
 * ShopCell gives a single cell to tap. Purchases go through Services.Store, which logs each
 * product request and credits it only once AnswerPaid is set; TestAds.Add makes rewarded ads
 * complete. Clicks counts click sounds in the shared log, and Start restarts the game over the
 * saved prefs.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using selnero.sdk;

/// <summary>
/// Jobs 9, 10, 11, 16 and 17: shop, skins, settings, rate popup, analytics.
/// </summary>
public class MenuTests : GameTest
{
    const string StoreUrl = "https://play.google.com/store/apps/details?id=com.rescue.cut.save.girl";

    static string[] ShopCells(int tab)
    {
        // Each tab's scroll view holds its grid of cells two levels down.
        Transform grid = ShopScreen.Instance.scrollContent[tab].GetChild(0).GetChild(0);
        List<string> cells = new List<string>();
        for (int i = 0; i < grid.childCount; i++)
        {
            Transform c = grid.GetChild(i);
            Transform buyText = c.Find("btBuy/Text");
            // The button column shows its text when that text is active, or "ad" for the ad-paid
            // free cell. The sale column is empty when the sale badge is hidden. E.g.
            // "$9.99|$4.99|10,080|+68%".
            cells.Add(Ui.Txt(c, "price") + "|" + (buyText.gameObject.activeSelf ? Ui.Txt(c, "btBuy/Text") : "ad")
                + "|" + Ui.Txt(c, "rcv/Text") + "|" + (c.Find("sale").gameObject.activeSelf ? Ui.Txt(c, "sale/Text") : ""));
        }
        return cells.ToArray();
    }

    static Transform ShopCell(int tab, int i)
    {
        return ShopScreen.Instance.scrollContent[tab].GetChild(0).GetChild(0).GetChild(i);
    }

    int Clicks()
    {
        return log.Count(l => l == "♪ click");
    }

    [Fact]
    public void ShopCellsShowTheTableAndUnpaidPacksChangeNothing()
    {
        Tap("btPack");
        // The pack button opens the shop on its gold tab.
        Assert.True(ShopScreen.Instance.scrollContent[0].gameObject.activeSelf);
        Assert.False(ShopScreen.Instance.scrollContent[1].gameObject.activeSelf);
        Tap("btBack");
        Tap("btSHop");
        Assert.Equal(new[]
        {
            "Free|ad|50|", "$19.99|$9.99|24,960|+108%", "$9.99|$4.99|10,080|+68%", "$4.99|$2.99|3,900|+30%", "$1.99|$0.99|1,000|",
        }, ShopCells(0));
        Tap("tabGem");
        Assert.True(ShopScreen.Instance.scrollContent[1].gameObject.activeSelf);
        Assert.False(ShopScreen.Instance.scrollContent[0].gameObject.activeSelf);
        Assert.Equal(new[]
        {
            "Free|ad|10|", "$19.99|$9.99|2,196|+83%", "$9.99|$4.99|960|+60%", "$4.99|$2.99|384|+28%", "$1.99|$0.99|100|",
        }, ShopCells(1));

        for (int i = 1; i <= 4; i++)
        {
            Ui.Tap(ShopCell(1, i).Find("btBuy"));
        }
        Tap("tabGold");
        for (int i = 1; i <= 4; i++)
        {
            Ui.Tap(ShopCell(0, i).Find("btBuy"));
        }
        // Tapping cells 1 to 4 requests packs 4 down to 1, so cell i maps to product 5 - i. Gems
        // come first because they were tapped first.
        Assert.Equal(new[] { "gem4sale", "gem3sale", "gem2sale", "gem1sale", "money4sale", "money3sale", "money2sale", "money1sale" },
            Services.Store.Requests);
        // With AnswerPaid unset, no request credits anything.
        Assert.Equal(0, Ui.Gold);
        Assert.Equal(0, Ui.Crystal);
        Assert.Contains("text txtGold: 0", Show());
    }

    [Fact]
    public void ShopCreditsAPaidPackAndTheFreeCellOnlyForAWatchedAd()
    {
        Tap("btgold");
        Ui.Tap(ShopCell(0, 0).Find("btBuy"));
        Assert.Equal(0, Ui.Gold);
        List<AD_State> states = new List<AD_State>();
        AdsHelper.Instance.showGift(s => states.Add(s));
        // With no ad adapter, a rewarded ad reports a load failure, and the free cell paid
        // nothing.
        Assert.Equal(new[] { AD_State.AD_LOAD_FAIL }, states);

        TestAds ads = TestAds.Add();
        Ui.Tap(ShopCell(0, 0).Find("btBuy"));
        Assert.Equal(1, ads.giftShows);
        // The watched ad credits the free cell's 50 gold.
        Assert.Equal(50, Ui.Gold);

        Services.Store.AnswerPaid = true;
        Ui.Tap(ShopCell(0, 4).Find("btBuy"));
        Assert.Equal("money1sale", Services.Store.Requests.Last());
        // Cell 4 is the 1,000-gold pack, added to the 50 from the ad.
        Assert.Equal(1050, Ui.Gold);
        Assert.Equal(0, Ui.Crystal);
        Assert.Contains("text txtGold: 1,050", Show());
    }

    [Fact]
    public void SkinTabsPreviewOnceAndEquippingEarringFiveDressesTheMenuGirl()
    {
        // Earring 5 is unlocked before Start so the skin screen lists it as usable.
        GameManager.Instance.gameData.unlockSkin((int)SkinType.Earing, 5);
        Start();
        Tap("btSkin");
        SkinScreen scr = SkinScreen.Instance;
        string[] tabs = { "Shirt", "Hair", "Shoes", "Bag", "Earing" };
        for (int t = 0; t < 5; t++)
        {
            Tap("tab" + tabs[t]);
            for (int i = 0; i < 5; i++)
            {
                // Each tab shows only its own scroll view.
                Assert.Equal(i == t, scr.scrollContent[i].gameObject.activeSelf);
            }
            // Every tab lists 6 skins.
            Assert.Equal(6, scr.scrollContent[t].GetChild(0).GetChild(0).childCount);
        }
        Assert.Equal("scrollEaring", scr.scrollContent[4].name);
        Transform earrings = scr.scrollContent[4].GetChild(0).GetChild(0);

        // Preview only: the girl on the skin screen tries it, nothing is saved.
        Ui.Tap(earrings.GetChild(1).Find("bg"));
        Assert.Equal("earring_2", Ui.Worn(scr.changeClothes, "earRing"));
        // The saved earring is still the default 1.
        Assert.Equal(1, GameManager.Instance.gameData.getSkinUse((int)SkinType.Earing));

        // Child 4 is earring 5, the one unlocked above.
        Ui.Tap(earrings.GetChild(4).Find("btuse"));
        Assert.Equal(5, GameManager.Instance.gameData.getSkinUse((int)SkinType.Earing));
        // Equipping an earring leaves the bag unset at 0.
        Assert.Equal(0, GameManager.Instance.gameData.getSkinUse((int)SkinType.Bag));
        Assert.True(earrings.GetChild(4).Find("imgstatus").gameObject.activeSelf);
        // The earring worn before now offers its use button again.
        Assert.True(earrings.GetChild(0).Find("btuse").gameObject.activeSelf);

        // The tab was refreshed by the equip; one tap still previews once.
        int clicks = Clicks();
        Ui.Tap(earrings.GetChild(2).Find("bg"));
        // After the equip rebuilt the tab, a single preview tap plays exactly one click.
        Assert.Equal(clicks + 1, Clicks());

        Tap("btBack");
        Assert.Equal("earring_5", Ui.Worn(Ui.MenuGirl(), "earRing"));
        // The earring is dressed in the earRing slot, and the accessories slot stays empty.
        Assert.Null(Ui.Worn(Ui.MenuGirl(), "accessories"));
    }

    [Fact]
    public void SkinsBoughtWithGoldGemsOrAnAdAreEquippedAndTooLittleGoldOffersTheShop()
    {
        // 250 gold and 20 crystals are enough for shirts 2 and 4 but not shirt 5.
        GameManager.Instance.gameData.addGold(250);
        GameManager.Instance.gameData.addCrystal(20);
        Tap("btSkin");
        SkinScreen scr = SkinScreen.Instance;
        Transform shirts = scr.scrollContent[0].GetChild(0).GetChild(0);

        // Shirt 3 is unlocked by a rewarded ad: none with the project's adapters.
        Ui.Tap(shirts.GetChild(2).Find("btBuy"));
        // Without an ad adapter the ad fails and shirt 3 stays locked.
        Assert.Equal(0, GameManager.Instance.gameData.getStatusSkin(0, 3));
        TestAds.Add();
        Ui.Tap(shirts.GetChild(2).Find("btBuy"));
        Assert.Equal(1, GameManager.Instance.gameData.getStatusSkin(0, 3));
        // Unlocking by ad also equips it.
        Assert.Equal(3, GameManager.Instance.gameData.getSkinUse(0));

        // Shirt 2 costs 50 x 4 gold.
        Ui.Tap(shirts.GetChild(1).Find("btBuy"));
        Assert.Equal(50, Ui.Gold);
        Assert.Equal(2, GameManager.Instance.gameData.getSkinUse(0));
        Assert.Equal("shirt_2_a", Ui.Worn(scr.changeClothes, "shirt1"));
        // The skin screen's own gold counter is refreshed by the purchase.
        Assert.Equal("50", scr.moneyCtr.txtGold.text);
        Assert.True(shirts.GetChild(1).Find("imgstatus").gameObject.activeSelf);

        // Shirt 4 costs 5 x 4 crystals.
        Ui.Tap(shirts.GetChild(3).Find("btBuy"));
        Assert.Equal(0, Ui.Crystal);
        Assert.Equal(4, GameManager.Instance.gameData.getSkinUse(0));
        Assert.Equal("shirt_4_a", Ui.Worn(scr.changeClothes, "shirt1"));

        // Shirt 5 costs 400.
        Ui.Tap(shirts.GetChild(4).Find("btBuy"));
        Assert.Equal(50, Ui.Gold);
        // 400 is more than the 50 left, so nothing is bought or charged and a confirm popup opens.
        Assert.Equal(0, GameManager.Instance.gameData.getStatusSkin(0, 5));
        PopupConfirm confirm = PopupManager.Instance.CurrPop as PopupConfirm;
        Assert.NotNull(confirm);
        Assert.Equal("More Money", confirm.Title.text);
        Tap("btYes");
        Assert.IsType<ShopScreen>(ScreenManager.Instance.CurrScr);
        // Its yes button opens the shop on the gold tab.
        Assert.True(ShopScreen.Instance.scrollContent[0].gameObject.activeSelf);
    }

    [Fact]
    public void SettingsSwitchesOutlastARestartAndRateOpensTheStorePage()
    {
        Tap("btSetting");
        Tap("btSound");
        Tap("btMusic");
        Assert.Equal("sound_off", Ui.Sp(PopupSetting.Instance.btSound.transform.GetChild(0)));
        Assert.Equal("music_off", Ui.Sp(PopupSetting.Instance.btMusic.transform.GetChild(0)));

        // The log is cleared so that the no-sound check below covers only what happens after the
        // restart.
        log.Clear();
        Start();
        Tap("btSetting");
        Assert.Equal("sound_off", Ui.Sp(PopupSetting.Instance.btSound.transform.GetChild(0)));
        Assert.Equal("music_off", Ui.Sp(PopupSetting.Instance.btMusic.transform.GetChild(0)));
        Tap("btStore");
        // The restore button asks the store, which finds no past purchases.
        Assert.Contains("store: restore found nothing", log);
        Tap("btRate");
        Assert.Equal(StoreUrl, Application.lastOpenedURL);
        // Rating opens the store page and closes the settings popup.
        Assert.Null(PopupManager.Instance.CurrPop);
        // With sound off, none of these taps played a sound.
        Assert.DoesNotContain(log, l => l.StartsWith("♪"));

        Tap("btSetting");
        Tap("btSound");
        Tap("btMusic");
        Assert.Equal("sound_on", Ui.Sp(PopupSetting.Instance.btSound.transform.GetChild(0)));
        // Turning sound back on makes the taps play clicks again.
        Assert.Contains("♪ click", log);
    }

    [Fact]
    public void RatePopupOpensTheStoreFromThreeStarsOnly()
    {
        // The short wait lets the popup finish opening before its stars are tapped.
        PopupRate.Instance.Show();
        Wait(0.5f);
        // Star 2 lights the first two stars.
        Tap("star", 2);
        Transform stars = PopupRate.Instance.groupStar;
        Assert.Equal(new[] { "star_on", "star_on", "star_off", "star_off", "star_off" },
            Enumerable.Range(0, 5).Select(i => Ui.Sp(stars.GetChild(i))));
        Tap("btRate");
        // Below three stars the rate button only closes the popup.
        Assert.Null(Application.lastOpenedURL);
        Assert.Null(PopupManager.Instance.CurrPop);

        PopupRate.Instance.Show();
        Wait(0.5f);
        Tap("star", 3);
        Tap("btRate");
        // Three stars are enough to open the store page.
        Assert.Equal(StoreUrl, Application.lastOpenedURL);
    }

    [Fact]
    public void EventsTheCodeLogsReachAnalytics()
    {
        Tap("btSHop");
        Tap("tabGem");
        Ui.Tap(ShopCell(1, 0).Find("btBuy"));
        Tap("btBack");
        Tap("btSkin");
        Tap("tabBag");
        Tap("tabEaring");
        Ui.Tap(SkinScreen.Instance.scrollContent[4].GetChild(0).GetChild(0).GetChild(0).Find("bg"));
        Tap("btBack");
        Tap("btPlay");
        // Events arrive in tap order; skin tabs log their own names except the bag tab, which logs
        // skin_bg_show.
        Assert.Equal(new[]
        {
            "shop_gold_show", "shop_gem_show", "click_ads_shop", "click_shop_skin", "skin_shirt_show", "skin_bg_show",
            "skin_earing_show", "Play_level_001 mode=0",
        }, Services.Analytics.Events);
        // Each analytics event is also written to the log.
        Assert.Contains("analytics: Play_level_001 mode=0", log);
        Wait(1);
        Tap("restart");
        // A restart logs a restart event, then the play event again, after the first 8 events.
        Assert.Equal(new[] { "Play_level_001_restart", "Play_level_001 mode=0" }, Services.Analytics.Events.Skip(8));
    }
}
