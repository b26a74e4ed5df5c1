/*
 * Exposes the list of quest definitions through a static Instance set in Start, which QuestManager
 * polls for before looking quests up by id.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Project.Framework.Quest
{
    public class QuestDatabase : MonoBehaviour
    {
        public static QuestDatabase Instance;

        void Start()
        {
            Instance = this;
        }

        public List<QuestState> quests = new List<QuestState>();
    }
}
