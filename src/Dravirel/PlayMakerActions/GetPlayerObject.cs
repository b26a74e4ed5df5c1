/*
 * PlayMaker action that stores the GameObject of PlayerManager.unit in storeResult, or null when
 * there is no unit. OnEnter stores it once and then finishes the action, unless everyFrame is set.
 * In that case OnUpdate repeats the lookup every frame, so the FSM variable follows the current
 * player unit. Reset only clears everyFrame and leaves storeResult as it was.
 */
using HutongGames.PlayMaker;
using Dravirel.Singletons;
using UnityEngine;

namespace Dravirel.PlayMakerActions
{
    [ActionCategory(ActionCategory.Object)]
    [ActionTarget(typeof(GameObject), "targetProperty", false)]
    [ActionTarget(typeof(Component), "targetProperty", false)]
    public class GetPlayerObject : FsmStateAction
    {
        public FsmGameObject storeResult;

        public bool everyFrame;

        public override void Reset()
        {
            
            everyFrame = false;
        }

        public override void OnEnter()
        {
            if(PlayerManager.unit != null)
            {
                storeResult.Value = PlayerManager.unit.gameObject;
            }
            else
            {
                storeResult.Value = null;
            }
            

            // With everyFrame false the state sees a single snapshot, and OnUpdate never runs for
            // it.
            if(!everyFrame)
                Finish();
        }


        public override void OnUpdate()
        {
            if(PlayerManager.unit != null)
            {
                storeResult.Value = PlayerManager.unit.gameObject;
            }
            else
            {
                storeResult.Value = null;
            }
        }        
    }
}
