/*
 * Shows a localized string, framed by prefix and suffix, on a TextMeshPro or legacy Text
 * component, and picks a font for the current language. Start applies it once and subscribes
 * ChooseFont to OnLanguageLoaded, so each later Load re-applies both font and text. OnDestroy
 * removes that subscription so the static event does not reach a destroyed component.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;


namespace TordeVel.Internationalization {

    public class IntlText : MonoBehaviour
    {

        public string key;
        public string defaultText = "";
        public int index;

        public string prefix;
        public string suffix;

        /// <summary>
        /// When this is set, a TextMeshProUGUI on the same object is required, since ChooseFont
        /// assigns its font without a null check.
        /// </summary>
        public bool isTextMesh = true;

        public bool outlined = false;

        public bool HD = false;

        private TextMeshProUGUI textMesh;

        private Text text;

        private void Start()
        {

            textMesh = GetComponent<TextMeshProUGUI>();

            ChooseFont();

            InternationalizationManager.OnLanguageLoaded += ChooseFont;

        }

        private void OnDestroy()
        {
            InternationalizationManager.OnLanguageLoaded -= ChooseFont;
        }

        public void ChooseFont()
        {

            if (isTextMesh)
            {

                switch (InternationalizationManager.CURRENT_LANGUAGE)
                {
                    // JP, CH and KO share one font; for the default branch, HD takes precedence
                    // over outlined.
                    case "JP":
                    case "CH":
                    case "KO":

                        textMesh.font = FontSelection.AsianFont;

                        break;

                    case "RU":

                        textMesh.font = FontSelection.RussianFont;

                        break;

                    default:

                        if (HD)
                        {
                            textMesh.font = FontSelection.WesternFont;

                        }
                        else if (outlined)
                        {
                            textMesh.font = FontSelection.WesternFontPAO;
                        }
                        else
                        {
                            textMesh.font = FontSelection.WesternFontPA;
                        }

                        break;
                }


            }
            else
            {
                // The legacy Text is fetched again on every call rather than once in Start.
                text = GetComponent<Text>();
            }

            LoadText();
        }

        private void LoadText()
        {

            string txt = prefix;
            // Example: prefix "Lv ", a missing key and defaultText "5" give "Lv 5"; an index
            // outside 0–3 leaves only the prefix and suffix.
            txt += InternationalizationManager.GetString(key, index, defaultText);
            txt += suffix;

            if (isTextMesh)
            {

                if (textMesh != null)
                {

                    textMesh.text = txt;
                }
            }
            else
            {

                if (text != null)
                {

                    text.text = txt;
                }

            }
        }

    }


}
