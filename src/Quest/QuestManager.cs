/*
 * Keeps the daily quests in PlayerPrefs and pays their rewards. Each public method first runs
 * checkDay, which on a new calendar day zeroes every quest and the box bitmask, and otherwise
 * reloads the saved values. A quest goes from 0 (in progress) to 2 (claimable) once its count
 * reaches require, then to 1 (claimed). The number of quests not at 0 decides which gift boxes
 * open, and each claimed box is one bit of a single saved int.
 */
using System;
using UnityEngine;

namespace Quest
{
    /// <summary>
    /// Daily quests, kept in PlayerPrefs and started afresh each calendar day.
    /// </summary>
    public class QuestManager : MonoBehaviour
    {
        public static QuestManager Instance;
        public QuestData questData;

        void Awake()
        {
            Instance = this;
            checkDay();
        }

        /// <summary>
        /// On a new day every quest and the claimed boxes start again; otherwise the saved
        /// progress is loaded.
        /// </summary>
        void checkDay()
        {
            // The date as a yyyyMMdd number; it is only tested for equality with the saved one, so
            // any change of day, forward or back, resets everything.
            int today = int.Parse(DateTime.Now.ToString("yyyyMMdd"));
            bool isNewDay = PlayerPrefs.GetInt("quest_day", 0) != today;
            if (isNewDay)
            {
                PlayerPrefs.SetInt("quest_day", today);
                PlayerPrefs.SetInt("quest_giftbox_rcv", 0);
            }
            foreach (QuestOb q in questData.QuestList)
            {
                // On a new day the zeros are saved too, so a later load reads them and not an
                // earlier day's values.
                if (isNewDay)
                {
                    q.currValue = 0;
                    q.stateRcv = 0;
                    q.save();
                }
                else
                {
                    q.load();
                }
            }
        }

        QuestOb getQuest(MissionType type)
        {
            return questData.QuestList.Find(q => q.missionType == type);
        }

        public void updateQuest(MissionType type, int value = 1)
        {
            checkDay();
            QuestOb q = getQuest(type);
            // Only in-progress quests move; a done or claimed quest ignores further progress, and
            // a type with no listed quest is skipped.
            if (q == null || q.stateRcv != 0)
            {
                return;
            }
            // Clamped to require: with require 3, currValue 2 and value 5, it becomes 3 and the
            // quest turns claimable.
            q.currValue = Mathf.Min(q.require, q.currValue + value);
            if (q.currValue >= q.require)
            {
                q.stateRcv = 2;
            }
            q.save();
        }

        public int countCom()
        {
            checkDay();
            int count = 0;
            foreach (QuestOb q in questData.QuestList)
            {
                if (q.stateRcv != 0)
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// A done quest or a reached box waits to be claimed.
        /// </summary>
        public bool hasGift()
        {
            int com = countCom();
            foreach (QuestOb q in questData.QuestList)
            {
                if (q.stateRcv == 2)
                {
                    return true;
                }
            }
            int rcv = PlayerPrefs.GetInt("quest_giftbox_rcv", 0);
            for (int i = 0; i < questData.giftBox.Length; i++)
            {
                // Bit i of rcv set means box i was claimed. With giftBox 2, 4, 7, a count of 4 and
                // rcv 1, box 0 is skipped and box 1 makes this true.
                if (questData.giftBox[i] <= com && (rcv & (1 << i)) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Credits a done quest's reward once.
        /// </summary>
        public void claim(MissionType type)
        {
            checkDay();
            QuestOb q = getQuest(type);
            if (q == null || q.stateRcv != 2)
            {
                return;
            }
            // Credits the reward before marking the quest claimed; the state check above stops a
            // second call from paying again.
            addReward(q.rcv);
            q.receiverGift();
        }

        /// <summary>
        /// Credits a box and sets its bit in "quest_giftbox_rcv".
        /// </summary>
        public void getBox(int idx)
        {
            checkDay();
            int rcv = PlayerPrefs.GetInt("quest_giftbox_rcv", 0);
            if ((rcv & (1 << idx)) != 0)
            {
                return;
            }
            addReward(questData.giftBoxRcv[idx]);
            PlayerPrefs.SetInt("quest_giftbox_rcv", rcv | (1 << idx));
        }

        void addReward(QuestRcv rcv)
        {
            GameManager.Instance.gameData.addGold(rcv.money);
            GameManager.Instance.gameData.addCrystal(rcv.diamond);
        }
    }
}
