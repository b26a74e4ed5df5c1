using Mirror;
using UnityEngine;
using MistsOfNoyah;
using DG.Tweening;
using com.ootii.Messages;
using Photon.Pun;
using MistsOfNoyah.NID;
using Dravirel.Data;
using Dravirel.Worlds.NPC;

namespace Dravirel.City
{
    public class NPCDirector : NetworkBehaviour
    {
    }
}
