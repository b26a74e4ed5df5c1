/*
 * Declares an empty networked component with no behaviour of its own.
 */
using Mirror;
using UnityEngine;
using DG.Tweening;
using com.ootii.Messages;
using Photon.Pun;
using Dravirel.Data;

namespace Dravirel.City
{
    public class NPCDirector : NetworkBehaviour
    {
    }
}
