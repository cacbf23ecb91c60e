using System;
using System.Collections.Generic;
using UnityEngine;

namespace OnlineGift
{
    /// <summary>
    /// A reward for minutes played today. stateRcv is 0 not yet, 2 claimable, 1 claimed.
    /// </summary>
    [Serializable]
    public class OnlineGiftOb
    {
        public int require;
        public int money;
        public int diamond;

        [NonSerialized]
        public int stateRcv;

        /// <summary>
        /// Marks a claimable reward as claimed; OnlineGiftManager.claim credits it.
        /// </summary>
        public void receiverGift()
        {
            if (stateRcv == 2)
            {
                stateRcv = 1;
                PlayerPrefs.SetInt("online_rcv_" + require, 1);
            }
        }
    }

    [Serializable]
    public class OnlineData
    {
        public List<OnlineGiftOb> ListMission;
    }
}
