/*
 * In builds, deletes steam_appid.txt and quits if it cannot. It then asks Steamworks whether the
 * game must be relaunched through Steam and quits if so. A missing native Steam library is logged
 * and also ends the app.
 */
using System.IO;
using Steamworks;
using UnityEngine;

namespace Project.Framework
{
    public class SteamDRM : MonoBehaviour
    {
        public void Awake()
        {
            DeleteSteamAppID();
            try
            {
                // Steam app id of the game goes here
                if (SteamAPI.RestartAppIfNecessary(new AppId_t(0u)))
                {
                    // A true result means Steam will start the game itself, so this copy exits.
                    Application.Quit();
                }
            }
            catch (System.DllNotFoundException e)
            {
                Debug.LogError("[Steamworks.NET] Could not load [lib]steam_api.dll/so/dylib. It's likely not in the correct location. Refer to the README for more details.\n" + e, this);
                Application.Quit();
            }
        }

        private void DeleteSteamAppID()
        {
            // In the editor the file is left in place.
            if (Application.isEditor)
            {
                return;
            }

            if (File.Exists("steam_appid.txt"))
            {
                try
                {
                    File.Delete("steam_appid.txt");
                }
                catch (System.Exception ex)
                {
                    Debug.Log(ex.Message);
                }

                // Checked again because a thrown delete is only logged; a file that is still
                // present ends the app.
                if (File.Exists("steam_appid.txt"))
                {
                    Debug.LogError("Cannot delete steam_appid.txt. Quitting...");
                    Application.Quit();
                }
            }
        }
    }
}
