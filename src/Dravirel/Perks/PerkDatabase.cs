/*
 * Builds a lookup of perk metadata at startup. Each prefab in perkPrefabs is instantiated briefly
 * so its Perk fields can be copied into a ColdPerk record, which keeps a link back to the prefab
 * for later instancing. Records go into both the id-keyed dictionary and the ordered index list.
 * The coroutine yields once per non-null prefab, so the database fills over several frames after
 * Start, and lookups made earlier see it only partly filled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Dravirel.Perks
{
    [Serializable]
    public class ColdPerk
    {
        public string id;
        public Sprite icon;
        public Item.Rarity rarity;
        public string defaultTitle;
        public string defaultDescription;
        public string translationTitleId;
        public string translationDescriptionId;
        public GameObject prefab;

        public ColdPerk(string id, Sprite icon, Item.Rarity rarity, string defaultTitle, string defaultDescription,
            string translationTitleId, string translationDescriptionId, GameObject prefab)
        {
            this.id = id;
            this.icon = icon;
            this.rarity = rarity;
            this.defaultTitle = defaultTitle;
            this.defaultDescription = defaultDescription;
            this.translationTitleId = translationTitleId;
            this.translationDescriptionId = translationDescriptionId;
            this.prefab = prefab;
        }
    }

    public class PerkDatabase : MonoBehaviour
    {
        public static PerkDatabase Instance;

        public List<GameObject> perkPrefabs = new List<GameObject>();
        public List<ColdPerk> index = new List<ColdPerk>();
        public Dictionary<string, ColdPerk> database = new Dictionary<string, ColdPerk>();
        public int currentPoints;

        void Start()
        {
            // Instance is set before the coroutine starts, so other code can reach the database
            // while it is still filling.
            Instance = this;
            StartCoroutine("Init");
        }

        public IEnumerator Init()
        {
            for (int i = 0; i < perkPrefabs.Count; i++)
            {
                var perkPrefab = perkPrefabs[i];
                if (perkPrefab != null)
                {
                    var go = Instantiate(perkPrefab);
                    Perk perkComponent = go.GetComponent<Perk>();

                    if (perkComponent != null)
                    {
                        var entry = new ColdPerk(
                            perkComponent.id,
                            perkComponent.icon,
                            perkComponent.rarity,
                            perkComponent.defaultTitle,
                            perkComponent.defaultDescription,
                            perkComponent.translationTitleId,
                            perkComponent.translationDescriptionId,
                            perkPrefab
                        );
                        // The first prefab with a given id wins; later duplicates are logged as a
                        // warning and kept out of both collections.
                        if (!database.ContainsKey(entry.id))
                        {
                            database.Add(entry.id, entry);
                            index.Add(entry);
                        }
                        else
                        {
                            Debug.LogWarning("OHH TEM PERK DUPLIACADO AI EIN: " + entry.id + " "+ perkPrefab.name);
                        }
                    }

                    // The temporary copy exists only to read its Perk fields and is destroyed
                    // whether or not a component was found.
                    Destroy(go);

                    yield return null;
                }
            }
        }
    }
}
