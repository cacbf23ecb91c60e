/*
 * Holds the single game session. It starts a level through LevelManager, tracks the play state and
 * start time, and shows the win, lose or gift popups when Character reports an outcome.
 * Character.Die acts only while playState is Play, which PlayGame sets and OnWin and OnLose change
 * at once. Instance is assigned in Awake, so other objects can reach it only after that.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using selnero.sdk;

public class GameManager : MonoBehaviour
{
    public static GameManager Instance;
    public GameData gameData;
    public SkinData skinData;
    public SoundManager audio;

    public GamePlayState playState;
    private float startTime;
    private bool isBouns = false;
    public int isTut = 0;

    [HideInInspector]
    public bool isgiftSkin;

    private void Awake()
    {
        Input.multiTouchEnabled = false;
        Instance = this;
        this.skinData.init();

        if (PrefsUtils.CurrentLevel == 1)
        {
            // The tutorial flag is read only when the saved level is 1, and defaults to 1.
            this.isTut = PlayerPrefs.GetInt("is_show_tut", 1);
        }
    }

    private void Start()
    {
        SoundManager.Instance.PlayMusic("home", 0);
    }

    public void PlayGame()
    {
        this.isBouns = false;
        this.resetGiftSkin();
        SoundManager.Instance.PauseSound();
        HanTut.reset4NewPlay();
        LevelManager.Instance.LoadLevel(PrefsUtils.CurrentLevel);

        // GetPlayTime measures from this moment.
        startTime = Time.time;

        playState = GamePlayState.Play;

        int mode = PlayerPrefs.GetInt("mode_level", 0);
        FIRhelper.logEvent(string.Format("Play_level_{0:d3}", PrefsUtils.CurrentLevel), "mode", mode);
    }

    public void resetGiftSkin()
    {
        this.isgiftSkin = false;
    }

    public void SkipLevel()
    {
        PrefsUtils.CurrentLevel++;

        PlayGame();
    }


    public IEnumerator OnWin(float delay)
    {
        this.playState = GamePlayState.Win;
        // The level counter advances before the delay, so the check below sees the next level.
        // Finishing level 5 gives 6 and offers the remove-ads pack, passing ShowWinOrGift to that
        // popup.
        PrefsUtils.CurrentLevel++;
        yield return new WaitForSeconds(delay);

        SoundManager.Instance.PlaySound("win", 1f, 0);
        SoundManager.Instance.PauseMusic();

        if (PrefsUtils.CurrentLevel == 6)
        {
            var scr = SingletonScreen<MainScreen>.Instance;
            PrefsUtils.EnableRemoveAdsPack = 1;
            SingletonPopup<PackRemoveAds>.Instance.Show(scr, ShowWinOrGift);

            scr.ShowPackRemoveAds();
        }
        else
        {
            ShowWinOrGift();
        }
    }


    public void ShowWinOrGift()
    {
        if (Instance.isgiftSkin)
        {
            // The reward passed is 20, or 70 if AddBouns was called during this play.
            SingletonPopup<PopupGiftSkin>.Instance.Show(GetPlayTime(), 20 + (isBouns ? 50 : 0), 0);
        }
        else
        {
            SingletonPopup<PopupWin>.Instance.Show(GetPlayTime(), 20 + (isBouns ? 50 : 0), 0);
        }
    }

    public IEnumerator OnLose()
    {
        this.playState = GamePlayState.Lose;
        this.resetGiftSkin();
        yield return new WaitForSeconds(0.25f);

        SoundManager.Instance.PlaySound("lose", 1f, 0);
        SoundManager.Instance.PauseMusic();

        SingletonPopup<PopupLose>.Instance.Show(GetPlayTime());
    }

    public void AddBouns()
    {
        isBouns = true;
    }

    public void Home()
    {
        LevelManager.Instance.KillLevel();
        SingletonScreen<PlayScreen>.Instance.finishScr();
        playState = GamePlayState.None;
        SoundManager.Instance.PauseMusic();
        SoundManager.Instance.PlayMusic("home", 0);
    }

    public int GetPlayTime()
    {
        // Whole seconds since PlayGame, truncated, so 12.9 seconds gives 12.
        return (int)(Time.time - startTime);
    }
}
