/*
 * Item definition asset holding display, rarity, price, stacking, usage, loot prefab and loot
 * throw data. The constructor gives each instance a new GUID, readable through getUID, which
 * changes on every load because it is not serialized.
 */
using Project.Framework.Items;
using Dravirel.Item;
using Dravirel.Network;
using UnityEngine;

namespace Dravirel.Scriptable {
    [CreateAssetMenu(fileName = "New Item", menuName = "Database/Item/Item")]
    public class Item : ScriptableObject{
        //IDs
        public int id;
        private string uid;

        public string getUID(){
            return uid;
        }

        // Item Properties
        public new string name;
        [TextArea]
        public string description;
        public ItemRarity rarity;
        public Sprite icon;
        public float price;
        public bool stackable;
        public ItemUsages itemType;
        public ItemType type;
        public GameObject lootPrefab;
        public LootThrowValues lootThrowValues;
        public Item(){
            System.Guid uid = System.Guid.NewGuid();
            this.uid = uid.ToString();
            // Default throw ranges for a new asset: x from -300 to 300 and y from 0 to 750. Values
            // saved in the inspector replace them when the asset loads.
            lootThrowValues = new LootThrowValues(){
                x = new MinMaxRange(){
                    min = -300,
                    max = 300
                },
                y = new MinMaxRange(){
                    min = 0,
                    max = 750
                }
            };
        }
    }
}
