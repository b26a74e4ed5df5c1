/*
 * Copies Mirror's hasAuthority flag from the NetworkIdentity on the Owner GameObject into
 * storeResult. OnEnter looks up the identity and caches it in `_identity`. When everyFrame is set,
 * OnUpdate re-reads the flag from that cached identity only, so changing Owner after the state is
 * entered has no effect.
 */
using HutongGames.PlayMaker;
using Mirror;
using UnityEngine;

namespace Dravirel.PlayMakerActions
{
    [ActionCategory(ActionCategory.Object)]
    [ActionTarget(typeof(GameObject), "targetProperty", false)]
    [ActionTarget(typeof(Component), "targetProperty", false)]
    public class HasAuthorityOverNetworkIdentity : FsmStateAction
    {
        public FsmGameObject Owner;
        private NetworkIdentity _identity;

        public FsmBool storeResult;

        public bool everyFrame;

        public override void Reset()
        {
            
            everyFrame = false;
        }

        public override void OnEnter()
        {
            _identity = Owner.Value.GetComponent<NetworkIdentity>();
            storeResult.Value = _identity.hasAuthority;

            if(!everyFrame)
                Finish();
        }


        public override void OnUpdate()
        {
            storeResult.Value = _identity.hasAuthority;
        }        
    }
}
