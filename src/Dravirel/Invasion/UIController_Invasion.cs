/*
 * Shows the invasion HP bar and text while InvasionManager reports an invasion in progress, and
 * hides all three objects otherwise. Because the values it reads are SyncVars, the bar also
 * updates on clients.
 */
using Dravirel.Corruption;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Dravirel.Invasion
{
    public class UIController_Invasion : MonoBehaviour
    {
        public GameObject backgroundBar;
        public GameObject progressBar;
        public GameObject hp;
        
        private Image hpBar;
        private TextMeshProUGUI hpText;
        
        private void Start()
        {
            // These components are cached once, so progressBar and hp must have them when the
            // object starts.
            hpBar = progressBar.GetComponent<Image>();
            hpText = hp.GetComponent<TextMeshProUGUI>();
        }

        private void Update()
        {
            if (InvasionManager.Instance != null)
            {
                if (InvasionManager.Instance.invasionInProgress)
                {
                    progressBar.SetActive(true);
                    hp.SetActive(true);
                    backgroundBar.SetActive(true);
                    hpBar.fillAmount = InvasionManager.Instance.NormalizedHP;
                    // The HP is floored for display, so 12.7 shows as "12 HP".
                    hpText.text = (Mathf.FloorToInt(InvasionManager.Instance.currentHP)).ToString()+" HP";
                }
                else
                {
                    backgroundBar.SetActive(false);
                    progressBar.SetActive(false);
                    hp.SetActive(false);
                }
            }
            else
            {
                // The bar is also hidden while no InvasionManager instance exists yet.
                backgroundBar.SetActive(false);
                progressBar.SetActive(false);
                hp.SetActive(false);
            }
        }
    }
}
