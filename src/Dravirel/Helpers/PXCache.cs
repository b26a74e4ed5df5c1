using System;

namespace Dravirel.Helpers
{
    /// <summary>
    /// One cached value that expires after a number of seconds of scaled game time. A new cache
    /// holds nothing and counts as expired.
    /// </summary>
    [Serializable]
    public class PXCache<T>
    {
        private string _key;
        private T _value;
        private float _expiresAt = float.NegativeInfinity;

        public bool Expired => UnityEngine.Time.time >= _expiresAt;

        public void Set(string key, T value, float seconds)
        {
            _key = key;
            _value = value;
            _expiresAt = UnityEngine.Time.time + seconds;
        }
    }
}
