/*
 * Loads a tab-separated string table from StreamingAssets/Intl/<language>.tsv into a static index
 * and serves lookups from it. Load replaces the table, records CURRENT_LANGUAGE and raises
 * OnLanguageLoaded so text components can refresh.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace TordeVel.Internationalization {

    public static class InternationalizationManager
    {

        public static event Action OnLanguageLoaded = delegate { };

        public static string CURRENT_LANGUAGE = EN;

        public static string DEFAULT_LANGUAGE = EN;

        public const string PT = "PT";

        public const string EN = "EN";

        public static bool loaded = false;

        static Dictionary<string, List<string>> index = new Dictionary<string, List<string>>();

        /// <summary>
        /// Uses defaultValue when it is set, otherwise text, and always reads column 0; for
        /// example, GetString("title", "Play") returns "Play" for an unknown key.
        /// </summary>
        public static string GetString(string key, string text = "", string defaultValue = "") => GetString(key, 0, defaultValue != "" ? defaultValue : text);

        public static string GetString(string key, int i, string def = "")
        {
            // An index outside 0–3 yields an empty string, not def.
            if(i < 0 || i > 3)
            {
                return "";
            }

            if (index.ContainsKey(key))
            {
                return index[key][i];
            }

            return def;
        }

        public static void Load(string language)
        {

            if (language == null){
                language = DEFAULT_LANGUAGE;
            }

            string path = Path.Combine(Application.streamingAssetsPath, "Intl"+"/"+language + ".tsv");

            // When the file is missing, the previous table is kept, yet the language is still
            // recorded and the event is still raised.
            if (File.Exists(path))
            {

                List<string> lines = File.ReadLines(path).ToList();

                index.Clear();

                lines.ForEach(l =>
                {

                    string[] sentences = l.Split('\t');

                    // Column 0 is the key, and columns 1–4 become entries 0–3; on short rows the
                    // missing columns throw and are skipped. A row with an empty key adds nothing,
                    // and a repeated key keeps its first row's entries ahead of the newly appended
                    // ones.
                    for (int i = 0; i < 5; i++)
                    {

                        try
                        {
                            if (i == 0)
                            {
                                if (!sentences[0].Equals(""))
                                {
                                    index.Add(sentences[0], new List<string>());
                                }
                            }
                            else
                            {
                                index[sentences[0]].Add(sentences[i]);
                            }

                        }
                        catch (System.Exception)
                        {

                        }

                    }

                });

            }

            loaded = true;

            CURRENT_LANGUAGE = language;

            OnLanguageLoaded();

        }
    }
}
