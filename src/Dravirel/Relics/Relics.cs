/*
 * Holds the local player's relics, perks and passives and handles picking them up. Perks are
 * looked up by id in PerkDatabase: a new id instantiates the perk prefab and calls Init, while a
 * known id calls Increment on the existing perk. Relics come from RelicDatabase by type, are
 * spawned as children of this object, initialized and used at once, and grouped per type in a
 * RelicInstance up to 99 copies. Touching an object tagged Relic, on the authority side only, adds
 * that relic and marks the loot picked.
 */
using Mirror;
using Dravirel.Passives;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Dravirel.Perks;

namespace Dravirel.Relics
{
    public class Relics : NetworkBehaviour
    {
        public static Relics Instance;

        public List<RelicInstance> relics = new List<RelicInstance>();
        public List<Perk> perks = new List<Perk>();
        public List<Passive> passives = new List<Passive>();

        void Start()
        {
            // Only the instance with authority becomes the static Instance, so other code reaches
            // the local player's collection.
            if (hasAuthority)
                Instance = this;
        }
    
        public void DestroyPassives(GameObject passive) {
            Destroy(passive);
        }

        public void AddPerk(string id) {
            // Verifica se o perk existe no dicionário
            if (PerkDatabase.Instance.database.ContainsKey(id))
            {
                // Obtém os dados do perk do dicionário
                var perkData = PerkDatabase.Instance.database[id];

                if (perkData != null)
                {
                    // Verifica se o jogador já tem esse perk
                    var existingPerk = perks.FirstOrDefault(p => p.id == id);
                    // Perks stack by id: a second pickup of the same id raises amount on the
                    // existing component instead of creating another.
                    if (existingPerk == null)
                    {
                        // Se não tem, instancia e adiciona à lista
                        var perkPrefab = Instantiate(perkData.prefab);

                        if (perkPrefab != null)
                        {
                            var perkComponent = perkPrefab.GetComponent<Perk>();
                            if (perkComponent != null)
                            {
                                perkComponent.Init();
                                this.perks.Add(perkComponent);
                            }
                        }
                    }
                    else
                    {
                        // Se já tem, apenas incrementa
                        existingPerk.Increment();
                    }
                }
            }
            else
            {
                Debug.Log("Um Perk com esse ID não existe");
            }
        }

        public void AddRelic(RelicType type, Sprite icon = null)
        {
            var relicData = RelicDatabase.Instance.database.FirstOrDefault(r => r.type == type);
            if(relicData != null)
            {
                // At 99 copies of a type, further relics of it are ignored, though
                // OnTriggerEnter2D still picks up and hides the loot.
                if(!ThereIs99Relics(type))
                {
                    var relic = Instantiate(relicData.relic, this.transform.position, Quaternion.identity, this.gameObject.transform).GetComponent<Relic>();
                    relic.Initialize();
                    relic.Use();

                    RelicInstance state = relics.FirstOrDefault(r => r.type == type);
                    // The passed icon takes priority over the database sprite, and only the first
                    // relic of a type sets the group's icon.
                    if(state == null)
                        relics.Add(new RelicInstance(type, relic, icon==null?relicData.sprite:icon));
                    else
                        state.relics.Add(relic);
                }
            }
        }

        public bool ThereIs99Relics(RelicType type)
        {
            try
            {
                RelicInstance state = relics.FirstOrDefault(r => r.type == type);

                if (state != null)
                {
                    return state.Amount >= 99;
                }

                return false;
            }
            catch (Exception)
            {
                
            }

            return false;
        }

        public void RemoveRelics()
        {
            foreach (RelicInstance state in relics)
            {
                foreach (Relic r in state.relics)
                {
                    // Each relic undoes its effect before its object is destroyed, then the lists
                    // are emptied so the next pickup starts a new group.
                    r.Remove();
                    Destroy(r.gameObject);
                }

                state.relics.Clear();
            }

            relics.Clear();
        }


        public void OnTriggerEnter2D(Collider2D other)
        {
            if (hasAuthority && other.CompareTag("Relic"))
            {
                RelicLoot loot = other.gameObject.GetComponent<RelicLoot>();

                if (loot != null)
                {
                    // The picked flag stops repeated trigger contacts from granting the same loot
                    // twice.
                    if (!loot.picked)
                    {
                        AddRelic(loot.type, loot.icon);
                        loot.Pick();
                    }
                }
            }
        }
    }
}
