/*
 * Shows the local player's first three wallet amounts in the three text fields, refreshed every
 * LateUpdate.
 */
using Dravirel.Singletons;
using TMPro;
using UnityEngine;

namespace Dravirel.Economy.UI
{
    public class MoneyViewer : MonoBehaviour
    {
        public TextMeshProUGUI[] moneyFields = new TextMeshProUGUI[3];
        public Wallet wallet;

        private void LateUpdate()
        {
            // The wallet is fetched lazily from PlayerManager.unit. The frame it is found still
            // returns early, so the text starts updating on the next frame.
            if (wallet == null)
            {
                if (PlayerManager.unit != null)
                {
                    wallet = PlayerManager.unit.GetComponent<Wallet>();
                }

                return;
            }

            var arr = wallet.moneyArray;

            for (var i = 0; i < 3; i++)
            {
                moneyFields[i].text = arr[i] + "";
            }
        }
    }
}
