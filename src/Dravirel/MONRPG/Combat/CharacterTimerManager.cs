/*
 * Holds three shared PXTimers for a character, evaluated every frame in Update. The static
 * Instance points only at the copy the local client has authority over, set once in Start.
 */
#pragma warning disable 109, 114, 219, 429, 162

using Mirror;
using Dravirel.Helpers;

namespace Dravirel.MONRPG.Combat
{
    public class CharacterTimerManager : NetworkBehaviour
    {
        public static CharacterTimerManager Instance;

        public PXTimer GroundMeleeTimer;
        public PXTimer DashTimer;
        public PXTimer CrouchMeleeTimer;

        void Start()
        {
            if (!hasAuthority)
            {
                return;
            }

            Instance = this;
        }

        void Update()
        {
            GroundMeleeTimer.Evaluate();
            DashTimer.Evaluate();
            CrouchMeleeTimer.Evaluate();
        }
    }
}
