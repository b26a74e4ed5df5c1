using Photon.Pun;
using UnityEngine;

namespace Dravirel.Combat.Utils
{
    /// <summary>
    /// Store the owner of the hitter to allows a simple interaction between entities in Network context.
    /// </summary>
    public class HitterOwner : MonoBehaviour
    {
        /// <summary>
        /// PhotonView that owns this hitter.
        /// </summary>
        public PhotonView owner;
    }
}
