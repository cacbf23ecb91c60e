/*
 * Plays the shipped levels end to end from the menu: launch, play, rope cuts, wins, losses, the
 * win and lose popups, and the play screen's restart and home buttons. PlayLevel stores a level
 * number and restarts so the menu starts at that level. CutGirlLevel1 and BoneThenGirlLevel3
 * replay the swipes and waits that solve levels 1 and 3. OverlayUnder checks that the dim overlay
 * sits just below the top popup. The game-time waits after each swipe are long enough for the
 * level to end before its popup is read.
 */
using Quest;
using UnityEngine;
using Xunit;

/// <summary>
/// Launch, play, cut, win, lose and the play screen's buttons, through the three shipped levels.
/// </summary>
public class PlayTests : GameTest
{
    static void CutGirlLevel1()
    {
        // A horizontal swipe at y 3 from x -2 to 2, which cuts the girl's rope in level 1.
        Swipe(-2, 3, 2, 3);
    }

    /// <summary>
    /// Level 3's winning order: the bone for the dog first, then the girl, who takes the gift.
    /// </summary>
    static void BoneThenGirlLevel3()
    {
        Swipe(0, 3.5f, 2, 3.5f);
        // The dog takes 4 s to go for the bone, and the girl's fall, walk to the gift and win take
        // 12 s more.
        Wait(4);
        Swipe(-4.2f, 3.5f, -2.4f, 3.5f);
        Wait(12);
    }

    void PlayLevel(int level)
    {
        // Start reloads the menu, which reads this stored level.
        PlayerPrefs.SetInt("CurrentLevel", level);
        Start();
        Tap("btPlay");
        Wait(1);
    }

    /// <summary>
    /// The dim overlay is shown just under the popup on top of the stack.
    /// </summary>
    static bool OverlayUnder(BasePopup top)
    {
        RectTransform overlay = PopupManager.Instance.mTranparent;
        return PopupManager.Instance.CurrPop == top && overlay.gameObject.activeSelf
            && overlay.GetSiblingIndex() == top.transform.GetSiblingIndex() - 1;
    }

    [Fact]
    public void LaunchShowsMenuAndKeepsProgressOverRestart()
    {
        string menu = Show();
        Assert.Contains("== MainScreen (top) ==", menu);
        Assert.Contains("text lvTxt: Level 1", menu);
        Assert.Contains("text txtGold: 0", menu);
        // The first-purchase countdown shows 23 or 24 hours left.
        Assert.Matches(@"text Time: 2[34]:\d\d:\d\d", menu);
        Assert.Contains("button btFirstIAP", menu);

        PlayerPrefs.SetInt("CurrentLevel", 3);
        // Gold and level set before Start must still show after it.
        GameManager.Instance.gameData.addGold(120);
        Start();
        menu = Show();
        Assert.Contains("text lvTxt: Level 3", menu);
        Assert.Contains("text txtGold: 120", menu);
    }

    [Fact]
    public void PlayLoadsLevelWithTutorialHandAndCountsPlay()
    {
        Tap("btPlay");
        Wait(1);
        string play = Show();
        Assert.Contains("text levelText: Level : 1", play);
        Assert.Contains("== level Level_1 ==", play);
        Assert.True(Find<HanTut>().gameObject.activeSelf);
        Assert.Equal(GamePlayState.Play, GameManager.Instance.playState);
        // Starting play adds one to the Play_count quest.
        Assert.Equal(1, QuestManager.Instance.questData.QuestList.Find(q => q.missionType == MissionType.Play_count).currValue);
        Assert.Contains("♪ bg_1", log);
    }

    [Fact]
    public void SwipeBesideRopeCutsNothingAndAcrossItDropsTheGirl()
    {
        Tap("btPlay");
        Wait(1);
        Character girl = Find<Character>();
        float hangY = girl.transform.position.y;

        // A swipe right of the rope, from 2 to 4, leaves her hanging at the same height.
        Swipe(2, 3, 4, 3);
        Wait(1);
        Assert.Equal(1, girl.isHang);
        Assert.Equal(hangY, girl.transform.position.y, 1);

        CutGirlLevel1();
        Wait(0.5f);
        Assert.Equal(0, girl.isHang);
        Assert.True(girl.transform.position.y < hangY - 1);
        // Cutting the rope removes the tutorial hand.
        Assert.Null(Find<HanTut>());
        Assert.Contains("♪ cut_rope", log);
    }

    [Fact]
    public void WinCreditsOnceAdvancesAndNextPlaysTheNextLevel()
    {
        Tap("btPlay");
        Wait(1);
        CutGirlLevel1();
        Wait(8);
        string win = Show();
        Assert.Contains("== PopupWin (top) ==", win);
        Assert.Contains("text txtgold: +20", win);
        Assert.Matches(@"text txttime: 00:00:\d\d", win);
        Assert.Equal(20, GameManager.Instance.gameData.gold);
        // The win pays 20 gold once and moves the saved level to 2.
        Assert.Equal(2, PrefsUtils.CurrentLevel);

        Tap("btX2");
        Wait(3);
        // With no ad adapter, x2 adds nothing.
        Assert.Equal(20, GameManager.Instance.gameData.gold);

        Tap("btNext");
        Wait(1);
        Assert.Contains("== level Level_2 ==", Show());
        Assert.Equal(GamePlayState.Play, GameManager.Instance.playState);
    }

    [Fact]
    public void SecondWinShowsAndCreditsTheWinPopupAgain()
    {
        Tap("btPlay");
        Wait(1);
        CutGirlLevel1();
        Wait(8);
        Tap("btHome");
        Wait(1);
        Assert.Contains("== MainScreen (top) ==", Show());

        PlayLevel(1);
        CutGirlLevel1();
        Wait(8);
        Assert.Contains("text txtgold: +20", Show());
        // Winning the same level again pays another 20, for 40 in total.
        Assert.Equal(40, GameManager.Instance.gameData.gold);
    }

    [Fact]
    public void WaterFirstCoolsTheLavaAndTheGirlWins()
    {
        PlayLevel(2);
        // This swipe drops the water first, turning the lava into a Chipboard-tagged surface that
        // no longer attacks.
        Swipe(-0.5f, 3.5f, 1.5f, 3.5f);
        Wait(3);
        LavaPit lava = Find<LavaPit>();
        Assert.False(lava.isAttack);
        Assert.Equal("Chipboard", lava.tag);

        Swipe(-4.2f, 3.5f, -2, 3.5f);
        Wait(10);
        Assert.Contains("== PopupWin (top) ==", Show());
        Assert.Equal(3, PrefsUtils.CurrentLevel);
    }

    [Fact]
    public void GirlFirstDiesInLavaAndLosePopupAnswers()
    {
        PlayLevel(2);
        // This swipe drops the girl first, so she lands in active lava.
        Swipe(-4.2f, 3.5f, -2, 3.5f);
        Wait(8);
        string lose = Show();
        Assert.Contains("== PopupLose (top) ==", lose);
        Assert.Matches(@"text txttime: 00:00:\d\d", lose);
        Assert.Equal(GamePlayState.Lose, GameManager.Instance.playState);
        Assert.Contains("analytics: level_002_die_because_LavaPit", log);

        Tap("btMoneySkip");
        // With no crystals, skipping asks for money in a confirm popup stacked on the lose popup.
        Assert.Contains("text Msg: Not enough money?", Show());
        Assert.True(OverlayUnder(PopupConfirm.Instance));
        Tap("btYes");
        Wait(1);
        // Closing the confirm moves the overlay back under the lose popup.
        Assert.True(OverlayUnder(PopupLose.Instance));

        GameManager.Instance.gameData.addCrystal(150);
        Tap("btMoneySkip");
        Wait(1);
        // The skip costs 100 crystals (150 down to 50) and goes straight to level 3.
        Assert.Equal(50, GameManager.Instance.gameData.crystal);
        Assert.Equal(3, PrefsUtils.CurrentLevel);
        Assert.Contains("== level Level_3 ==", Show());
    }

    [Fact]
    public void TryReplaysTheLostLevel()
    {
        PlayLevel(2);
        Swipe(-4.2f, 3.5f, -2, 3.5f);
        Wait(8);
        // A further 1.5 s after the loss before tapping Try.
        Wait(1.5f);
        Tap("btTry");
        Wait(1);
        Assert.Equal(GamePlayState.Play, GameManager.Instance.playState);
        Assert.False(Find<Character>().isDie);
        Assert.Equal(2, PrefsUtils.CurrentLevel);
        Assert.DoesNotContain("PopupLose", Show());
    }

    [Fact]
    public void BoneFirstCollectsChestAndShowsGiftBeforeWin()
    {
        PlayLevel(3);
        Swipe(0, 3.5f, 2, 3.5f);
        Wait(4);
        // After the bone swipe the dog is occupied with it, so the girl can pass.
        Assert.True(Find<Dog>().isRecreative);

        Swipe(-4.2f, 3.5f, -2.4f, 3.5f);
        Wait(12);
        string gift = Show();
        Assert.Contains("== PopupGiftSkin (top) ==", gift);
        // The chest opens a skin-gift popup before the win popup.
        Assert.Contains("NEW ", gift);

        Wait(1);
        Tap("btNext");
        Wait(1);
        string win = Show();
        Assert.Contains("== PopupWin (top) ==", win);
        Assert.Contains("text txtgold: +70", win);
        // Level 3 pays 70 gold, including the chest.
        Assert.Equal(70, GameManager.Instance.gameData.gold);
    }

    [Fact]
    public void WithEveryShirtOwnedTheGiftIsAHair()
    {
        foreach (SkinOb shirt in GameManager.Instance.skinData.listShirts)
        {
            // Skin type 0 is shirts; owning every shirt leaves none to give.
            GameManager.Instance.gameData.unlockSkin(0, shirt.id);
        }
        PlayLevel(3);
        BoneThenGirlLevel3();
        Assert.Contains("text txtTitle: NEW HAIR !!!", Show());
    }

    [Fact]
    public void GirlFirstIsKilledByTheDog()
    {
        PlayLevel(3);
        Swipe(-4.2f, 3.5f, -2.4f, 3.5f);
        Wait(10);
        Assert.True(Find<Character>().isDie);
        Assert.Contains("== PopupLose (top) ==", Show());
    }

    [Fact]
    public void RestartReplaysAndHomeReturnsToMenu()
    {
        Tap("btPlay");
        Wait(1);
        CutGirlLevel1();
        Wait(1);
        Tap("restart");
        Wait(1);
        Character girl = Find<Character>();
        // A restart after the cut hangs the girl again.
        Assert.Equal(1, girl.isHang);
        Assert.Equal(GamePlayState.Play, GameManager.Instance.playState);

        Tap("homme");
        Wait(1);
        Assert.Contains("== MainScreen (top) ==", Show());
        Assert.Equal(GamePlayState.None, GameManager.Instance.playState);
        // Home ends play and removes the level's girl.
        Assert.Null(Find<Character>());
    }

    [Fact]
    public void ClearingLevelFiveOffersTheRemoveAdsPackThenTheWinPopup()
    {
        // The pack flag is stored as 0 before clearing level 5, and the test then expects the pack
        // before the win popup.
        PlayerPrefs.SetInt("enable_remove_ads_pack", 0);
        PlayLevel(5);
        Swipe(-2, 3, 2, 3);
        Wait(8);
        Assert.Contains("== PackRemoveAds (top) ==", Show());
        Tap("closeButton");
        Wait(1);
        Assert.Contains("== PopupWin (top) ==", Show());
    }

    [Fact]
    public void RewardedAdDoublesTheWinSkipsALostLevelAndUnlocksTheGiftSkin()
    {
        PlayLevel(3);
        TestAds.Add();
        BoneThenGirlLevel3();
        Tap("btX2");
        Wait(1);
        int unlocked = 0;
        foreach (SkinType type in new[] { SkinType.Shirt, SkinType.Hair, SkinType.Shoes, SkinType.Bag, SkinType.Earing })
        {
            for (int id = 1; id <= 6; id++)
            {
                // Each unlocked skin is stored under its type and id; summing every type's ids 1
                // to 6 counts the unlocks.
                unlocked += PlayerPrefs.GetInt("key_skindata_" + (int)type + "_" + id, 0);
            }
        }
        // Exactly one skin was unlocked, by the ad on the gift popup's x2 button.
        Assert.Equal(1, unlocked);
        Assert.Contains("== PopupWin (top) ==", Show());
        Tap("btX2");
        Wait(2);
        // The ad doubles level 3's 70 gold to 140.
        Assert.Equal(140, GameManager.Instance.gameData.gold);
        Assert.Contains("text txtgold: +140", Show());

        Tap("btNext");
        Wait(1);
        // Killing the girl on level 4 reaches the lose popup without a level solution.
        Find<Character>().Die(ObstanceType.None);
        Wait(2);
        Tap("btSkip");
        Wait(1);
        Assert.Equal(GamePlayState.Play, GameManager.Instance.playState);
        // The ad-paid skip goes past level 4 and starts level 5.
        Assert.Equal(5, PrefsUtils.CurrentLevel);
    }
}
