/*
 * Turns the configured enum lists into a Hashtable that maps each enum value to one IBehaviour
 * instance, which EnemyAIEntity then hands to BehaviourSelector. Behaviours that need the state
 * machine get the one passed in here. A value repeated in a list keeps its first instance. A table
 * left empty raises BehaviourListEmptyException.
 */
using System.Collections;
namespace Noyah.AI
{
    public class BehaviourBuilder
    {
        private BehaviourList.GroundBehaviours[] groundBehaviours;
        private BehaviourList.AirBehaviours[] airBehaviours;
        private AIStateMachine stateMachine;

        /// <summary>
        /// Leaves airBehaviours empty, so Build adds only ground behaviours when this constructor
        /// is used.
        /// </summary>
        public BehaviourBuilder(BehaviourList.GroundBehaviours[] groundBehaviours, AIStateMachine stateMachine)
        {
            this.groundBehaviours = groundBehaviours;
            this.airBehaviours = new BehaviourList.AirBehaviours[0];
            this.stateMachine = stateMachine;
        }

        public BehaviourBuilder(BehaviourList.GroundBehaviours[] groundBehaviours, BehaviourList.AirBehaviours[] airBehaviours, AIStateMachine stateMachine)
        {
            this.groundBehaviours = groundBehaviours;
            this.airBehaviours = airBehaviours;
            this.stateMachine = stateMachine;
        }

        /// <summary>
        /// Keys are boxed enum values, so a ground value and an air value never compare equal even
        /// with the same number, since enum equality also checks the type.
        /// </summary>
        public Hashtable Build()
        {
            Hashtable hashTable = new Hashtable();

            foreach (BehaviourList.GroundBehaviours behaviour in groundBehaviours)
            {
                switch (behaviour)
                {
                    case BehaviourList.GroundBehaviours.Walk:
                        // The check keeps the first instance when a value appears twice, since
                        // Hashtable.Add throws on a duplicate key.
                        if (!hashTable.ContainsKey(BehaviourList.GroundBehaviours.Walk))
                        {
                            hashTable.Add(behaviour, new WalkBehaviour(stateMachine));
                        }
                        break;
                    case BehaviourList.GroundBehaviours.Run:
                        if (!hashTable.ContainsKey(BehaviourList.GroundBehaviours.Run))
                        {
                            // Run is stored as its own WalkBehaviour instance, separate from the
                            // one under Walk.
                            hashTable.Add(behaviour, new WalkBehaviour(stateMachine));
                        }
                        break;
                    case BehaviourList.GroundBehaviours.Flee:
                        if (!hashTable.ContainsKey(BehaviourList.GroundBehaviours.Flee))
                        {
                            hashTable.Add(behaviour, new FleeBehaviour());
                        }
                        break;
                    default:
                        break;
                }
            }

            foreach (BehaviourList.AirBehaviours behaviour in airBehaviours)
            {
                switch (behaviour)
                {
                    case BehaviourList.AirBehaviours.Fly:
                        if (!hashTable.ContainsKey(BehaviourList.AirBehaviours.Fly))
                        {
                        }
                        break;
                    default:
                        break;
                }
            }

            // Reached when no listed value produced an entry, for example when both the ground
            // list and the air list are empty.
            if (hashTable.Count == 0)
                throw new BehaviourListEmptyException();

            return hashTable;
        }
    }
}
