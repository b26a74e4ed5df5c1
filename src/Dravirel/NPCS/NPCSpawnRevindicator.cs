/*
 * Declares an empty MonoBehaviour that adds no fields or behaviour to its GameObject.
 */
using UnityEngine;

namespace Dravirel.NPCS
{
    public class NPCSpawnRevindicator : MonoBehaviour
    {
    }
}
