/*
 * Server-only watcher that polls the Unit's HP every frame and raises OnMinionDie once when HP
 * reaches zero or below; the died flag latches, so later frames never raise it again.
 */
using Mirror;

namespace Dravirel.DefinitiveCombat
{
    public class MinionTracker : NetworkBehaviour
    {
        Unit unit;
        public delegate void MinionDieDelegate();
        public event MinionDieDelegate OnMinionDie;
        public SummonController summonController;
        public bool died = false;
        private void Start()
        {
            if (!isServer)
                return;
            unit = GetComponent<Unit>();
        }
        private void Update()
        {
            if (!isServer)
                return;

            if(unit.currentHp <= 0 && !died)
            {
                if (OnMinionDie != null)
                    OnMinionDie();
                died = true;
            }
        }
    }
}
