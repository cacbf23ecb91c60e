/*
 * Popup that shows two store prices and buys the remove-ads package, then updates the main screen
 * and a money display. Show must run before the buy button is pressed, because the purchase
 * callback calls into the MainScreen that Show stores.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using selnero.sdk;

public class PackRemoveAds : SingletonPopup<PackRemoveAds>
{
    public string skuId;
    public string skuSaleId;
    public PnMoneyCtr moneyCtr;
    public Text price;
    public Text priceSale;
    public Button closeButton;
    public Button buyButton;
    MainScreen scr;

    void Start()
    {
        price.text = InappHelper.Instance.getPrice(skuId);
        priceSale.text = InappHelper.Instance.getPrice(skuSaleId);
        closeButton.onClick.AddListener(Hide);
        buyButton.onClick.AddListener(() =>
        {
            // The purchase always uses skuSaleId; skuId only supplies the text shown in price.
            InappHelper.Instance.BuyPackage(skuSaleId, cb =>
            {
                // Only status 1 is acted on; any other result leaves the popup open.
                if (cb.status == 1)
                {
                    this.scr.HidePackRemoveAds();
                    PrefsUtils.EnableRemoveAdsPack = 0;
                    // When this popup's own money panel is hidden, the first PnMoneyCtr found in
                    // the scene is refreshed instead.
                    var moneyCtr = this.moneyCtr.gameObject.activeSelf ? this.moneyCtr : FindObjectOfType<PnMoneyCtr>();
                    if(moneyCtr != null) moneyCtr.updateMoney();
                    Hide();
                }
            });
        });
    }

    public void Show(MainScreen mainscr, Action closeAction = null)
    {
        scr = mainscr;
        Show(null, true, closeAction);
        // The money panel is visible only when a close action is passed in.
        moneyCtr.gameObject.SetActive(closeAction != null);
    }
}
