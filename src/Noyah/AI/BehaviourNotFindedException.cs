/*
 * Thrown by BehaviourSelector when a requested behaviour has no table entry; ToString puts a fixed
 * message before the stored ground behaviour's name.
 */
using System;
namespace Noyah.AI
{
    public class BehaviourNotFindedException : Exception
    {
        public BehaviourList.GroundBehaviours behaviour;

        public BehaviourNotFindedException(BehaviourList.GroundBehaviours behaviour)
        {
            this.behaviour = behaviour;
        }

        public BehaviourNotFindedException(BehaviourList.AirBehaviours behaviour)
        {

        }

        public override string ToString()
        {
            return "AI BEHAVIOUR NOT FOUNDED: " + behaviour.ToString();
        }
    }
}
