using System;
using UnityEngine;

namespace OnlineGift
{
    /// <summary>
    /// Counts today's play time and unlocks the rewards at their minutes; started afresh each day.
    /// </summary>
    public class OnlineGiftManager : MonoBehaviour
    {
        public static OnlineGiftManager Instance;
        public OnlineData onlineData;

        private float playTime;

        void Awake()
        {
            Instance = this;
            checkDay();
            playTime = PlayerPrefs.GetInt("online_time", 0);
            refresh();
        }

        /// <summary>
        /// On a new day the play time and the claimed rewards start again.
        /// </summary>
        void checkDay()
        {
            int today = int.Parse(DateTime.Now.ToString("yyyyMMdd"));
            if (PlayerPrefs.GetInt("online_day", 0) != today)
            {
                PlayerPrefs.SetInt("online_day", today);
                PlayerPrefs.SetInt("online_time", 0);
                foreach (OnlineGiftOb m in onlineData.ListMission)
                {
                    PlayerPrefs.SetInt("online_rcv_" + m.require, 0);
                }
                playTime = 0;
            }
        }

        void Update()
        {
            int before = (int)playTime;
            playTime += Time.deltaTime;
            // Saved, and the day and the states checked, once a whole second has passed.
            if ((int)playTime != before)
            {
                checkDay();
                PlayerPrefs.SetInt("online_time", (int)playTime);
                refresh();
            }
        }

        void refresh()
        {
            foreach (OnlineGiftOb m in onlineData.ListMission)
            {
                if (PlayerPrefs.GetInt("online_rcv_" + m.require, 0) == 1)
                {
                    m.stateRcv = 1;
                }
                else
                {
                    m.stateRcv = playTime >= m.require * 60 ? 2 : 0;
                }
            }
        }

        public bool hasGift()
        {
            checkDay();
            refresh();
            return onlineData.ListMission.Exists(m => m.stateRcv == 2);
        }

        /// <summary>
        /// Credits the reward of that many minutes once.
        /// </summary>
        public void claim(int require)
        {
            checkDay();
            refresh();
            OnlineGiftOb m = onlineData.ListMission.Find(o => o.require == require);
            if (m == null || m.stateRcv != 2)
            {
                return;
            }
            GameManager.Instance.gameData.addGold(m.money);
            GameManager.Instance.gameData.addCrystal(m.diamond);
            m.receiverGift();
        }
    }
}
