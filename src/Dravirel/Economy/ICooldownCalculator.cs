using System;

namespace Dravirel.Economy
{
    /// <summary>
    /// Works out when a timed phase ends, and whether that time has come.
    /// </summary>
    public interface ICooldownCalculator
    {
        DateTime CalculateEndTime(int timeToComplete);
        bool CheckIfTimeHasPassed(DateTime time);
    }
}
