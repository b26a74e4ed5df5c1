/*
 * Slime controller built on StateMachine. It starts idle, enters attack when the range sensor
 * detects something, and returns to idle once nothing is detected. targetObject and direction are
 * shared with its SubStates: some write direction and the movement reads it.
 */
using UnityEngine;
using SensorToolkit;

namespace Dravirel.SMAI.AIs
{
    public class Slimer : StateMachine
    {
        //States
        [Header("States")]
        public State idle;
        public State attack;
        //Sensors
        [Header("Sensors")]
        public RangeSensor2D playerSensor;
        [HideInInspector]
        public GameObject targetObject;
        [HideInInspector]
        public int direction = 1;
        
        void Start(){
            SetState(idle);
            playerSensor.OnDetected.AddListener(DetectPlayer);
            playerSensor.OnLostDetection.AddListener(LostDetection);
        }

        private void DetectPlayer(GameObject g, Sensor sensor) {   
            SetState(attack);
            // The target is the sensor's first detected object, which need not be g.
            targetObject = playerSensor.GetDetected()[0];
        }

        void LostDetection(GameObject g, Sensor sensor){
            // Losing any object other than the target changes nothing. Losing the target either
            // falls back to idle with no target, or retargets to the first object still detected.
            if(g == targetObject){
                if(playerSensor.GetDetected().Count == 0){
                    SetState(idle);
                    targetObject = null;
                    return;
                }
            
                targetObject = playerSensor.GetDetected()[0];
            }
        }
    }
}
