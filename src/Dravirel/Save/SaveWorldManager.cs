/*
 * Static save helpers. SetSettings builds unencrypted, file-based ES3 settings in the persistent
 * data path and sets settingsSet. SaveWorldSeed writes a new, empty Noyah under the key noyah,
 * passing no settings, so ES3 uses its defaults.
 */
using Dravirel.Game;
using UnityEngine;

namespace Dravirel.Save{
    public static class SaveWorldManager{


        public static bool settingsSet = false;
        public static ES3Settings settings;
        public static void SetSettings(){
            settings = new ES3Settings(ES3.EncryptionType.None,"myPassword");
            settings.location = ES3.Location.File;
            settings.directory = ES3.Directory.PersistentDataPath;

            settingsSet = true;
        }

        public static void SaveWorldSeed(int seed){
            Noyah noyah = new Noyah();
            ES3.Save<Noyah>("noyah", noyah);
        }
    }
}
