using System;
using UnityEngine;

namespace Quest
{
    [Serializable]
    public class QuestRcv
    {
        public int money;
        public int diamond;
    }

    /// <summary>
    /// One daily quest. stateRcv is 0 in progress, 2 done and claimable, 1 claimed; progress is kept
    /// in PlayerPrefs under the mission type.
    /// </summary>
    [Serializable]
    public class QuestOb
    {
        public string name;
        public Sprite icQuest;
        public MissionType missionType;
        public int require;
        public QuestRcv rcv;

        [NonSerialized]
        public int currValue;
        [NonSerialized]
        public int stateRcv;

        public void load()
        {
            currValue = PlayerPrefs.GetInt("quest_value_" + missionType, 0);
            stateRcv = PlayerPrefs.GetInt("quest_state_" + missionType, 0);
        }

        public void save()
        {
            PlayerPrefs.SetInt("quest_value_" + missionType, currValue);
            PlayerPrefs.SetInt("quest_state_" + missionType, stateRcv);
        }

        /// <summary>
        /// Marks a done quest as claimed; the reward itself is credited by QuestManager.claim.
        /// </summary>
        public void receiverGift()
        {
            if (stateRcv == 2)
            {
                stateRcv = 1;
                save();
            }
        }
    }
}
