using UnityEngine;

namespace Dravirel.RPG
{
    /// <summary>
    /// Raised with the player a HurtDamager has just hurt.
    /// </summary>
    public delegate void HurtDelegate(GameObject target);
}
