/*
 * Counts current down by one whole step per elapsed second of Time.time until it reaches end.
 * StartCountdown must run first so the reference time is set, and then UpdateCountdown is polled
 * repeatedly.
 */
using UnityEngine;

namespace TordeVel
{
    public class Chronometer
    {

        public float start;
        public float current;
        public float end;

        float previous;

        public Chronometer(float start, float current = 0, float end = 0)
        {
            this.start = start;
            this.current = current;
            this.end = end;
            
        }

       public int StartCountdown(float start, float current, float end = 0)
        {

            this.start = start;
            this.current = current;
            this.end = end;

            previous = Time.time;

            return (int)this.current;
        }

        public int UpdateCountdown()
        {

            if (current > end)
            {

                // At most one step is taken per call, so time lost between calls more than a
                // second apart is not made up. Example: with current 10 and end 0, it returns 10,
                // then 9 a second later, and finally 0 once current reaches end; fractional values
                // are truncated.
                if (Time.time - previous >= 1f)
                {

                    current--;
                    previous = Time.time;
                }

                return (int)current;

            }

            return 0;
        }

    }


}
