using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The popup prefabs PopupManager instantiates: each holds the children its code reaches, and
/// each button is named after its field.
/// </summary>
public static class PopupPrefabs
{
    /// <summary>
    /// Copies the show and hide clips View creates onto the popup's fields.
    /// </summary>
    static T NewPopup<T>(string name) where T : BasePopup
    {
        AnimationClip show, hide;
        T pop = StartUi.View<T>(name, out show, out hide);
        pop.showAnimationClip = show;
        pop.hideAnimationClip = hide;
        return pop;
    }

    /// <summary>
    /// A button that pops in with its own Animation clip once shown.
    /// </summary>
    static Button PopInButton(string name, Transform parent)
    {
        Button bt = StartUi.Btn(name, parent);
        bt.gameObject.AddComponent<Animation>().clip = new AnimationClip { name = "bt_popin", length = 0.3f };
        return bt;
    }

    public static PopupWin Win()
    {
        PopupWin pop = NewPopup<PopupWin>("PopupWin");
        Transform t = pop.transform;
        pop.moneyCtr = StartUi.MoneyBar(t);
        pop.txttime = StartUi.Txt("txttime", t, "00:00:00");
        pop.txtgold = StartUi.Txt("txtgold", t, "+0");
        pop.txtgem = StartUi.Txt("txtgem", t, "+0");
        pop.btHome = StartUi.Btn("btHome", t);
        pop.btX2 = StartUi.Btn("btX2", t);
        // The ad icon is a child of the x2 button, so it shows and hides with it.
        pop.icFree = StartUi.Img("icFree", pop.btX2.transform, "ic_ads").gameObject;
        pop.btNext = PopInButton("btNext", t);
        // Starts hidden.
        pop.waiting = StartUi.Txt("waiting", t, "Loading ad...", false).gameObject;
        return pop;
    }

    public static PopupLose Lose()
    {
        PopupLose pop = NewPopup<PopupLose>("PopupLose");
        Transform t = pop.transform;
        pop.moneyCtr = StartUi.MoneyBar(t);
        pop.txttime = StartUi.Txt("txttime", t, "00:00:00");
        pop.btHome = StartUi.Btn("btHome", t);
        pop.btTry = PopInButton("btTry", t);
        pop.btSkip = StartUi.Btn("btSkip", t);
        pop.btMoneySkip = StartUi.Btn("btMoneySkip", t);
        return pop;
    }

    public static PopupGiftSkin GiftSkin()
    {
        PopupGiftSkin pop = NewPopup<PopupGiftSkin>("PopupGiftSkin");
        Transform t = pop.transform;
        pop.txtTitle = StartUi.Txt("txtTitle", t, "NEW SKIN !!!");
        pop.girl = StartUi.Girl("girl", t);
        pop.btX2 = StartUi.Btn("btX2", t);
        pop.btNext = StartUi.Btn("btNext", t);
        pop.waiting = StartUi.Txt("waiting", t, "Loading ad...", false).gameObject;
        return pop;
    }

    public static PopupConfirm Confirm()
    {
        PopupConfirm pop = NewPopup<PopupConfirm>("PopupConfirm");
        Transform t = pop.transform;
        pop.Title = StartUi.Txt("Title", t, "");
        pop.Msg = StartUi.Txt("Msg", t, "");
        pop.btClose = StartUi.Btn("btClose", t);
        // Child 0 of yes and no is their label.
        pop.btYes = StartUi.Btn("btYes", t);
        // Added first under the button, which makes this label its child 0.
        StartUi.Txt("Text", pop.btYes.transform, "Yes");
        pop.btNo = StartUi.Btn("btNo", t);
        StartUi.Txt("Text", pop.btNo.transform, "No");
        return pop;
    }

    public static PopupSetting Setting()
    {
        PopupSetting pop = NewPopup<PopupSetting>("PopupSetting");
        Transform t = pop.transform;
        pop.btclose = StartUi.Btn("btclose", t);
        // Child 0 of sound and music shows the switch (sprite 0 off, 1 on).
        pop.btSound = StartUi.Btn("btSound", t);
        // The switch starts on the on sprite, which is index 1 of spSound.
        StartUi.Img("switch", pop.btSound.transform, "sound_on");
        pop.btMusic = StartUi.Btn("btMusic", t);
        StartUi.Img("switch", pop.btMusic.transform, "music_on");
        pop.btStore = StartUi.Btn("btStore", t);
        pop.btRate = StartUi.Btn("btRate", t);
        // Index 0 off, 1 on, the same order as the switch's states.
        pop.spSound = StartUi.Sps("sound_off", "sound_on");
        pop.spMusic = StartUi.Sps("music_off", "music_on");
        return pop;
    }

    public static PopupRate Rate()
    {
        PopupRate pop = NewPopup<PopupRate>("PopupRate");
        Transform t = pop.transform;
        pop.btClose = StartUi.Btn("btClose", t);
        // Five stars, tapped as "star N".
        pop.groupStar = StartUi.Node("groupStar", t).transform;
        // Every star has the same name, so they are told apart only by their order.
        for (int i = 0; i < 5; i++)
        {
            // All stars start on the off sprite, index 0 of spStar.
            StartUi.Btn("star", pop.groupStar).GetComponent<Image>().sprite = StartUi.Sp("star_off");
        }
        pop.btRate = StartUi.Btn("btRate", t);
        pop.spStar = StartUi.Sps("star_off", "star_on");
        return pop;
    }

    public static PopupDailyQuest DailyQuest()
    {
        PopupDailyQuest pop = NewPopup<PopupDailyQuest>("PopupDailyQuest");
        Transform t = pop.transform;
        pop.btClose = StartUi.Btn("btClose", t);

        // Child 0 is the row template, filled as the first quest.
        pop.containList = StartUi.Grid("containList", t, 580, 120);
        // The template is the grid's first child, so it is child 0.
        Transform row = StartUi.Node("item", pop.containList).transform;
        StartUi.Img("icQuest", StartUi.Node("Ic", row).transform);
        StartUi.Txt("Name", row, "");
        StartUi.Img("progress1", row, "progress_run");
        StartUi.Txt("Txtprg", row, "0/0");
        StartUi.Img("Ic_money", row, "ic_gold");
        StartUi.Txt("Txtrcv", row, "");
        Button claim = StartUi.Btn("claim", row);
        StartUi.Txt("Text", claim.transform, "GO");

        // Five step marks, then the three box counts.
        pop.groupStep = StartUi.Node("groupStep", t).transform;
        // Five step marks, one per child index 0 to 4.
        for (int i = 0; i < 5; i++)
        {
            StartUi.Img("step", pop.groupStep, "step_off");
        }
        // These come after the five steps, so they are children 5, 6 and 7 of groupStep.
        StartUi.Txt("Text1", pop.groupStep, "");
        StartUi.Txt("Text2", pop.groupStep, "");
        StartUi.Txt("Text3", pop.groupStep, "");

        // Three gift boxes; child 0 marks a box already opened.
        pop.btQuestComplete = new Button[3];
        for (int i = 0; i < 3; i++)
        {
            pop.btQuestComplete[i] = StartUi.Btn("btQuestComplete", t);
            // The opened mark is each box's only child and starts hidden.
            StartUi.Txt("opened", pop.btQuestComplete[i].transform, "opened", false);
        }

        pop.spbox = StartUi.Sps("box_1", "box_2", "box_3");
        pop.spbox1 = StartUi.Sps("box_closed", "box_ready");
        // The order of each sprite list sets the index every sprite is picked by.
        pop.spButton = StartUi.Sps("bt_free", "bt_go", "bt_claim");
        pop.spProgress = StartUi.Sps("progress_run", "progress_done");
        pop.spCom = StartUi.Sps("step_off", "step_on");
        // Index 0 gold, 1 crystal, the same pair the other screens use.
        pop.spMoney = StartUi.Sps("ic_gold", "ic_crystal");
        return pop;
    }

    public static PopupOnlineGift OnlineGift()
    {
        PopupOnlineGift pop = NewPopup<PopupOnlineGift>("PopupOnlineGift");
        Transform t = pop.transform;
        pop.btClose = StartUi.Btn("btClose", t);

        // Child 0 is the cell template, filled as the first reward.
        pop.containList = StartUi.Grid("containList", t, 190, 277);
        Transform cell = StartUi.Node("item", pop.containList).transform;
        StartUi.Img("icMoney", cell, "ic_gold");
        StartUi.Txt("TXTMoney", cell, "");
        StartUi.Txt("TxtMission", cell, "");
        StartUi.Btn("Button", cell);
        // The claimed tick starts hidden.
        StartUi.Txt("Tick", cell, "claimed", false);

        pop.spMoney = StartUi.Sps("ic_gold", "ic_crystal");
        pop.spBt = StartUi.Sps("bt_wait", "bt_claim");
        return pop;
    }

    public static PopupFirstIAP FirstIAP()
    {
        PopupFirstIAP pop = NewPopup<PopupFirstIAP>("PopupFirstIAP");
        Transform t = pop.transform;
        pop.btClose = StartUi.Btn("btClose", t);
        pop.btBuy = StartUi.Btn("btBuy", t);
        pop.girl = StartUi.Girl("girl", t);
        // Only the starting text; the countdown replaces it.
        pop.timeleft = StartUi.Txt("timeleft", t, "24:00:00");

        // Shirt, hair, shoes and earring thumbnails.
        pop.groupSkin = StartUi.Node("groupSkin", t).transform;
        // Four slots, in the order of the comment above.
        for (int i = 0; i < 4; i++)
        {
            Transform slot = StartUi.Node("skin", pop.groupSkin).transform;
            StartUi.Img("Image", slot);
        }
        pop.txtMoney = StartUi.Txt("txtMoney", t, "0");
        pop.txtDiamond = StartUi.Txt("txtDiamond", t, "0");
        pop.txtOldPrice = StartUi.Txt("txtOldPrice", t, "");
        // The new price sits on the buy button and the old one beside it.
        pop.txtnewPrice = StartUi.Txt("txtnewPrice", pop.btBuy.transform, "");
        return pop;
    }

    public static PackRemoveAds RemoveAdsPack()
    {
        PackRemoveAds pop = NewPopup<PackRemoveAds>("PackRemoveAds");
        Transform t = pop.transform;
        // Two separate store product ids, the plain pack and the sale pack.
        pop.skuId = "removeadspack";
        pop.skuSaleId = "removeadspacksale";
        pop.moneyCtr = StartUi.MoneyBar(t);
        pop.price = StartUi.Txt("price", t, "");
        pop.closeButton = StartUi.Btn("closeButton", t);
        pop.buyButton = StartUi.Btn("buyButton", t);
        pop.priceSale = StartUi.Txt("priceSale", pop.buyButton.transform, "");
        return pop;
    }
}
