/*
 * Shows the corruption manager's state: a fill bar, the current and total amounts, a daily rate,
 * and one container picked by corruption level. Update keeps fetching the manager until its
 * instance exists, and nothing is drawn before then. Start collects the source visualizers from
 * the grid's children.
 */
using System.Collections.Generic;
using TordeVel.Internationalization;
using Dravirel.Corruption;
using Dravirel.RPG;
using Dravirel.UI.General;
using Dravirel.UI.Inventory;
using Dravirel.UI.Visualizers;
using QFSW.QC;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Dravirel.UI.Controllers
{
    public class UIController_Corruption : MonoBehaviour
    {
        public List<Visualizer_CorruptionSource> UIListOfSources = new List<Visualizer_CorruptionSource>();

        public Image progressBar;
        public TextMeshProUGUI corruptionAmount;

        [Space(10)]
        public GameObject corruptionSourcesGrid;
        public TextMeshProUGUI corruptionTotal;

        public List<GameObject> corruptionContainers;

        private CorruptionManager corruption;
        
        void Start()
        {
            foreach (Transform child in corruptionSourcesGrid.transform)
            {
                UIListOfSources.Add(child.GetComponent<Visualizer_CorruptionSource>());
            }
        }

        void Update()
        {
            if (corruption == null) corruption = CorruptionManager.Instance;
            Show();
        }

        void Show()
        {
            if (corruption == null) return;
            
            progressBar.fillAmount = corruption.NormalizedCorruption;
            corruptionAmount.text = ((int)corruption.currentCorruption) + "/" + corruption.totalCorruptionAmount;
            // The daily figure is DailyCorruption times 144. Its sign comes from
            // totalCorruptionAmount, not from the rate. The day label is localized, with "Day" as
            // the fallback.
            corruptionTotal.text = $"{(corruption.totalCorruptionAmount < 0 ? "-": "+")}{corruption.DailyCorruption * 144}/{InternationalizationManager.GetString("day", 0, "Day")}";

            
            foreach (GameObject go in corruptionContainers) go.SetActive(false);
            // Maps corruption to a container index in steps of 1000. For example, 2500 gives 2500
            // / 5000 * 5 = 2.5, truncated to 2. At 5000 the index is 5, so the list needs six
            // entries to reach that level.
            int index = (int)(corruption.currentCorruption / 5000f * 5);
            corruptionContainers[index].SetActive(true);
        }
    }
}
