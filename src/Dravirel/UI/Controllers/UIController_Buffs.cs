/*
 * Keeps one pooled buff icon for each buff in the buff manager's list. Every frame, Update spawns
 * an icon for any buff whose id has no icon yet. Remove is the only path that drops an icon: it
 * takes the icon out of the list and despawns it.
 */
using System.Collections.Generic;
using System.Linq;
using Lean.Pool;
using Dravirel.Inventory;
using Dravirel.RPG;
using Dravirel.UI.Tooltips;
using Dravirel.UI.Visualizers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Dravirel.UI.Controllers
{
    public class UIController_Buffs : MonoBehaviour
    {
        public List<Visualizer_Buffs> uIBuffs = new List<Visualizer_Buffs>();

        public GameObject container;
        public GameObject buffPrefab;
        
        private void Update()
        {
            if (BuffManager.Instance == null) return;
            foreach (BuffInfo bi in BuffManager.Instance.buffs)
            {
                // Matching is by id, so a buff already shown doesn't get a second icon. The lookup
                // scans the whole icon list for every buff on every frame.
                if (uIBuffs.FirstOrDefault(u => u.buff.id.Equals(bi.id)) == null)
                {
                    var go = LeanPool.Spawn(buffPrefab, container.transform);
                    Visualizer_Buffs vb = go.GetComponent<Visualizer_Buffs>();
                    vb.SetBuff(bi);
                    // Gives the icon a reference back to this controller, through which Remove can
                    // be reached.
                    vb.controller = this;
                    uIBuffs.Add(vb);
                }
            }
        }

        public void Remove(string id)
        {
            Visualizer_Buffs buff = uIBuffs.FirstOrDefault(vb => vb.buff.id.Equals(id));
            // Every list entry with this id is dropped, while only the first match found above is
            // despawned.
            uIBuffs.RemoveAll(vb => vb.buff.id.Equals(id));
            LeanPool.Despawn(buff);
        }
    }
}
