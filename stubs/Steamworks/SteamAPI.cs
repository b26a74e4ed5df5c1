// Stand-in for Steamworks.NET: no Steam client runs here, so the Steam API answers as one that is absent.
using System;

namespace Steamworks
{
    public struct AppId_t
    {
        public uint m_AppId;
        public AppId_t(uint value) { m_AppId = value; }
    }

    public struct CSteamID
    {
        public ulong m_SteamID;
        public override string ToString() => m_SteamID.ToString();
    }

    /// <summary>The result Steam posts when a lobby was created (never, here).</summary>
    public struct LobbyCreated_t { }

    public static class SteamAPI
    {
        /// <summary>With no Steam client to relaunch through, the game is always told to quit.</summary>
        public static bool RestartAppIfNecessary(AppId_t unOwnAppID)
        {
            UnityEngine.Debug.LogWarning("[Steamworks] No Steam client is running: the game has to be started through Steam.");
            return true;
        }

        /// <summary>No Steam client to attach to: initialisation fails.</summary>
        public static bool Init() => false;

        /// <summary>An absent client posts no callbacks, so there is nothing to dispatch.</summary>
        public static void RunCallbacks() { }
    }

    /// <summary>Steamworks.NET's guard: every client interface throws until SteamAPI.Init has succeeded.</summary>
    static class InteropHelp
    {
        public static void TestIfAvailableClient()
        {
            throw new InvalidOperationException("Steamworks is not initialized.");
        }
    }

    public static class SteamUser
    {
        public static CSteamID GetSteamID() { InteropHelp.TestIfAvailableClient(); return default; }
    }

    public static class SteamUserStats
    {
        public static bool RequestCurrentStats() { InteropHelp.TestIfAvailableClient(); return false; }
        public static bool SetStat(string pchName, int nData) { InteropHelp.TestIfAvailableClient(); return false; }
        public static bool StoreStats() { InteropHelp.TestIfAvailableClient(); return false; }
        public static bool SetAchievement(string pchName) { InteropHelp.TestIfAvailableClient(); return false; }
    }
}
