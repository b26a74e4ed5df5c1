namespace Noyah.AI
{
    /// <summary>
    /// Movement settings of a walking enemy, read and changed by WalkBehaviour.
    /// </summary>
    public interface IWalk
    {
        int GetMovementUpdateRate();
        int GetWalkLeftPriority();
        int GetWalkRightPriority();
        float GetSpeed();
        void SetSpeed(float speed);
        bool isVarSpeed();
        bool isKnockBacking();
    }
}
