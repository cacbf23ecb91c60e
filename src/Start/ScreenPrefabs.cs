using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The screen prefabs ScreenManager instantiates: each holds the children its code reaches, and
/// each button is named after its field.
/// </summary>
public static class ScreenPrefabs
{
    /// <summary>
    /// Copies the show and hide clips View creates onto the screen's fields.
    /// </summary>
    static T NewScreen<T>(string name) where T : BaseScreen
    {
        AnimationClip show, hide;
        T scr = StartUi.View<T>(name, out show, out hide);
        scr.showAnimationClip = show;
        scr.hideAnimationClip = hide;
        return scr;
    }

    public static MainScreen Menu()
    {
        MainScreen scr = NewScreen<MainScreen>("MainScreen");
        Transform t = scr.transform;

        // Kept only as a GameObject here, while SkinScreen keeps the component Girl returns.
        scr.girl = StartUi.Girl("girl", t).gameObject;
        scr.lvTxt = StartUi.Txt("lvTxt", t, "Level 1");
        scr.moneyCtr = StartUi.MoneyBar(t);

        scr.btPlay = StartUi.Btn("btPlay", t);
        scr.btSetting = StartUi.Btn("btSetting", t);
        scr.btSHop = StartUi.Btn("btSHop", t);
        scr.btSkin = StartUi.Btn("btSkin", t);
        scr.btPack = StartUi.Btn("btPack", t);
        scr.btNoAds = StartUi.Btn("btNoAds", t);

        // The first-purchase offer with its countdown.
        scr.btFirstIAP = StartUi.Btn("btFirstIAP", t);
        // The countdown label is the offer button's child, and 24:00:00 is only its starting text.
        StartUi.Txt("Time", scr.btFirstIAP.transform, "24:00:00");

        scr.btRemoveAdsPack = StartUi.Btn("btRemoveAdsPack", t);

        // Child 0 of these two is the badge shown when a reward waits.
        scr.btOnlineGift = StartUi.Btn("btOnlineGift", t);
        // Made right after its button, so the badge is child 0; it starts hidden.
        StartUi.Txt("badge", scr.btOnlineGift.transform, "!", false);
        scr.btDailyquest = StartUi.Btn("btDailyquest", t);
        StartUi.Txt("badge", scr.btDailyquest.transform, "!", false);

        // The maker's own banner, hidden unless one is configured.
        GameObject mybn = StartUi.Btn("obMybn", t, false).gameObject;
        mybn.GetComponent<RectTransform>().sizeDelta = new Vector2(720, 100);
        scr.obMybn = mybn;
        return scr;
    }

    public static PlayScreen Play()
    {
        PlayScreen scr = NewScreen<PlayScreen>("PlayScreen");
        Transform t = scr.transform;
        scr.levelText = StartUi.Txt("levelText", t, "Level : 1");
        scr.restart = StartUi.Btn("restart", t);
        scr.homme = StartUi.Btn("homme", t);
        return scr;
    }

    public static ShopScreen Shop()
    {
        ShopScreen scr = NewScreen<ShopScreen>("ShopScreen");
        Transform t = scr.transform;

        scr.bgContent = StartUi.Img("bgContent", t, "bg_content");
        scr.btBack = StartUi.Btn("btBack", t);
        scr.moneyCtr = StartUi.MoneyBar(t);

        // Tab 0 gold, tab 1 gems: the plain tab buttons and their highlighted copies.
        scr.pnTab = StartUi.Node("pnTab", t).transform;
        // pnTab and pnTabSelected must keep the same gold-then-gem order.
        StartUi.Btn("tabGold", scr.pnTab);
        StartUi.Btn("tabGem", scr.pnTab);
        scr.pnTabSelected = StartUi.Node("pnTabSelected", t).transform;
        StartUi.Txt("tabGoldSelected", scr.pnTabSelected, "GOLD");
        StartUi.Txt("tabGemSelected", scr.pnTabSelected, "GEM");

        // Each tab scrolls a grid (child 0 / child 0) that the cells fill.
        scr.scrollContent = new Transform[]
        {
            ScrollView("scrollGold", t, 320, 390),
            ScrollView("scrollGem", t, 320, 390),
        };

        // Index 0 gold, 1 gem, in step with the tabs.
        scr.spbgitem = StartUi.Sps("bg_item_gold", "bg_item_gem");
        scr.spBt = StartUi.Sps("bt_ads", "bt_buy");
        scr.spIcmoney = StartUi.Sps("ic_gold", "ic_crystal");
        // Four pack pictures for each currency.
        scr.spPkgMoney = StartUi.Sps("pkg_gold_1", "pkg_gold_2", "pkg_gold_3", "pkg_gold_4");
        scr.spPkgGem = StartUi.Sps("pkg_gem_1", "pkg_gem_2", "pkg_gem_3", "pkg_gem_4");
        scr.ItemShop = ShopItem();
        return scr;
    }

    /// <summary>
    /// A shop cell: background, pack picture, amount, crossed-out price, buy button, sale badge.
    /// </summary>
    static Transform ShopItem()
    {
        // The same prefab name as the skin cell; only the children differ.
        GameObject item = Engine.NewPrefab("ItemShop");
        // Gives the cell a RectTransform so the Content grid can lay it out.
        item.AddComponent<RectTransform>();
        Transform t = item.transform;
        StartUi.Img("bg", t, "bg_item_gold");
        StartUi.Img("pkg", t, "pkg_gold_1");
        Transform rcv = StartUi.Node("rcv", t).transform;
        StartUi.Img("ic", rcv, "ic_gold");
        StartUi.Txt("Text", rcv, "0");
        StartUi.Txt("price", t, "");
        StartUi.Img("linetxt", t, "line");
        Button btBuy = StartUi.Btn("btBuy", t);
        StartUi.Txt("Text", btBuy.transform, "");
        StartUi.Img("Ads", btBuy.transform, "ic_ads");
        Transform sale = StartUi.Img("sale", t, "sale").transform;
        StartUi.Txt("Text", sale, "");
        return t;
    }

    public static SkinScreen Skin()
    {
        SkinScreen scr = NewScreen<SkinScreen>("SkinScreen");
        Transform t = scr.transform;

        scr.changeClothes = StartUi.Girl("girl", t);
        scr.spark = StartUi.Obj("spark", t, Vector3.zero).AddComponent<ParticleSystem>();
        scr.btBack = StartUi.Btn("btBack", t);
        scr.btBuyRandom = StartUi.Btn("btBuyRandom", t);
        scr.btBuyAll = StartUi.Btn("btBuyAll", t);
        scr.moneyCtr = StartUi.MoneyBar(t);

        // Tab buttons in the order the screen wires them.
        scr.pnTab = StartUi.Grid("pnTab", t, 125, 65);
        StartUi.Btn("tabShirt", scr.pnTab);
        StartUi.Btn("tabHair", scr.pnTab);
        StartUi.Btn("tabShoes", scr.pnTab);
        StartUi.Btn("tabBag", scr.pnTab);
        StartUi.Btn("tabEaring", scr.pnTab);

        // Highlights and lists by SkinType number.
        SkinType[] types = { SkinType.Shirt, SkinType.Hair, SkinType.Shoes, SkinType.Bag, SkinType.Earing };
        scr.pnTabSelected = StartUi.Grid("pnTabSelected", t, 125, 73);
        scr.scrollContent = new Transform[types.Length];
        for (int i = 0; i < types.Length; i++)
        {
            // The cast uses i, not types[i], so the array must list SkinType in numeric order;
            // only its length is read.
            SkinType type = (SkinType)i;
            // Names come out as, e.g., "tabShirtSelected" and "scrollShirt".
            Transform selected = StartUi.Img("tab" + type + "Selected", scr.pnTabSelected, "tab_selected").transform;
            // The label starts hidden and is upper-cased, e.g. "SHIRT".
            StartUi.Txt("Text", selected, type.ToString().ToUpper(), false);
            scr.scrollContent[i] = ScrollView("scroll" + type, t, 204, 228);
        }

        scr.spbgitem = StartUi.Sps("bg_item_locked", "bg_item_owned");
        scr.spBt = StartUi.Sps("bt_ads", "bt_buy");
        scr.spIcmoney = StartUi.Sps("ic_gold", "ic_crystal");
        scr.ItemShop = SkinItem();
        return scr;
    }

    /// <summary>
    /// A skin cell: background to preview, thumbnail, "in use" mark, use and buy buttons.
    /// </summary>
    static Transform SkinItem()
    {
        GameObject item = Engine.NewPrefab("ItemShop");
        item.AddComponent<RectTransform>();
        Transform t = item.transform;
        StartUi.Btn("bg", t);
        StartUi.Img("pkg", t);
        // The in-use mark and the use button start hidden.
        StartUi.Txt("imgstatus", t, "In use", false);
        StartUi.Btn("btuse", t, false);
        Button btBuy = StartUi.Btn("btBuy", t);
        StartUi.Img("ic", btBuy.transform, "ic_gold");
        StartUi.Txt("Text", btBuy.transform, "0");
        // The ad icon on the buy button starts hidden.
        StartUi.Img("Ads", btBuy.transform, "ic_ads", false);
        return t;
    }

    /// <summary>
    /// A scroll view: its Viewport holds the Content grid.
    /// </summary>
    static Transform ScrollView(string name, Transform parent, float cellWidth, float cellHeight)
    {
        // Returns the scroll root, not the grid; the grid is child 0 of its child 0.
        Transform scroll = StartUi.Node(name, parent).transform;
        Transform viewport = StartUi.Node("Viewport", scroll).transform;
        StartUi.Grid("Content", viewport, cellWidth, cellHeight);
        return scroll;
    }
}
