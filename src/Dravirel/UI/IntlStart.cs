/*
 * Loads internationalization data for the "EN" key when the object starts.
 */
using TordeVel.Internationalization;
using UnityEngine;

namespace Dravirel.UI
{
    public class IntlStart : MonoBehaviour
    {
        private void Start()
        {
            InternationalizationManager.Load("EN");
        }
    }
}
