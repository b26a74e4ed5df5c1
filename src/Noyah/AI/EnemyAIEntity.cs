/*
 * Unity component that sets up an enemy's AI in Awake. It creates the state machine, builds the
 * behaviour table from the inspector lists, and enters the first ground or air behaviour as chosen
 * by enemyType. Build and lookup exceptions are logged rather than rethrown. Each frame and each
 * physics step then forward to the state machine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Noyah.AI
{

    public class EnemyAIEntity : MonoBehaviour
    {
        public AIStateMachine stateMachine;
        public BehaviourList.GroundBehaviours[] groundBehaviours;
        public BehaviourList.AirBehaviours[] airBehaviours;

        public BehaviourUtils.EnemyType enemyType;

        private List<IBehaviour> behaviourList;
        private Hashtable behaviourTable;
        private BehaviourSelector behaviourSelector;
        public LayerMask mask;

        private void Awake()
        {
            // Created in Awake so that components reading stateMachine in their Start, such as
            // Melee, find it set.
            stateMachine = new AIStateMachine(gameObject);

            try
            {
                behaviourTable = new BehaviourBuilder(groundBehaviours, airBehaviours, stateMachine).Build();
                behaviourSelector = new BehaviourSelector(behaviourTable);
            }
            catch (BehaviourListEmptyException e)
            {
                Debug.LogError("AI BEHAVIOUR LIST EMPTY! " + e.ToString());
            }

            try
            {
                if (enemyType == BehaviourUtils.EnemyType.Melee)
                {
                    // Only index 0 is used: the first listed ground behaviour becomes the starting
                    // state.
                    stateMachine.ChangeState(behaviourSelector.Select(groundBehaviours[0]));
                }

                else if (enemyType == BehaviourUtils.EnemyType.Fly)
                {
                    stateMachine.ChangeState(behaviourSelector.Select(airBehaviours[0]));
                }

            }
            catch (BehaviourNotFindedException e)
            {
                Debug.LogError(e.ToString());
            }
        }

        // Update is called once per frame
        void Update()
        {
            stateMachine.Update();
        }

        private void FixedUpdate()
        {
            stateMachine.FixedUpdate();
        }

        private void Hit()
        {
        }

        private void Attack()
        {
        }
    }
}
