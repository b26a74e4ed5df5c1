/*
 * Scene holder, found by tag, that exposes one balloon for wood and one for ore.
 */
using UnityEngine;

namespace Dravirel.ReactiveGathering
{
    public class GatherBallonsProvider : MonoBehaviour
    {
        public GatherBallon wood;
        public GatherBallon ore;
    }
}
