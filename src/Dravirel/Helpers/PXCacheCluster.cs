using System;
using System.Collections.Generic;

namespace Dravirel.Helpers
{
    /// <summary>
    /// Keyed values that each expire after their own number of seconds. With realtime the
    /// seconds are unscaled (they run on while the game is paused or slowed).
    /// </summary>
    [Serializable]
    public class PXCacheCluster<T>
    {
        private readonly bool _realtime;
        private readonly Dictionary<string, (T value, float expiresAt)> _entries = new Dictionary<string, (T, float)>();

        public PXCacheCluster(bool realtime)
        {
            _realtime = realtime;
        }

        private float Now => _realtime ? UnityEngine.Time.realtimeSinceStartup : UnityEngine.Time.time;

        /// <summary>
        /// True while the key holds a value that has not expired; an expired entry is dropped.
        /// </summary>
        public bool IsOnCache(string key)
        {
            if (key == null || !_entries.TryGetValue(key, out var entry))
                return false;
            if (Now < entry.expiresAt)
                return true;
            _entries.Remove(key);
            return false;
        }

        public void AddCache(string key, T value, float seconds)
        {
            _entries[key] = (value, Now + seconds);
        }

        public void ClearCluster()
        {
            _entries.Clear();
        }
    }
}
