/*
 * Persists the local player's power-ups, one entry per world. Start must run before Save or Load,
 * because it builds the settings for PowerUps.es3 in the persistent data path. Awake publishes the
 * instance through AccessUtility.
 */
using System.Collections.Generic;
using Dravirel.DefinitiveNetwork;
using Dravirel.Singletons;
using UnityEngine;
using Dravirel.Save;

namespace Dravirel.Save{
public class PowerUpSave : MonoBehaviour
{   
    private ES3Settings _settings;
    public NetworkWorld networkWorld;

    public void Awake()
    {
        AccessUtility.powerUpSave = this;
    }

    public void Start()
    {
        _settings = new ES3Settings ();
        _settings.directory = ES3.Directory.PersistentDataPath;
        _settings.path = "PowerUps.es3";   
    }


    //Save PowerUps
    public void Save()
    {    
        if(PlayerManager.unit != null){
            List<string> powerUpIds = new List<string>();
            // Collects the IDs of buffs flagged isPowerUP. The list is stored under the world's
            // id, so each world keeps its own entry in the one file.
            PlayerManager.unit.buffs.FindAll((Buff.Buff b) => b.data.isPowerUP).ForEach((Buff.Buff b) => {powerUpIds.Add(b.data.ID);});
        
            ES3.Save<List<string>>(networkWorld.id, powerUpIds, _settings);
            Debug.Log("SALVÔ US PAL É UPS");
        }
    }

    //Load PowerUps
    public List<string> Load()
    {
        // A world with no entry yet gets an empty list.
        return ES3.Load(networkWorld.id, new List<string>(), _settings);

    }
}
}
