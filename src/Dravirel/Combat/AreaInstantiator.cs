/*
 * Spawns an area-attack prefab at a point and mirrors it across the network through Mirror.
 * InstantiateOnNetwork makes a local copy flagged as the server hitter and then sends a command.
 * That command's ClientRpc makes every receiving client without authority spawn a plain visual
 * copy. MobInstantiateOnNetwork does the same local spawn but calls the Rpc directly instead of
 * going through the command. A Flipper is added only to hero areas that allow flipping and have a
 * manager assigned.
 */
using UnityEngine;
using Dravirel.FX;
using Mirror;

namespace Dravirel.Combat
{
    public class AreaInstantiator : NetworkBehaviour
    {
        public Transform point;
        public GameObject prefab;

        public bool isHeroStuff;
        public bool canFlip = true;

        public HeroControllerManager heroControllerManager;

        public Unit unit;

        private void Start()
        {
            unit = GetComponent<Unit>();
        }

        [Command]
        public void CmdRequestArea()
        {
            RpcInstantiate();
        }

        [ClientRpc]
        public void RpcInstantiate()
        {
            // The authoritative client already spawned its own copy in InstantiateOnNetwork, so it
            // returns here to avoid a second one.
            if(hasAuthority)
                return;
            Instantiate(false);
        }

        public void Instantiate(bool isServer = false)
        {
            GameObject _tempArea = Instantiate(prefab, point.position, Quaternion.identity);
            
            if (isServer)
            {
                // When isServer is true, the prefab must carry a NetworkAreaHitter, because the
                // fields below are written with no null check.
                DefinitiveCombat.NetworkAreaHitter networkHitter = _tempArea.GetComponent<DefinitiveCombat.NetworkAreaHitter>();
                networkHitter.unit = unit;
                networkHitter.isServer = true;
            }

            if (isHeroStuff && canFlip && heroControllerManager != null)
            {
                _tempArea.AddComponent<Flipper>();
            }
        }

        public void InstantiateOnNetwork()
        {
            Instantiate(true);
            CmdRequestArea();
        }
        public void MobInstantiateOnNetwork()
        {
            Instantiate(true);
            RpcInstantiate();
        }

    }

}
