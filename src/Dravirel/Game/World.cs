/*
 * Holds static settings for the current world session. WorldCreator, PersistenceManager and
 * MistsOfNoyah read and write these settings, and they persist across scene changes.
 */
using Project.Framework;
using Dravirel.Game;
using Mirror;
using UnityEngine;
using MPUIKIT;
using UnityEngine.Analytics;
using UnityEngine.UI;
using Michsky.UI.ModernUIPack;
using Dravirel.DefinitiveNetwork;

namespace Dravirel.Game
{
    public class World
    {
        public static string id;
        public static int index;
        public static string worldName;
        public static int seed;

        /// <summary>
        /// While true, PersistenceManager.AddWorld records the slot it picks in index.
        /// </summary>
        public static bool worldNew = true;

        public static bool singlePlayer = true;

        public static string description = "Mists of Noyah Game World!";
        public static string password = null;

        public static bool isSteamMultiplayer = false;

        /// <summary>
        /// MistsOfNoyah sets this to true when it runs as a dedicated server.
        /// </summary>
        public static bool isHost = true;

        public static string ip = "";
    }
}
