/*
 * Shows the in-game level label and wires the restart and home buttons. onCreate adds the
 * listeners. onStart refreshes the label, offsets it once and requests ad loads. Update slides an
 * optional test transform every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using selnero.sdk;
using UnityEngine.Events;
using System.Runtime.ExceptionServices;

public class PlayScreen : SingletonScreen<PlayScreen>
{
    public Button restart;
    public Button homme;

    public Text levelText;

    public Transform test;

    public float speedtest = 2;
    public void Show()
    {
        Show(null, null, false);
    }

    protected override void onCreate()
    {

        // homme is wired only inside this check, so a missing restart button also leaves home
        // unwired.
        if (restart != null)
        {
            restart.onClick.AddListener(delegate {
                // Level 7 logs "Play_level_007_restart", because d3 pads the number to three
                // digits.
                FIRhelper.logEvent(string.Format("Play_level_{0:d3}_restart", PrefsUtils.CurrentLevel));
                GameManager.Instance.PlayGame();
                // The full ad is requested after PlayGame, and once it closes another is loaded
                // for the same level.
                AdsHelper.Instance.showFull(false, PrefsUtils.CurrentLevel, true, delegate (AD_State state)
                {
                    if (state == AD_State.AD_CLOSE)
                    {
                        AdsHelper.Instance.loadFull4ThisTurn(false, PrefsUtils.CurrentLevel, true);
                    }
                });
            });
            homme.onClick.AddListener(GameManager.Instance.Home); 
        }
    }

    protected override void onStart()
    {
        levelText.text = "Level : " + PrefsUtils.CurrentLevel;


        if (!isCallTouch)
        {
            isCallTouch = true;
            RectTransform rtran = levelText.GetComponent<RectTransform>();
            // With dytouch 0.03 both anchors drop by 0.035 of the parent's height, so the rect
            // keeps its size.
            rtran.anchorMin -= new Vector2(0, ScreenManager.dytouch+0.005f);
            rtran.anchorMax -= new Vector2(0, ScreenManager.dytouch + 0.005f);
        }

        base.onStart();

        AdsHelper.Instance.loadGift4ThisTurn();
        AdsHelper.Instance.loadFull4ThisTurn(false, PrefsUtils.CurrentLevel + 1, true);
    }

    protected override void onStop()
    {
        base.onStop();
    }

    protected override void onDestroyScr()
    {
        base.onDestroyScr();
    }
    public void UpdateLevel()
    {
        levelText.text = "Level : " + PrefsUtils.CurrentLevel;
    }

    private void Update()
    {
        if(test)
        {
            // Moves by speedtest world units per frame, not scaled by time: at 60 fps and
            // speedtest 2 that is 120 units a second.
            test.position += new Vector3(speedtest,0,0);
        }
    }
}
