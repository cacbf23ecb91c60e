/*
 * Lists the timed online-play rewards, one card per mission held by OnlineGiftManager, and lets
 * the player claim them. Show remembers the main screen and builds the list, reusing existing
 * cards and cloning the first card for extras. Each card shows its gold or diamond amount, the
 * required minutes, and a claim button or a tick depending on the mission's stateRcv. Claiming
 * tells the manager, marks the mission received, redraws that card and refreshes the main screen's
 * money and online button.
 */
using OnlineGift;
using UnityEngine;
using UnityEngine.UI;
using selnero;
using selnero.sdk;

public class PopupOnlineGift : SingletonPopup<PopupOnlineGift>
{
    public Button btClose;
    public Transform containList;
    public Sprite[] spMoney;
    public Sprite[] spBt;

    MainScreen scr; 

    void Start()
    {
        btClose.onClick.AddListener(() => {
            GameManager.Instance.audio.PlaySound("click", 1, 0);
            OnCloseClick();
        });
    }
    void Update()
    {

    }
    public void Show(MainScreen mainscr)
    {
        scr = mainscr;
        base.Show();
        initpop();
    }
    void initpop()
    {
        float aspect = (float)Screen.width / Screen.height;
        float ratio = 1;
        // On screens narrower than 4:7 the grid cells shrink in proportion: a 1080x2400 screen has
        // aspect 0.45, giving ratio 0.7875 and cells of about 149.6 by 218.1.
        if (aspect*7 < 4)
        {
            ratio = aspect * 7 / 4;
        }
        if (ratio < 1)
        {
            containList.GetComponent<GridLayoutGroup>().cellSize = new Vector2(190 * ratio, 277 * ratio);
        }
        
        // The first child is the template; it must exist, and cards beyond the mission count are
        // left as they are.
        Transform temp = containList.GetChild(0);
        for (int i = 0; i < OnlineGiftManager.Instance.onlineData.ListMission.Count; i++)
        {
            Transform item;
            if (i < containList.childCount)
            {
                item = containList.GetChild(i);
            }
            else
            {
                item = Instantiate(temp, containList);
            }

            item.localScale = new Vector3(1, 1, 1);
            initItem(item, i, true);
        }
    }
    void initItem(Transform item, int idx, bool isInit)
    {
        OnlineGiftOb mission = OnlineGiftManager.Instance.onlineData.ListMission[idx];
        if (isInit)
        {
            // Gold is shown when the mission has money above zero, otherwise its diamond amount
            // with the second icon.
            if (mission.money > 0)
            {
                item.Find("icMoney").GetComponent<Image>().sprite = spMoney[0];
                item.Find("TXTMoney").GetComponent<Text>().text = "+" + mission.money;
            }
            else
            {
                item.Find("icMoney").GetComponent<Image>().sprite = spMoney[1];
                item.Find("TXTMoney").GetComponent<Text>().text = "+" + mission.diamond;
            }
            item.Find("TxtMission").GetComponent<Text>().text = mission.require + "minutes";

            // The listener is added every time the card is set up with isInit true, and it
            // captures this card and index.
            item.Find("Button").GetComponent<Button>().onClick.AddListener(()=> {
                onclickClaim(item, idx);
            });
        }
        // stateRcv 0 shows the button with the first sprite, 2 shows it with the second sprite,
        // and any other value hides it and shows the tick.
        if (mission.stateRcv == 0)
        {
            item.Find("Button").GetComponent<Image>().sprite = spBt[0];
            item.Find("Button").gameObject.SetActive(true);
            item.Find("Tick").gameObject.SetActive(false);
        }
        else
        {
            item.Find("Button").GetComponent<Image>().sprite = spBt[1];
            item.Find("Button").gameObject.SetActive(mission.stateRcv == 2);
            item.Find("Tick").gameObject.SetActive(!(mission.stateRcv == 2));
        }
    }
    void onclickClaim(Transform item, int idx)
    {
        GameManager.Instance.audio.PlaySound("click", 1, 0);
        OnlineGiftManager.Instance.claim(OnlineGiftManager.Instance.onlineData.ListMission[idx].require);
        OnlineGiftManager.Instance.onlineData.ListMission[idx].receiverGift();
        initItem(item, idx, false);
        if (scr != null)
        {
            scr.moneyCtr.updateMoney();
            scr.refreshBtOnl();
        }
    }
}
