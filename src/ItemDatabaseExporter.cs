using Dravirel.Item.Scriptable;
using UnityEngine;

public class ItemDatabaseExporter : MonoBehaviour
{
    private ES3Settings _settings;

    public GlobalItemDatabase itemDatabase;
    // Start is called before the first frame update
    void Start()
    {
        // This runs once on Start and overwrites the "items" key in Items.es3 under the persistent
        // data path.
        _settings = new ES3Settings();
        _settings.directory = ES3.Directory.PersistentDataPath;
        _settings.path = "Items.es3";
        ES3.Save("items",itemDatabase.items,_settings);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
