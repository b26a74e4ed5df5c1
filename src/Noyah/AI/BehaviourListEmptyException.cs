/*
 * Thrown by BehaviourBuilder.Build when no behaviour could be added.
 */
using System;
namespace Noyah.AI
{
    public class BehaviourListEmptyException : Exception
    {
        public int listSize;

        public BehaviourListEmptyException()
        {
        }
    }
}
