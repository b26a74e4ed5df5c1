/*
 * Marks a gatherable spot in the world by its resource type and caches the Gatherable component on
 * the same object at Start. GetGatherBallon picks the wood balloon for wood areas and the ore
 * balloon for every other type.
 */
using UnityEngine;
using UniRx;
using UniRx.Triggers;

namespace Dravirel.ReactiveGathering
{
    public class GatherArea : MonoBehaviour
    {
        public GatherInteractor _iteractor;
        public GatherType gatherType;
        public GatherBallon gatherBallon;
        private GatherBallonsProvider _provider;
        public Gatherable gatherable;

        private void Start()
        {    
                gatherable = GetComponent<Gatherable>();
        }

        private void GetGatherBallon()
        {
            _provider = GameObject.FindGameObjectWithTag("GatherBallonsProvider").GetComponent<GatherBallonsProvider>();

            if(gatherType == GatherType.wood)
            {
                gatherBallon = _provider.wood;
            }else
            {
                gatherBallon = _provider.ore;
            }
        }

       
    }
}
