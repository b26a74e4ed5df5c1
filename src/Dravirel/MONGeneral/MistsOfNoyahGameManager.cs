/*
 * Registers itself in Awake as MON.manager, making the assigned forestBGS track reachable through
 * that reference.
 */
using Dravirel.Buff;
using Dravirel.Item;
using Dravirel.MONGeneral;
using UnityEngine;

namespace Dravirel.MONGeneral
{
    public class MistsOfNoyahGameManager : MonoBehaviour
    {
        
        [Header("Audio")]
        public Track forestBGS;

        public void Awake()
        {
            MON.manager = this;
        }

    }
}
