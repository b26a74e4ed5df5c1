/*
 * While enabled, flips the Slimer's shared direction between 1 and -1 on any frame where
 * Probability.GiveMe(50f) returns true.
 */
using UnityEngine;

namespace Dravirel.SMAI.AIs{
    public class SlimerRandomDirection : SubState
    {
        Slimer slimer;

        void Start(){
            slimer = GetComponent<Slimer>();
        }

        void Update(){
            if(Probability.GiveMe(50f)){
                slimer.direction = -slimer.direction;
            }
        }
    }
}
