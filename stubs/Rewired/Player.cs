// Stand-in for Rewired: Player, whose actions read what the host pressed, held or set for each frame and the Unity keys its keyboard maps bind, and its controllers and maps.
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public class Player
    {
        /// seconds held before GetButtonRepeating repeats, then seconds between repeats
        public const float RepeatDelay = 0.5f, RepeatInterval = 0.1f;

        public int id { get; }
        public string name { get; }
        public ControllerHelper controllers { get; }

        /// per action: the frames at which its value changed, oldest first
        readonly Dictionary<string, List<(int frame, float value)>> actions = new Dictionary<string, List<(int, float)>>();

        internal Player(int id, string name)
        {
            this.id = id;
            this.name = name;
            controllers = new ControllerHelper(this);
        }

        // ---- host side: the hands on the keys ----

        static int NextFrame => Time.frameCount + 1;

        /// Holds the action down (or releases it) from the next frame on.
        public void SetButton(string action, bool down, ControllerType source = ControllerType.Keyboard) => SetAxis(action, down ? 1f : 0f, source);

        /// Sets the action's axis value from the next frame on, until set again.
        public void SetAxis(string action, float value, ControllerType source = ControllerType.Keyboard)
        {
            Change(action, NextFrame, value);
            ReInput.controllers.lastActiveType = source;
            ReInput.controllers.anyActivity = true;
        }

        /// Holds the action at value for the next frames, then puts back what it was.
        public void PressButton(string action, int frames = 1, float value = 1f, ControllerType source = ControllerType.Keyboard)
        {
            float before = ValueAt(action, NextFrame);
            SetAxis(action, value, source);
            Change(action, NextFrame + Math.Max(1, frames), before);
        }

        /// Holds the action for the given seconds of frames.
        public void HoldButton(string action, float seconds, float value = 1f, ControllerType source = ControllerType.Keyboard)
            => PressButton(action, Mathf.Max(1, Mathf.RoundToInt(seconds / Time.unscaledDeltaTime)), value, source);

        void Change(string action, int frame, float value)
        {
            if (!actions.TryGetValue(action, out var list)) actions[action] = list = new List<(int, float)>();
            list.RemoveAll(c => c.frame >= frame);
            list.Add((frame, value));
            // history older than the frame before this one is no longer read
            while (list.Count > 2 && list[1].frame <= Time.frameCount - 1) list.RemoveAt(0);
        }

        float ValueAt(string action, int frame)
        {
            if (!actions.TryGetValue(action, out var list)) return 0f;
            float v = 0f;
            foreach (var c in list) { if (c.frame <= frame) v = c.value; else break; }
            return v;
        }

        int PressFrame(string action, int frame)
        {
            int f = frame;
            while (f > 0 && ValueAt(action, f - 1) > 0f) f--;
            return f;
        }

        // ---- game side ----

        public float GetAxis(string actionName) => ValueAt(actionName, Time.frameCount);
        public float GetAxisRaw(string actionName) => ValueAt(actionName, Time.frameCount);
        public bool GetButton(string actionName) => ValueAt(actionName, Time.frameCount) > 0f || KeyFor(actionName, false);
        public bool GetButtonDown(string actionName)
            => (ValueAt(actionName, Time.frameCount) > 0f && ValueAt(actionName, Time.frameCount - 1) <= 0f) || KeyFor(actionName, true);

        /// A Unity key that the player's keyboard maps bind to the action is held (or, with down, pressed this frame).
        bool KeyFor(string action, bool down) => controllers.maps.AllMaps.Where(m => m.controllerType == ControllerType.Keyboard)
            .SelectMany(m => m.ElementMapsWithAction(action)).Select(e => InputMapper.KeyOf(e.elementIdentifierName))
            .Any(k => k != KeyCode.None && (down ? Input.GetKeyDown(k) : Input.GetKey(k)));
        public bool GetButtonUp(string actionName) => !GetButton(actionName) && ValueAt(actionName, Time.frameCount - 1) > 0f;

        /// True on the press frame, then every RepeatInterval once held RepeatDelay.
        public bool GetButtonRepeating(string actionName)
        {
            if (!GetButton(actionName)) return false;
            int now = Time.frameCount, held = now - PressFrame(actionName, now);
            if (held == 0) return true;
            int delay = Mathf.Max(1, Mathf.RoundToInt(RepeatDelay / Time.unscaledDeltaTime));
            int interval = Mathf.Max(1, Mathf.RoundToInt(RepeatInterval / Time.unscaledDeltaTime));
            return held >= delay && (held - delay) % interval == 0;
        }

        /// Rumbles every pad of this player.
        public void SetVibration(int motorIndex, float motorLevel, float duration)
        {
            foreach (var j in controllers.Joysticks) j.SetVibration(motorIndex, motorLevel, duration);
        }

        public sealed class ControllerHelper
        {
            readonly Player player;
            public MapHelper maps { get; }

            internal ControllerHelper(Player player)
            {
                this.player = player;
                maps = new MapHelper();
            }

            public Keyboard Keyboard => ReInput.controllers.Keyboard;
            public Mouse Mouse => ReInput.controllers.Mouse;
            /// pads go to player 0
            public IList<Joystick> Joysticks
            {
                get
                {
                    var list = new List<Joystick>();
                    if (player.id == 0) foreach (var c in ReInput.controllers.Controllers) if (c is Joystick j) list.Add(j);
                    return list;
                }
            }
            public int joystickCount => Joysticks.Count;

            public Controller GetController(ControllerType type, int controllerId)
            {
                switch (type)
                {
                    case ControllerType.Keyboard: return Keyboard;
                    case ControllerType.Mouse: return Mouse;
                    case ControllerType.Joystick: foreach (var j in Joysticks) if (j.id == controllerId) return j; return null;
                    default: return null;
                }
            }

            /// The controller the host last used for this game, or null before any input.
            public Controller GetLastActiveController()
            {
                if (!ReInput.controllers.anyActivity) return null;
                var type = ReInput.controllers.lastActiveType;
                if (type == ControllerType.Joystick) return Joysticks.Count > 0 ? Joysticks[0] : null;
                return GetController(type, 0);
            }
        }

        public sealed class MapHelper
        {
            readonly List<ControllerMap> maps = new List<ControllerMap>();

            internal List<ControllerMap> AllMaps => new List<ControllerMap>(maps);

            public ControllerMap GetMap(ControllerType controllerType, int controllerId, string categoryName, string layoutName)
                => maps.Find(m => m.controllerType == controllerType && m.controllerId == controllerId && m.categoryName == categoryName && m.layoutName == layoutName);

            /// Puts back the default maps of that controller type, dropping the player's changes.
            public void LoadDefaultMaps(ControllerType controllerType)
            {
                maps.RemoveAll(m => m.controllerType == controllerType);
                foreach (var d in ReInput.defaultMaps) if (d.controllerType == controllerType) maps.Add(d.Clone());
            }

            internal void Replace(List<ControllerMap> saved)
            {
                maps.Clear();
                maps.AddRange(saved);
            }
        }
    }
}
