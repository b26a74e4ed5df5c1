/*
 * Spawns floating damage numbers under the canvas tagged IngameCanvas, which Start finds, at
 * _point shifted sideways by a random amount. Each overload sets the number and the color choice
 * on a new DamageMeter, then calls Init.
 */
using UnityEngine;

namespace Dravirel.Combat.UI
{
    public class DamageMeterManager : MonoBehaviour
    {
        [SerializeField]
        private GameObject _prefab;

        [SerializeField]
        private Transform _point;

        [SerializeField]
        private Vector2 _rangeToSpawn = new Vector2(-1, 1);

        private Transform _canvas;

        private void Start()
        {
            _canvas = GameObject.FindGameObjectWithTag("IngameCanvas").transform;
        }

        public void ShowDamage(float damage, GameObject attacker)
        {
            // Random.Range with floats includes both ends, so the default range puts the number up
            // to one unit left or right of _point.
            float actualRange = Random.Range(_rangeToSpawn.x, _rangeToSpawn.y);

            Vector3 hitPosition = _point.position;
            hitPosition.x += actualRange;

            DamageMeter damageMeter = Instantiate(_prefab, hitPosition, Quaternion.identity, _canvas).GetComponent<DamageMeter>();
            // The cast truncates: 12.7 shows as 12.
            damageMeter.damage = (int)damage;
            damageMeter.Init(false);
        }

        public void ShowDamage(bool positive, int damage)
        {
            float actualRange = Random.Range(_rangeToSpawn.x, _rangeToSpawn.y);

            Vector3 hitPosition = _point.position;
            hitPosition.x += actualRange;

            DamageMeter damageMeter = Instantiate(_prefab, hitPosition, Quaternion.identity, _canvas).GetComponent<DamageMeter>();
            // The sign is dropped, so -5 shows as 5, and only positive decides the color.
            damageMeter.damage = Mathf.Abs(damage);
            damageMeter.Init(positive);
        }

        public void ShowGatherDamage(float damage)
        {
            float actualRange = Random.Range(_rangeToSpawn.x, _rangeToSpawn.y);

            Vector3 hitPosition = _point.position;
            hitPosition.x += actualRange;

            DamageMeter damageMeter = Instantiate(_prefab, hitPosition, Quaternion.identity, _canvas).GetComponent<DamageMeter>();
            // The cast comes before Abs: -3.6 becomes -3, then 3.
            damageMeter.damage = Mathf.Abs((int)damage);
            damageMeter.Init(false);
        }
    }
}
