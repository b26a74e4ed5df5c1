/*
 * Turns a Hitter's hit reports into damage. Start subscribes ApplyDamage to the Hitter and tracks
 * the current day from the object tagged TimeManager. ApplyDamage scales the damage by that day,
 * hits the target's Damageable and raises the events. Projectiles then remove themselves after a
 * hit.
 */
using Dravirel.DayCycle;
using UnityEngine;
using UnityEngine.Events;

namespace Dravirel.Combat
{
    [System.Serializable]
    public class OnHitEvent : UnityEvent<GameObject>
    { }

    public class Damager : MonoBehaviour
    {
        public float damage;
        public GameObject target;

        //Types..
        public bool isProjectile;

        //Hitter
        [SerializeField]
        private Hitter _hitter;

        public delegate void Damage();

        public event Damage onDamage;
        public OnHitEvent onDamageGUI;

        private int currentDay;

        private void Start()
        {
            _hitter.onHit += ApplyDamage;

            DayCounter dayCounter = GameObject.FindGameObjectWithTag("TimeManager").GetComponent<DayCounter>();
            currentDay = dayCounter.daysPassed;
            dayCounter.onDayPassed.AddListener(DayEnd);
        }

        public void DayEnd(int newDay)
        {
            this.currentDay = newDay;
        }

        public void ApplyDamage(GameObject target, GameObject attacker)
        {
            this.target = target;

            Damageable damageable = target.GetComponent<Damageable>();

            if (damageable != null)
            {
                // Each day adds 5% to the base damage: 10 damage on day 4 becomes 10 * (4 * 0.05 +
                // 1) = 12.
                float damageDoing = this.damage * ((currentDay * 0.05f) + 1);

                damageable.Hit(damageDoing, attacker);

                if (onDamage != null)
                    onDamage.Invoke();
            }

            // Raised for every hit, even when the target has no Damageable.
            onDamageGUI.Invoke(target);

            if (isProjectile)
            {
                if (GetComponent<ProjectileAudioSource>() != null)
                    GetComponent<ProjectileAudioSource>().Instantiate();

                // A projectile disables its collider and is destroyed after one hit, so it cannot
                // hit again.
                GetComponent<Collider2D>().enabled = false;
                Destroy(this.GetComponent<Rigidbody2D>());
                Destroy(this.gameObject);
            }
        }
    }
}
