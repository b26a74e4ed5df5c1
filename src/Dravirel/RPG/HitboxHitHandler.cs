using UnityEngine;

namespace Dravirel.RPG
{
    /// <summary>
    /// Raised with each target a hitbox touches.
    /// </summary>
    public delegate void HitboxHitHandler(GameObject target);
}
