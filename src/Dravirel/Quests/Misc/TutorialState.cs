/*
 * Serializable record of tutorial progress: a started flag, a finished flag and the current quest
 * index.
 */
using System;
using UnityEngine;
using Photon;
using Photon.Pun;

namespace Dravirel.Quests.Misc
{
    [Serializable]
    public class TutorialState
    {
        public bool init;
        public bool concluded;
        public int currentQuest;
    }
}
