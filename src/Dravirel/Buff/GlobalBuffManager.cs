/*
 * Static lookup of buff definitions by ID. LoadDatabase fills it from lists, Get queries it, and
 * Reset empties it.
 */
using System.Collections.Generic;
using Dravirel.Buff.Scriptable;
using UnityEngine;

namespace Dravirel.Buff
{
    public static class GlobalBuffManager
    {
        public static Dictionary<string, Scriptable.Buff> buffs = new Dictionary<string, Scriptable.Buff>();

        public static void Reset()
        {
            buffs = new Dictionary<string, Scriptable.Buff>();
        }

        /// <summary>
        /// Adds to the current contents without clearing them. Null entries are skipped silently,
        /// and null or empty IDs are logged and skipped. On a duplicate ID the first entry loaded
        /// is kept and the later one is only logged.
        /// </summary>
        public static void LoadDatabase(List<Scriptable.Buff> buffList)
        {
            foreach(Scriptable.Buff b in buffList)
            {
                if (b != null)
                {
                    if (b.ID != null)
                    {
                        if (!b.ID.Equals(""))
                        {
                            if (!buffs.ContainsKey(b.ID)) buffs.Add(b.ID, b);
                            else
                            {
                                Debug.Log(string.Format("<size='18'>Duplicate BUFF ID on: {0} || The {1} already has this ID </size>", b, buffs[b.ID]));
                            }
                        }
                        else Debug.Log(string.Format("<size='18'>BUFF: {0} has an invalid ID</size>", b));
                    }
                    else Debug.Log(string.Format("<size='18'>BUFF: {0} has an invalid ID</size>", b));
                }
            }
        }

        /// <summary>
        /// Returns null for an unknown ID; a null key makes Dictionary.ContainsKey throw
        /// ArgumentNullException.
        /// </summary>
        public static Scriptable.Buff Get(string key)
        {
            if (GlobalBuffManager.buffs.ContainsKey(key))
            {
                return GlobalBuffManager.buffs[key];
            }
            return null;
        }
    }
}
