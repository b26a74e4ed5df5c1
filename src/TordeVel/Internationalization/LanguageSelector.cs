/*
 * After waiting delay seconds, Start loads the language saved under the GlobalLanguage preference,
 * or EN if none is saved, and sends a LanguageSetted or LanguageNotSetted game event to match.
 * SetLanguage loads a language, saves it for later sessions and invokes languageChanged.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TordeVel.Internationalization {

    public class LanguageSelector : MonoBehaviour
    {
        
        public UnityEvent languageChanged;
        public float delay = 3f;

        private IEnumerator Start()
        {

            yield return new WaitForSeconds(delay);

            // The string "null" marks that no choice was saved, so a stored value of "null" counts
            // as unset.
            string lang = PlayerPrefs.GetString("GlobalLanguage", "null");

            if (!lang.Equals("null"))
            {
                Doozy.Engine.GameEventMessage.SendEvent("LanguageSetted");
                InternationalizationManager.Load(lang);
            }
            else
            {

                Doozy.Engine.GameEventMessage.SendEvent("LanguageNotSetted");
             
                    InternationalizationManager.Load(InternationalizationManager.EN);

            }


        }

        public void SetLanguage(string language)
        {

            // Load raises OnLanguageLoaded, which refreshes text components, before
            // languageChanged fires.
            InternationalizationManager.Load(language);
            PlayerPrefs.SetString("GlobalLanguage", language);
            languageChanged.Invoke();

        }

    }

}
