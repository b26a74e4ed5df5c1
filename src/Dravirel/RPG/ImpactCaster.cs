/*
 * Subscribes to the sibling Hitbox's hit event in Start, then for each target it strikes, spawns a
 * pooled copy of the impact prefab at that target's position and plays its ImpactFX.
 */
using Lean.Pool;
using Dravirel.RPG.Misc;
using UnityEngine;

namespace Dravirel.RPG
{
    public class ImpactCaster : MonoBehaviour
    {
        public GameObject impact;

        private Hitbox _hitbox;

        // Start is called before the first frame update
        void Start()
        {
            _hitbox = GetComponent<Hitbox>();
            _hitbox.OnHitTarget += Hit;
        }

        void Hit(GameObject target)
        {
            GameObject impactFx = LeanPool.Spawn(impact, null);
            impactFx.transform.position = target.transform.position;
            impactFx.GetComponent<ImpactFX>().Play();
        }
    }
}
