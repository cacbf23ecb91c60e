using System;
using System.Collections.Generic;

namespace Quest
{
    /// <summary>
    /// The quest list and the three gift boxes, set in the scene. giftBox holds how many quests must
    /// be complete to open each box, giftBoxRcv what each box gives.
    /// </summary>
    [Serializable]
    public class QuestData
    {
        public List<QuestOb> QuestList;
        public int[] giftBox;
        public QuestRcv[] giftBoxRcv;
    }
}
