using Mirror;
using UnityEngine;

namespace Dravirel.Framework
{
    /// <summary>
    /// The hero chosen before joining a world, and the client's connection that asks the server
    /// to spawn it.
    /// </summary>
    public static class SelectedCharacter
    {
        public enum Characters
        {
            Allure,
            Ninn,
            Lance,
            Vylat,
            Rhys
        }

        public static GameObject heroPrefab;
        public static Characters selectedCharacter;
        public static NetworkConnection conn;
    }
}
