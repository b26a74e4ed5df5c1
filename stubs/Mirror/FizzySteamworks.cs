// Stand-in for the FizzySteamworks transport (Mirror over Steam): with no Steam client running it never learns a Steam user id.
using Steamworks;

namespace Mirror.FizzySteam
{
    public class FizzySteamworks : Transport
    {
        /// <summary>The signed-in Steam user's id; stays 0 while Steam is not initialized.</summary>
        public ulong SteamUserID;

        void OnEnable()
        {
            if (SteamManager.Initialized) SteamUserID = SteamUser.GetSteamID().m_SteamID;
        }
    }
}
