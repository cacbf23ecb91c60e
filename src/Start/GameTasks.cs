/*
 * Creates the QuestManager and OnlineGiftManager objects and fills in their data right after
 * adding each component: seven daily quests with three gift boxes, and five play-time rewards.
 */
using System.Collections.Generic;
using UnityEngine;
using OnlineGift;
using Quest;

/// <summary>
/// The daily quests and the online gifts, as their managers' inspector lists would hold them.
/// </summary>
public static class GameTasks
{
    public static void Build()
    {
        QuestManager quests = new GameObject("QuestManager").AddComponent<QuestManager>();
        // There is one quest per MissionType, since getQuest takes the first match by type. Boxes
        // open at 2, 4 and 7 completed quests, so the last one needs all seven.
        quests.questData = new QuestData
        {
            QuestList = new List<QuestOb>
            {
                Quest("Play 3 levels", MissionType.Play_count, 3, 50, 0),
                Quest("Win 2 levels", MissionType.Win, 2, 100, 0),
                Quest("Defeat a dog", MissionType.Kill_dog, 1, 50, 0),
                Quest("Defeat a soldier", MissionType.Kill_solider, 1, 50, 0),
                Quest("Defeat a boss", MissionType.Kill_boss, 1, 0, 10),
                Quest("Watch an ad", MissionType.Ads_day, 1, 0, 5),
                Quest("Get a skin in play", MissionType.Get_kind_in_play, 1, 0, 10),
            },
            // Completed quests that open the three boxes.
            giftBox = new int[] { 2, 4, 7 },
            giftBoxRcv = new QuestRcv[]
            {
                new QuestRcv { money = 100, diamond = 0 },
                new QuestRcv { money = 200, diamond = 10 },
                new QuestRcv { money = 500, diamond = 30 },
            },
        };

        OnlineGiftManager online = new GameObject("OnlineGiftManager").AddComponent<OnlineGiftManager>();
        // require is in minutes; OnlineGiftManager compares it times 60 with the seconds played,
        // so 20 unlocks at 1200 s. Each require also keys its claim flag, so the values must stay
        // distinct.
        online.onlineData = new OnlineData
        {
            // Minutes played today, and what each unlocks.
            ListMission = new List<OnlineGiftOb>
            {
                new OnlineGiftOb { require = 5, money = 50, diamond = 0 },
                new OnlineGiftOb { require = 10, money = 100, diamond = 0 },
                new OnlineGiftOb { require = 20, money = 0, diamond = 10 },
                new OnlineGiftOb { require = 30, money = 200, diamond = 0 },
                new OnlineGiftOb { require = 60, money = 0, diamond = 30 },
            },
        };
    }

    static QuestOb Quest(string name, MissionType type, int require, int money, int diamond)
    {
        // The icon name comes from the enum's name, so Kill_boss loads "ic_quest_Kill_boss".
        return new QuestOb
        {
            name = name,
            icQuest = StartUi.Sp("ic_quest_" + type),
            missionType = type,
            require = require,
            rcv = new QuestRcv { money = money, diamond = diamond },
        };
    }
}
