/*
 * Shows exactly one of the small, medium and big models, matching currentPhase; Load applies this
 * at once and Update applies it again every frame.
 */
using UnityEngine;

namespace Dravirel.City
{
    public class FarmPlant : MonoBehaviour
    {
        public FarmPlantPhase currentPhase;
        public GameObject small;
        public GameObject medium;
        public GameObject big;

        public void Load()
        {
            small.SetActive(false);
            medium.SetActive(false);
            big.SetActive(false);

            small.SetActive(currentPhase == FarmPlantPhase.Small);
            medium.SetActive(currentPhase == FarmPlantPhase.Medium);
            big.SetActive(currentPhase == FarmPlantPhase.Big);
        }

        private void Update()
        {
            // Update does not run while the plant object is hidden, so a hidden plant keeps its
            // last stage until it is shown again.
            small.SetActive(currentPhase == FarmPlantPhase.Small);
            medium.SetActive(currentPhase == FarmPlantPhase.Medium);
            big.SetActive(currentPhase == FarmPlantPhase.Big);
        }
    }
    
}
