/*
 * Describes a percentage change tagged with a source, either timed or endless. The timer starts in
 * the constructor. Running stays true while that timer is waiting or while endless is set.
 * Evaluate only forwards to the timer.
 */
using Dravirel.Helpers;

namespace Dravirel.RPG
{
    public class StatModifier
    {
        public string source;
        public float percentage;
        public float duration;
        public bool endless;
        public bool Running => timer.Waiting || endless;

        PXTimer timer;

        public StatModifier(string source, float percentage, float duration, bool endless = false)
        {
            this.source = source;
            this.percentage = percentage;
            this.duration = duration;
            this.endless = endless;

            timer = new PXTimer();
            timer.StartTimer(duration);
        }

        public void Evaluate()
        {
            timer.Evaluate();
        }
    }
}
