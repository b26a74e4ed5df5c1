/*
 * Registry of Context components keyed by Type.ToString(), the same key Context.Awake writes;
 * GetContext returns null for an unregistered type.
 */
using System;
using System.Collections.Generic;

namespace TordeVel.DataBinding {

    public static class ContextHolder
    {

        public static Dictionary<string, Context> map = new Dictionary<string, Context>();

        public static T GetContext<T>(Type t) where T : Context
        {

            string key = t.ToString();

            if (map.ContainsKey(key))
            {
                // The cast throws if the stored entry is not a T, and an entry whose object was
                // destroyed is returned as is.
                return (T)map[key];
            }

            return null;

        }

    }
}
