namespace Dravirel.Helpers
{
    public delegate void PXHoldEventHandler(int level);

    /// <summary>
    /// A press held down that charges in levels of timePerLevel seconds, up to maxLevel: it reports the
    /// start of the hold (OnStartHold), each level loaded (OnHold), the start of the next level
    /// (OnStartNextHold) and the level reached when let go (OnReleaseHold). Callers only subscribe to
    /// these; nothing in the game drives a hold yet.
    /// </summary>
    public class PXHold
    {
        public readonly float timePerLevel;
        public readonly int maxLevel;

        public event PXHoldEventHandler OnStartHold;
        public event PXHoldEventHandler OnHold;
        public event PXHoldEventHandler OnStartNextHold;
        public event PXHoldEventHandler OnReleaseHold;

        public PXHold(float timePerLevel, int maxLevel)
        {
            this.timePerLevel = timePerLevel;
            this.maxLevel = maxLevel;
        }
    }
}
