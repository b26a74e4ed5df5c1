/*
 * Holds one public GateType value on a scene object.
 */
using Dravirel.Misc;
using UnityEngine;

namespace UW1
{
    public class Gate : MonoBehaviour
    {
        #region Properties
        public GateType type;
        #endregion
    }
}
