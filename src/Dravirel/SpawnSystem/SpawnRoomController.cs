/*
 * Component with no members; it can be attached to objects but adds no behaviour.
 */
using Lean.Pool;
using UnityEngine;

namespace Dravirel.SpawnSystem {
    public class SpawnRoomController : MonoBehaviour {
    }
}
