/*
 * Gives a networked mob a health bar on the server: Start spawns the prefab at pos under the
 * canvas tagged IngameCanvas and fills it from the unit's hp. Update then keeps the bar on pos,
 * and OnHit passes damage to the bar.
 */
using Mirror;
using UnityEngine;

namespace Dravirel.Combat.UI
{
    public class MobHealthBarManager : NetworkBehaviour
    {
        public GameObject prefab;

        GameObject _instance;
        HealthBar _healthBar;
        Unit _unit;

        public Transform pos;

        void Start()
        {
            // Clients skip creation, so _instance stays null there and Update does nothing.
            if (!isServer) return;
            
            _unit = GetComponent<Unit>();

            var canvas = GameObject.FindGameObjectWithTag("IngameCanvas");
            if (canvas)
            {
                _instance = Instantiate(prefab, pos.position, Quaternion.identity, canvas.transform);

                if (_instance)
                    _healthBar = _instance.GetComponent<HealthBar>();

                // The bar follows the unit's bar point; without an origin it destroys itself.
                if (_healthBar)
                    _healthBar.originObject = pos.gameObject;
                
                if (_healthBar && _unit)
                    _healthBar.SetHP(_unit.hp);
            }
        }

        private void Update()
        {
            if (_instance)
            {
                // Copies the world position each frame so the bar tracks the mob as it moves.
                _instance.transform.position = pos.position;
            }
        }

        public void DeleteHealthBar()
        {
            Destroy(_instance);
        }

        public void OnHit(float damage, GameObject attacker)
        {
            _healthBar.ChangeHP(damage);
        }
    }
}
