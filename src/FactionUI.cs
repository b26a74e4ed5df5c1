/*
 * Shows the currentBuildings count of each of five factions in its own text label. It fetches the
 * FactionsDirector from AccessUtility lazily and retries each frame until one exists.
 */
using Dravirel.Factions;
using Dravirel.Singletons;
using TMPro;
using UnityEngine;

public class FactionUI : MonoBehaviour
{
    FactionsDirector factions;

    public TextMeshProUGUI orcBuildings;
    public TextMeshProUGUI nomadsBuildings;
    public TextMeshProUGUI iceTrollsBuildings;
    public TextMeshProUGUI tikisBuildings;
    public TextMeshProUGUI locustBuildings;
    
    private void Update()
    {
        // Once found, the director is cached; if it later becomes null, the lookup runs again.
        if (factions == null)
            factions = AccessUtility.factionsDirector;
        if (factions == null)
            return;
        
        orcBuildings.text = factions.Orcs.currentBuildings.ToString();
        nomadsBuildings.text = factions.Nomads.currentBuildings.ToString();
        iceTrollsBuildings.text = factions.IceTrolls.currentBuildings.ToString();
        tikisBuildings.text = factions.Tikis.currentBuildings.ToString();
        locustBuildings.text = factions.Locust.currentBuildings.ToString();
    }
}
