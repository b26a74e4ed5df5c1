/*
 * Turns three melee combo hooks into ootii messages named MeleeCombo1Impulse, MeleeCombo2Impulse
 * and MeleeCombo3Impulse. Each is sent at once, with zero delay, from this GameObject to the
 * recipient ID that _noyahID returns. While isLance is set, none of the three hooks sends
 * anything.
 */
using UnityEngine;
using Dravirel.MONNetwork.Core;
using com.ootii.Messages;

namespace Dravirel.Character
{
        public class CharacterAnimationEvents : MonoBehaviour
        {
                /// <summary>
                /// When true, every Apply method returns before dispatching, so this character
                /// emits no impulse message at all.
                /// </summary>
                public bool isLance;
                public NoyahID _noyahID;

                public void ApplyMeleeCombo1Impulse()
                {
                        if (isLance)
                        {
                                return;
                        }

                        MessageDispatcher.SendMessage(gameObject, _noyahID.GetID(), "MeleeCombo1Impulse", null, 0);
                }

                public void ApplyMeleeCombo2Impulse()
                {
                        if (isLance)
                        {
                                return;
                        }

                        MessageDispatcher.SendMessage(gameObject, _noyahID.GetID(), "MeleeCombo2Impulse", null, 0);
                }

                public void ApplyMeleeCombo3Impulse()
                {
                        if (isLance)
                        {
                                return;
                        }

                        MessageDispatcher.SendMessage(gameObject, _noyahID.GetID(), "MeleeCombo3Impulse", null, 0);
                }
        }
}
