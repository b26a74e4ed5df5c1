/*
 * On the server, watches the invasion portals. Once every portal's currentHp is at or below zero,
 * it ends the faction's attack and revives the portals for the next invasion.
 */
using System.Collections.Generic;
using Mirror;
using UnityEngine;

namespace Dravirel.Factions {
    public class InvasionManager : MonoBehaviour {
        public FactionManager faction;

        public List<Unit> portals = new List<Unit>();

        void Update() {
            if (!faction.isServer) {
                return;
            }

            // Counts portals at or below zero hp. With an empty list the end condition (0 >= 0)
            // holds on every frame.
            int deadPortals = 0;
            foreach (Unit portal in portals) {
                if (portal.currentHp <= 0) {
                    deadPortals++;
                }
            }

            // check if the event needs to end
            if (deadPortals >= portals.Count) {
                faction.StopAttack();
                Restore();
            }
        }

        public void Restore() {
            foreach (Unit portal in portals) {
                portal.dead = false;
                portal.immune = false;
                // Health returns to full hp and the collider is re-enabled so the portals can be
                // hit again.
                portal.currentHp = portal.hp;
                portal._collider2D.enabled = true;
            }
        }
    }
}
