/*
 * Component holding a list of enemy archetypes set in the inspector.
 */
using Dravirel.RPG.Enemies;
using System.Collections.Generic;
using UnityEngine;

namespace Dravirel.SpawnSystem {

    public class SpawnCard : MonoBehaviour {
        public List<Archetype> archetypes = new List<Archetype>();
    }
}
