/*
 * Serializable wrapper around a single Archetypes value named whatSpawnsHere.
 */
using System;
using Dravirel.RPG.Enemies;

namespace Dravirel.SpawnSystem {

    [Serializable]
    public class SpawnData {
        public Archetypes whatSpawnsHere;
    }
}
