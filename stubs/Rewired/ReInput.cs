// Stand-in for Rewired: ReInput with its players, controllers and user data store; each action's state is set by the host per frame.
using System;
using System.Collections.Generic;

namespace Rewired
{
    /// <summary>
    /// Keeps static state for players, controllers and saved maps. A player is made on first
    /// GetPlayer, loads the default maps of every controller type, then loads any maps saved for
    /// its id in a JSON file under the persistent data path; Save rewrites that file for all
    /// players. AddDefaultMap registers a map and reloads that controller type on every existing
    /// player, and Reset swaps in fresh helpers so nothing carries over. Joystick vibration stores
    /// a clamped level per motor with an end time on unscaled time, and a non-positive duration
    /// never ends.
    /// </summary>
    public enum ControllerType { Keyboard, Mouse, Joystick, Custom }
    public enum AxisRange { Full, Positive, Negative }

    public static class ReInput
    {
        public static PlayerHelper players { get; private set; } = new PlayerHelper();
        public static ControllerHelper controllers { get; private set; } = new ControllerHelper();
        public static UserDataStore userDataStore { get; private set; } = new UserDataStore();

        /// The maps every new player starts with and returns to on LoadDefaultMaps (the host registers them).
        internal static readonly List<ControllerMap> defaultMaps = new List<ControllerMap>();

        public static void AddDefaultMap(ControllerMap map)
        {
            defaultMaps.Add(map);
            foreach (var p in players.AllPlayers) p.controllers.maps.LoadDefaultMaps(map.controllerType);
        }

        /// Forgets every player, joystick, default map and action state, as a new run of the game starts.
        public static void Reset()
        {
            players = new PlayerHelper();
            controllers = new ControllerHelper();
            userDataStore = new UserDataStore();
            defaultMaps.Clear();
        }

        public sealed class PlayerHelper
        {
            readonly Dictionary<int, Player> byId = new Dictionary<int, Player>();

            public IList<Player> AllPlayers => new List<Player>(byId.Values);

            public Player GetPlayer(int playerId)
            {
                if (!byId.TryGetValue(playerId, out var p))
                {
                    byId[playerId] = p = new Player(playerId, "Player" + playerId);
                    foreach (ControllerType t in Enum.GetValues(typeof(ControllerType))) p.controllers.maps.LoadDefaultMaps(t);
                    userDataStore.LoadPlayer(p);
                }
                return p;
            }
        }

        public sealed class ControllerHelper
        {
            readonly List<Controller> all = new List<Controller>();
            int nextJoystickId;

            public Keyboard Keyboard { get; } = new Keyboard();
            public Mouse Mouse { get; } = new Mouse();
            public IList<Controller> Controllers => all.AsReadOnly();
            public int joystickCount => all.FindAll(c => c.type == ControllerType.Joystick).Count;
            internal ControllerType lastActiveType = ControllerType.Keyboard;
            internal bool anyActivity;

            internal ControllerHelper()
            {
                all.Add(Keyboard);
                all.Add(Mouse);
            }

            /// Host side: a pad is plugged in; it goes to player 0.
            public Joystick ConnectJoystick(string name, Guid hardwareTypeGuid)
            {
                var j = new Joystick(nextJoystickId++, name, hardwareTypeGuid);
                all.Add(j);
                return j;
            }

            /// Host side: a pad is pulled out.
            public void DisconnectJoystick(Joystick joystick) => all.Remove(joystick);
        }
    }

    public class Controller
    {
        public int id { get; }
        public string name { get; }
        public ControllerType type { get; }
        public Guid hardwareTypeGuid { get; }

        protected Controller(int id, string name, ControllerType type, Guid hardwareTypeGuid)
        {
            this.id = id; this.name = name; this.type = type; this.hardwareTypeGuid = hardwareTypeGuid;
        }

        public override string ToString() => name;
    }

    public sealed class Keyboard : Controller { internal Keyboard() : base(0, "Keyboard", ControllerType.Keyboard, Guid.Empty) { } }
    public sealed class Mouse : Controller { internal Mouse() : base(0, "Mouse", ControllerType.Mouse, Guid.Empty) { } }

    public sealed class Joystick : Controller
    {
        readonly Dictionary<int, (float level, float until)> motors = new Dictionary<int, (float, float)>();

        internal Joystick(int id, string name, Guid guid) : base(id, name, ControllerType.Joystick, guid) { }

        public void SetVibration(int motorIndex, float motorLevel, float duration)
            => motors[motorIndex] = (UnityEngine.Mathf.Clamp01(motorLevel), duration > 0f ? UnityEngine.Time.unscaledTime + duration : float.MaxValue);

        /// The motor's level now (0 once its duration has passed).
        public float GetVibration(int motorIndex)
            => motors.TryGetValue(motorIndex, out var m) && UnityEngine.Time.unscaledTime < m.until ? m.level : 0f;
    }

    /// Keeps the players' maps in a file under the data folder.
    public class UserDataStore
    {
        public string FilePath => System.IO.Path.Combine(UnityEngine.Application.persistentDataPath, "RewiredUserData.json");

        public void Save()
        {
            var data = new Dictionary<int, List<ControllerMap.Data>>();
            foreach (var p in ReInput.players.AllPlayers) data[p.id] = p.controllers.maps.AllMaps.ConvertAll(m => m.ToData());
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(FilePath));
            System.IO.File.WriteAllText(FilePath, Newtonsoft.Json.JsonConvert.SerializeObject(data, Newtonsoft.Json.Formatting.Indented));
        }

        /// Puts back the maps saved for this player, if any were saved.
        internal void LoadPlayer(Player player)
        {
            if (!System.IO.File.Exists(FilePath)) return;
            var data = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<int, List<ControllerMap.Data>>>(System.IO.File.ReadAllText(FilePath));
            if (data != null && data.TryGetValue(player.id, out var maps)) player.controllers.maps.Replace(maps.ConvertAll(ControllerMap.FromData));
        }
    }

    public interface IControllerTemplate { }
    public interface IControllerTemplateAxis { }
}
