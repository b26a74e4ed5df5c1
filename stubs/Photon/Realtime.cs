// Stand-in for Photon.Realtime: rooms, players, room options and disconnect causes.
using ExitGames.Client.Photon;

namespace Photon.Realtime
{
    /// <summary>
    /// Only three causes here; Photon Realtime's DisconnectCause has many more, such as timeouts.
    /// </summary>
    public enum DisconnectCause { None, ExceptionOnConnect, DisconnectByClientLogic }

    public class TypedLobby { }

    public class RoomOptions
    {
        public bool IsOpen = true;
        public byte MaxPlayers;
        public Hashtable CustomRoomProperties;
        public string[] CustomRoomPropertiesForLobby = new string[0];
    }

    public class RoomInfo
    {
        public string Name { get; }
        public byte MaxPlayers { get; protected set; }
        public int PlayerCount { get; protected set; }
        public Hashtable CustomProperties { get; } = new Hashtable();

        protected RoomInfo(string name, Hashtable properties)
        {
            Name = name;
            if (properties != null) foreach (var pair in properties) CustomProperties[pair.Key] = pair.Value;
        }
    }

    public class Room : RoomInfo
    {
        public bool IsOpen { get; set; }
        public int MasterClientId { get; }

        internal Room(string name, RoomOptions options, Player master) : base(name, options?.CustomRoomProperties)
        {
            MaxPlayers = options?.MaxPlayers ?? 0;
            IsOpen = options?.IsOpen ?? true;
            MasterClientId = master.ActorNumber;
            PlayerCount = 1;
        }

        internal void PlayerJoined() => PlayerCount++;
        internal void PlayerLeft() => PlayerCount--;
    }

    public class Player
    {
        public int ActorNumber { get; }
        public string NickName { get; set; }
        public Hashtable CustomProperties { get; } = new Hashtable();

        internal Player(string nickName, int actorNumber)
        {
            NickName = nickName;
            ActorNumber = actorNumber;
        }

        /// <summary>
        /// Only this local copy changes; Photon also sends a joined player's properties to the
        /// room.
        /// </summary>
        public bool SetCustomProperties(Hashtable propertiesToSet)
        {
            if (propertiesToSet == null) return false;
            foreach (var pair in propertiesToSet)
                if (pair.Value == null) CustomProperties.Remove(pair.Key);
                else CustomProperties[pair.Key] = pair.Value;
            return true;
        }
    }

    public class AppSettings
    {
        public string FixedRegion;
    }
}
