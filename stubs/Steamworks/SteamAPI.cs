// Stand-in for Steamworks.NET: no Steam client runs here, so the Steam API answers as one that is absent.
namespace Steamworks
{
    public struct AppId_t
    {
        public uint m_AppId;
        public AppId_t(uint value) { m_AppId = value; }
    }

    public static class SteamAPI
    {
        /// <summary>With no Steam client to relaunch through, the game is always told to quit.</summary>
        public static bool RestartAppIfNecessary(AppId_t unOwnAppID)
        {
            UnityEngine.Debug.LogWarning("[Steamworks] No Steam client is running: the game has to be started through Steam.");
            return true;
        }
    }
}
