/*
 * Serializable bundle of BaseBuff entries with a shared icon, duration, malefic flag and
 * translation ids, whose Use fires each contained buff in turn.
 */
using System.Collections.Generic;
using Dravirel.RPG;
using Dravirel.Data;
using UnityEngine;
using MEC;
using System;

namespace Dravirel.Buff
{
    [Serializable]
    public class BuffGroup
    {
        public string groupId;
        public BuffArchetype groupArchetype;
        
        [Header("Buffs")]
        public List<BaseBuff> buffs = new List<BaseBuff>();

        public Sprite icon;

        public float duration;
        public bool isMalefic;

        [Header("Intl")]
        public string translationTitleId;
        public string translationDescriptionId;
        public string defaultTitle; 
        public string defaultDescription; 

        public CoroutineHandle endRoutine;

        /// <summary>
        /// Calls Use on each entry in list order; an empty list does nothing.
        /// </summary>
        public void Use()
        {
            foreach(BaseBuff buff in buffs)
            {
                buff.Use();
            }
        }
    }
}
