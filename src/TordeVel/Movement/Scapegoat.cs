/*
 * On the server only, and while On, gives the Rigidbody2D an upward impulse of jumpHeight whenever
 * its whole-unit x position has not changed for more than scapegoatTime seconds. Example: with 2.5
 * s, a body resting between x 3.0 and 3.99 is pushed up 2.5 s after its x last changed, and again
 * every 2.5 s while x stays the same.
 */
using Mirror;
using UnityEngine;

namespace TordeVel.Movement
{
    public class Scapegoat : NetworkBehaviour
    {

        public float scapegoatTime = 2.5f;
        public float delayToTurnOn = 5f;
        public float jumpHeight = 30;

        public bool On;

        private Rigidbody2D rb2d;
        public float checkTime;

        private int lastX;

        void Start()
        {

            rb2d = GetComponent<Rigidbody2D>();
        }

        void Update()
        {

            if (!isServer)
            {
                return;
            }

            if (!On)
            {
                return;
            }

            // The cast truncates toward zero, so x values of -0.5 and 0.5 both count as 0.
            int X = (int)rb2d.position.x;

            if (X != lastX)
            {

                checkTime = Time.time;
                lastX = X;

            }

            if (Time.time > checkTime + scapegoatTime)
            {

                rb2d.AddForce(Vector2.up * jumpHeight, ForceMode2D.Impulse);
                checkTime = Time.time;
            }

        }

        public void TurnOn()
        {

            // Returning early when already on means a second call never restarts a running timer.
            if (On)
            {
                return;
            }

            delayToTurnOn = 0f;

            On = true;

            checkTime = Time.time;
            // With lastX reset to 0, the first Update that finds the body away from x 0 restarts
            // the timer.
            lastX = 0;
        }

        public void TurnOff()
        {

            On = false;
        }
    }
}
