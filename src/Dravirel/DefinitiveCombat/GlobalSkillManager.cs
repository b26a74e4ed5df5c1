/*
 * Keeps one registry of Skill assets for the whole process, keyed by each skill's ID string;
 * LoadDatabase fills it, Get looks skills up and Reset swaps in an empty dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

using Dravirel.DefinitiveCombat.Scriptable;

namespace Dravirel.DefinitiveCombat {

    public static class GlobalSkillManager {
        #region Static
        public static Dictionary<string, Scriptable.Skill> skills = new Dictionary<string, Scriptable.Skill>();

        public static void Reset() {
            skills = new Dictionary<string, Scriptable.Skill>();
        }

        /// <summary>
        /// Null entries are skipped, and entries with a null or empty ID are logged and skipped. A
        /// later skill with an ID already present is logged and dropped, so the first one loaded
        /// wins. Loading again adds to the current entries unless Reset runs first.
        /// </summary>
        public static void LoadDatabase(List<Scriptable.Skill> skillList) {
            foreach (Scriptable.Skill skill in skillList) {
               
                if (skill == null) continue;
                if (skill.ID == null || skill.ID.Equals("")) {
                    Debug.Log(string.Format("<size='18'>BUFF: {0} has an invalid ID</size>", skill)); continue;
                }
                if (!skills.ContainsKey(skill.ID)) skills.Add(skill.ID, skill);
                else Debug.Log(string.Format("<size='18'>Duplicate BUFF ID on: {0} || The {1} already has this ID </size>", skill, skills[skill.ID]));

            }
        }

        /// <summary>
        /// Returns null rather than throwing for an unknown key.
        /// </summary>
        public static Scriptable.Skill Get(string key) {
            if (skills.ContainsKey(key)) {
                return skills[key];
            } else {
                return null;
            }
        }
        #endregion
    }
}
