/*
 * Fires one of three launchers on the owning client, facing against the unit's facingRight flag.
 */
using System.Collections.Generic;
using Mirror;
using UnityEngine;

namespace Dravirel.DefinitiveCombat.Misc
{

    public class NinnProjectile : NetworkBehaviour
    {

        public List<Launcher> launchers = new List<Launcher>();
        /// <summary>
        /// Filled from the Unit on the same GameObject in Start; the launch methods read its
        /// facingRight flag.
        /// </summary>
        public Unit unit;

        private void Start()
        {
            unit = GetComponent<Unit>();
        }

        public void LaunchProjectile1()
        {
            // Only the authority client launches. LaunchOnNetwork is expected to reach the other
            // clients.
            if (!this.hasAuthority)
                return;

            launchers[0].LaunchOnNetwork(!unit.facingRight);
        }

        public void LaunchProjectile2()
        {
            if (!this.hasAuthority)
                return;

            launchers[1].LaunchOnNetwork(!unit.facingRight);
        }

        public void LaunchProjectile3()
        {
            if (!this.hasAuthority)
                return;

            // This call indexes the launchers list at 2, so the list needs at least three entries.
            launchers[2].LaunchOnNetwork(!unit.facingRight);
        }
    }
}
