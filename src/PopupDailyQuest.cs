/*
 * Shows the daily quest list and a row of milestone gift boxes with step markers. Show records the
 * main screen and opens the popup. initpop then shrinks the list grid on narrow screens, binds the
 * box buttons, redraws boxes and markers through initStatusCom, and builds one row per quest from
 * QuestManager data. It reuses existing children and clones the first child for any extra rows. A
 * row button starts a game, plays a rewarded ad or claims a finished quest; each action updates
 * QuestManager, then redraws that row and the box markers. Which boxes are opened is kept as bits
 * of the PlayerPrefs int "quest_giftbox_rcv".
 */
using UnityEngine;
using UnityEngine.UI;
using Quest;
using selnero.sdk;

public class PopupDailyQuest : SingletonPopup<PopupDailyQuest>
{
    public Button btClose;
    public Transform containList;
    public Transform groupStep;
    /// <summary>
    /// Box buttons, indexed in step with the giftBox thresholds and the bit masks used in
    /// initStatusCom and onclickBox.
    /// </summary>
    public Button[] btQuestComplete;
    /// <summary>
    /// spbox holds the per-box look set in initpop; spbox1[1] replaces it once a box's threshold is
    /// reached.
    /// </summary>
    public Sprite[] spbox;
    public Sprite[] spbox1;
    public Sprite[] spButton;
    public Sprite[] spProgress;
    public Sprite[] spCom;
    public Sprite[] spMoney;
    /// <summary>
    /// Main screen passed to Show. When it is null, boxes cannot be opened and a claim skips the
    /// money refresh.
    /// </summary>
    private MainScreen scr;
    void Start()
    {
        btClose.onClick.AddListener(() => {
            GameManager.Instance.audio.PlaySound("click");
            OnCloseClick();
        });
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void Show(MainScreen mainscr)
    {
        scr = mainscr;
        Show();
        initpop();
    }

    private void initpop()
    {
        // Cells shrink in proportion when aspect is below 4/7. For example, 1080x2400 gives aspect
        // 0.45, aspect*7 = 3.15 and scale ≈ 0.79, so cells become about 457x95 instead of 580x120.
        // At 4/7 or wider, the layout's own cell size is kept.
        float aspect = (float)Screen.width / Screen.height;
        float scale = 1;
        if (aspect*7<4)
        {
            scale = (aspect * 7) / 4;
        }
        if (scale < 1)
        {
            containList.GetComponent<GridLayoutGroup>().cellSize = new Vector2(580 * scale, 120 * scale);
        }
        for (int i = 0; i < btQuestComplete.Length; i++)
        {
            // Copies the index so each listener captures its own value, not the shared loop
            // variable's final value.
            int idx = i;
            btQuestComplete[i].GetComponent<Image>().sprite = spbox[i];
            btQuestComplete[i].onClick.RemoveAllListeners();
            btQuestComplete[i].onClick.AddListener(()=> {
                onclickBox(idx);
            });
        }

        initStatusCom();
        // The first child serves as the template that extra rows are cloned from when there are
        // more quests than existing children.
        Transform item = containList.GetChild(0);
        for (int i = 0; i < QuestManager.Instance.questData.QuestList.Count; i++)
        {
            Transform itemnew;
            if (i < containList.childCount)
            {
                itemnew = containList.GetChild(i);
            }
            else
            {
                itemnew = GameObject.Instantiate(item, containList);
            }
            itemnew.localScale = Vector3.one;
            initItem(itemnew, i, true);
        }
    }

    private void initStatusCom()
    {
        // Resets the first five step markers to the unreached sprite before the loop below lights
        // the reached ones.
        for (int i = 0; i < 5; i++)
        {
            groupStep.GetChild(i).GetComponent<Image>().sprite = spCom[0];
        }
        groupStep.Find("Text1").GetComponent<Text>().text = QuestManager.Instance.questData.giftBox[0]+"";
        groupStep.Find("Text2").GetComponent<Text>().text = QuestManager.Instance.questData.giftBox[1]+"";
        groupStep.Find("Text3").GetComponent<Text>().text = QuestManager.Instance.questData.giftBox[2]+"";
        var currcom = QuestManager.Instance.countCom();
        // Bit j of the stored int belongs to box j: 0x01 to box 0, 0x02 to box 1 and 0x04 to box
        // 2.
        int[] mask = new int[] { 0x01, 0x02, 0x04 };
        // Walks from index 2 down and stops at the first threshold reached, so that box decides
        // how much is lit. With thresholds 2, 4 and 6 and 5 quests done, i=2 fails and i=1 passes.
        // Boxes 0 and 1 get the reached sprite, and markers 0 to 2 light up (i*2+1 = 3). If no
        // threshold is reached, every marker stays unlit.
        for (int i = 2; i >=0; i--)
        {
            var require = QuestManager.Instance.questData.giftBox[i];
            if (require <= currcom)
            {
                int rcvState = PlayerPrefs.GetInt("quest_giftbox_rcv", 0);
                for (int j = 0; j <= i; j++)
                {
                    btQuestComplete[j].GetComponent<Image>().sprite = spbox1[1];
                    int received = rcvState & mask[j];
                    // The box's first child is active only while that box's bit is set in the
                    // stored int.
                    btQuestComplete[j].transform.GetChild(0).gameObject.SetActive(received != 0);
                }

                for (int j = 0; j < i*2+1; j++)
                {
                    groupStep.GetChild(j).GetComponent<Image>().sprite = spCom[1];
                }

                break;
            }
        }
    }

    /// <summary>
    /// isInit true also fills the fixed fields: icon, name and reward. False redraws only the
    /// progress bar and the button.
    /// </summary>
    private void initItem(Transform item, int idx, bool isInit)
    {
        QuestOb obmission = QuestManager.Instance.questData.QuestList[idx];

        if (isInit)
        {
            item.Find("Ic").GetChild(0).GetComponent<Image>().sprite = obmission.icQuest;
            item.Find("Name").GetComponent<Text>().text = obmission.name;
        }

        // stateRcv 0 draws partial progress; any other value draws a full bar. For example,
        // currValue 3 of require 5 fills 0.6. The float cast avoids integer division, which would
        // give 0.
        if (obmission.stateRcv == 0)
        {
            item.Find("progress1").GetComponent<Image>().sprite = spProgress[0];
            item.Find("progress1").GetComponent<Image>().fillAmount = obmission.currValue / (float)obmission.require;
        }
        else
        {
            item.Find("progress1").GetComponent<Image>().sprite = spProgress[1];
            item.Find("progress1").GetComponent<Image>().fillAmount = 1;
        }
        item.Find("Txtprg").GetComponent<Text>().text = obmission.currValue+"/"+obmission.require;
        if (isInit)
        {
            if (obmission.rcv.diamond>0)
            {
                item.Find("Ic_money").GetComponent<Image>().sprite = spMoney[1];
                item.Find("Txtrcv").GetComponent<Text>().text = "+" + obmission.rcv.diamond; ;
            }
            else
            {
                item.Find("Ic_money").GetComponent<Image>().sprite = spMoney[0];
                item.Find("Txtrcv").GetComponent<Text>().text = "+" + obmission.rcv.money;
            }
        }

        // Ads_day quests are advanced here by watching an ad, labelled FREE; every other type is
        // labelled GO and leads to play.
        string txt = "FREE";
        if (!obmission.missionType.Equals(MissionType.Ads_day))
        {
            txt = "GO";
        }
        // initItem is rerun on the same row after each action, so old listeners must be dropped
        // first.
        item.Find("claim").GetComponent<Button>().onClick.RemoveAllListeners();
        if (obmission.stateRcv == 0)
        {
            item.Find("claim").GetChild(0).GetComponent<Text>().text = txt;
            if (!obmission.missionType.Equals(MissionType.Ads_day))
            {
                item.Find("claim").GetComponent<Image>().sprite = spButton[1];
                item.Find("claim").GetComponent<Button>().onClick.AddListener(() => {
                    gotoPlay();
                });
            }
            else
            {
                item.Find("claim").GetComponent<Image>().sprite = spButton[0];
                item.Find("claim").GetComponent<Button>().onClick.AddListener(() =>
                {
                    watchAds(item, idx);
                });
            }
            
        }
        else
        {
            item.Find("claim").GetComponent<Image>().sprite = spButton[2];
            item.Find("claim").GetChild(0).GetComponent<Text>().text = "CLAIM";
            item.Find("claim").GetComponent<Button>().onClick.AddListener(() => {
                onclickClaim(item, idx);
            });
            // In the finished branch, only stateRcv 2 leaves CLAIM clickable; other nonzero values
            // show it but disable it.
            item.Find("claim").GetComponent<Button>().interactable = obmission.stateRcv == 2;
        }
    }

    private void watchAds(Transform item, int idx)
    {
        GameManager.Instance.audio.PlaySound("click");
        // Only AD_REWARD_OK advances the Ads_day quest; any other ad state changes nothing. The
        // row and the boxes are then redrawn in place without rebuilding the list.
        AdsHelper.Instance.showGift((AD_State state) => {
            if (state== AD_State.AD_REWARD_OK)
            {
                QuestManager.Instance.updateQuest(MissionType.Ads_day, 1);
                initItem(item, idx, false);
                initStatusCom();
                FIRhelper.logEvent("watch_ads_quest");
            }                
        });
    }

    private void gotoPlay()
    {
        GameManager.Instance.audio.PlaySound("click");
        // Play_count is incremented when the popup finishes hiding, before the play screen opens
        // and the game starts.
        Hide(()=>{
            QuestManager.Instance.updateQuest(MissionType.Play_count, 1);
            PlayScreen.Instance.Show(() => {
                GameManager.Instance.PlayGame();
            });
        });
    }

    private void onclickClaim(Transform item, int idx)
    {
        GameManager.Instance.audio.PlaySound("click");
        // Claims by mission type, then calls receiverGift on the quest, then redraws the row with
        // isInit false so only the bar and button change.
        QuestManager.Instance.claim(QuestManager.Instance.questData.QuestList[idx].missionType);
        QuestManager.Instance.questData.QuestList[idx].receiverGift();
        initItem(item, idx, false);
        initStatusCom();
        if (scr != null)
        {
            scr.moneyCtr.updateMoney();
        }        
    }

    private void onclickBox(int idx)
    {
        if (scr!=null)
        {
            int[] mask = new int[] { 0x01, 0x02, 0x04 };
            // Only a box whose bit is clear and whose threshold is reached by countCom is opened;
            // after that, the money, main screen quest button and box markers are refreshed.
            int state = PlayerPrefs.GetInt("quest_giftbox_rcv", 0) & mask[idx];
            var currcom = QuestManager.Instance.countCom();
            if (state==0 && QuestManager.Instance.questData.giftBox[idx] <= currcom)
            {
                QuestManager.Instance.getBox(idx);                
                scr.moneyCtr.updateMoney();
                scr.refreshBtQuest();
                initStatusCom();
            }
        }
    }
}
