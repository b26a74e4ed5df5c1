/*
 * Builds the list of talents from this GameObject's direct children when it wakes. Once Init is
 * called, it becomes the static Instance and hands the player's NoyahID to every collected talent.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using TordeVel.Internationalization;
using Dravirel.MONNetwork.Core;
using Dravirel.ProcSystem;

namespace Dravirel.RPG.Talents {
    public class TalentTree : MonoBehaviour
    {
        public List<Talent> talents = new List<Talent>();

        public List<Talent> unlockedTalents = new List<Talent>();
        public List<Talent> lockedTalents = new List<Talent>();

        public NoyahID noyahID;

        public static TalentTree Instance;

        public bool init = false;
        

        public void Init(NoyahID noyahID) {
            Instance = this;
            init = true;
            this.noyahID = noyahID;

            foreach (Talent talent in talents) {
                talent.Init(noyahID);
            }
        }


        public void Awake() {
            LoadTalents();
        }

        /// <summary>
        /// Only direct children are inspected. A child's own Talent goes into both talents and
        /// lockedTalents, while talents gathered through a ProcContainer join talents alone. The
        /// lists are not cleared first, so a second call adds every entry again.
        /// </summary>
        public void LoadTalents() {
            
            for (int i = 0; i < transform.childCount; i++) {
                var child =transform.GetChild(i).gameObject;
                var talent = child.GetComponent<Talent>();
                var container = child.GetComponent<ProcContainer>();

                if (talent != null) {
                    talents.Add(talent);
                    lockedTalents.Add(talent);
                }
                if (container != null) {
                    Debug.Log("Adedou!");
                    talents.AddRange(container.CollectTalents());
                }
            }
        }
    }
}
