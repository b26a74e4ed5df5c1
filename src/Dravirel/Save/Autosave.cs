/*
 * Periodically saves game data and shows an autosave indicator. Awake publishes the instance
 * through AccessUtility. StartAutosave then calls AutoSave every 150 seconds, the first time after
 * 150. Each call restarts the indicator and asks each registered saver to write. Player-bound
 * saves are skipped when no unit exists, and the world save runs only on the server.
 */
using Dravirel.DefinitiveNetwork;
using Dravirel.Singletons;
using UnityEngine;
using System.Collections;


namespace  Dravirel.Save{
    public class Autosave : MonoBehaviour
    {

        public GameObject  autosavingUI;
        public float timeShowingUI = 10f;
        public NetworkWorld networkWorld;
        

      
        public void Awake()
        {
            AccessUtility.autoSave  = this;
        }


        
        public void Start()
        {
            autosavingUI.SetActive(false);
        }


        public void StartAutosave()
        {
             InvokeRepeating("AutoSave", 150, 150);
        }

        
        
        public void AutoSave()
        {
            
            // Stopping the coroutine by name first restarts the indicator, so it stays up for a
            // full timeShowingUI seconds after the latest save. The string form only stops
            // coroutines that were started by name, as this one is.
            StopCoroutine("ShowUI");
            StartCoroutine("ShowUI");

            AccessUtility.storage.Save();
              if(PlayerManager.unit != null)
            	AccessUtility.inventoryState.SaveInv();

            if(NetworkInfo.isServer)
            	AccessUtility.MistsOfNoyah.Save();
            
            AccessUtility.tutorial.Save();
            AccessUtility.radialController.Save();
            if(PlayerManager.unit != null)
            AccessUtility.powerUpSave.Save();
            
        }

        public IEnumerator ShowUI()
        {
            
            autosavingUI.SetActive(true);
            yield return new WaitForSeconds(timeShowingUI);
            autosavingUI.SetActive(false);
        }
    }
}
