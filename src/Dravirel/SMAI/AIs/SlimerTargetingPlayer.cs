/*
 * While enabled, points the Slimer's direction toward the target every frame: 1 when the target is
 * further right, otherwise -1, including when both x values are equal.
 */
using UnityEngine;

namespace Dravirel.SMAI.AIs{
    public class SlimerTargetingPlayer : SubState
    {
        Slimer slimer;
        
        void Start(){
            slimer = GetComponent<Slimer>();
        }

        void Update()
        {
            if(slimer.targetObject.transform.position.x > transform.position.x){
                slimer.direction = 1;
            }else{
                slimer.direction = -1;
            }    
        }
    }
}
