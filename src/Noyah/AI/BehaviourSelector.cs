/*
 * Looks up the IBehaviour stored under a ground or air enum key in the table built by
 * BehaviourBuilder, and throws BehaviourNotFindedException when the key is absent.
 */
using System.Collections;

namespace Noyah.AI
{
    public class BehaviourSelector
    {
        private Hashtable behaviourTable;

        public BehaviourSelector(Hashtable behaviourTable)
        {
            this.behaviourTable = behaviourTable;
        }

        public IBehaviour Select(BehaviourList.GroundBehaviours behaviour)
        {
            if (behaviourTable.ContainsKey(behaviour))
                return behaviourTable[behaviour] as IBehaviour;
            else
                throw new BehaviourNotFindedException(behaviour);
        }

        public IBehaviour Select(BehaviourList.AirBehaviours behaviour)
        {
            if (behaviourTable.ContainsKey(behaviour))
                return behaviourTable[behaviour] as IBehaviour;
            else
                throw new BehaviourNotFindedException(behaviour);
        }
    }
}
