/*
 * Keeps one Noyah save object in a static cache and reads and writes it through Easy Save 3 under
 * the key "noyah". Every accessor first calls LoadNoyah, which loads the object once, or creates
 * and saves a new one when none is stored; later calls reuse the cached object. AddWorld and
 * DeleteWorld change the cached object and then write the whole object back.
 */
using Dravirel.Save;
using UnityEngine;

namespace Dravirel.Game
{
    using Noyah = Dravirel.Save.Noyah;
    public static class PersistenceManager
    {
        public static Noyah noyah;
        /// <summary>
        /// Set by WorldCreator. The multiplayer branch of AddWorld passes this flag on to
        /// Noyah.AddWorld.
        /// </summary>
        public static bool isMultiplayer = false;

        public static void SaveNoyah()
        {
            ES3.Save("noyah", noyah);
        }

        public static void LoadNoyah()
        {
            // Writes an "init" entry when no file named SaveData.es3 exists.
            if (!ES3.FileExists("SaveData.es3")) ES3.Save("init", "");
            // Reads from disk only while the cache is empty, so later edits to the file on disk
            // are not picked up.
            if (noyah == null)
            {
                if (ES3.KeyExists("noyah")) noyah = ES3.Load<Noyah>("noyah");
                else noyah = null;
            }
            // With no stored save, a new Noyah is created and written immediately, so callers
            // never get null here.
            if (noyah == null)
            {
                noyah = new Noyah();
                SaveNoyah();
            }
        }

        public static Dravirel.Save.World[] GetWorldList()
        {
            LoadNoyah();
            return noyah.singlePlayerWorlds;
        }

        public static Noyah GetNoyah()
        {
            LoadNoyah();
            return noyah;
        }

        /// <summary>
        /// Puts the new world in the first empty slot among indexes 0 to 98 of the chosen list. For
        /// example, with slots 0 and 1 taken, it uses index 2. With no free slot, nothing is added
        /// or saved. World.index only records the slot when World.worldNew is set.
        /// </summary>
        public static void AddWorld(int seed, string id, bool ismultiPlayer = false)
        {
            LoadNoyah();
            var index = -1;

            if (ismultiPlayer)
            {
                for (var i = 0; i < 99; i++)
                { if (noyah.multiPlayerWorlds[i] == null && index == -1) { index = i; break; } }

                if (index != -1)
                {
                    noyah.AddWorld(seed, index, World.worldName, id, isMultiplayer);

                    if (World.worldNew)
                    {
                        World.index = index;
                    }

                    SaveNoyah();
                }
            }
            else
            {
                for (var i = 0; i < 99; i++)
                { if (noyah.singlePlayerWorlds[i] == null && index == -1) { index = i; break; } }

                if (index != -1)
                {
                    noyah.AddWorld(seed, index, World.worldName, id);
                    if (World.worldNew)
                    {
                        World.index = index;
                    }
                    SaveNoyah();
                }
            };
        }

        public static Dravirel.Save.World[] GetWorlds()
        {
            LoadNoyah();
            return noyah.singlePlayerWorlds;
        }

        /// <summary>
        /// No bounds check is made; an empty slot returns null.
        /// </summary>
        public static Dravirel.Save.World GetWorld(int index, bool isMultiPlayer = false)
        {
            LoadNoyah();
            if (isMultiPlayer)
            {
                return noyah.multiPlayerWorlds[index];
            }
            return noyah.singlePlayerWorlds[index];
        }

        /// <summary>
        /// Clearing the slot to null lets AddWorld reuse it later.
        /// </summary>
        public static void DeleteWorld(int index, bool isMultiPlayer = false)
        {
            LoadNoyah();
            if (isMultiPlayer)
            {
                noyah.multiPlayerWorlds[index] = null;
            }
            else
            {
                noyah.singlePlayerWorlds[index] = null;
            }

            SaveNoyah();
        }
    }
}
