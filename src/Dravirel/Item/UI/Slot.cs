/*
 * Shows one item slot and carries out the actions on it. The slot keeps an ItemEntity and an
 * amount, and each frame it draws the amount and +power labels. While the slot is selected,
 * controller buttons map to right-click and to shortcut toggling. Action picks what happens by
 * slot type: inventory slots sell to a vendor, move into storage, equip or use; equipment slots
 * unequip when the inventory has room; storage slots move back out; shortcut slots use the item
 * and take one from the inventory. Consume, Erase and Sell empty the slot through Clean, which
 * resets its visuals.
 */
using System.Collections.Generic;
using System.Linq;
using Doozy.Engine.UI;
using Dravirel.Economy.UI;
using Dravirel.Item;
using Dravirel.Item.Scriptable;
using Dravirel.Item.UI;
using Dravirel.Portals;
using Dravirel.Singletons;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Dravirel.Item.UI
{
    public class Slot : MonoBehaviour
    {
        [Header("Slot Propreties")]
        public SlotType slotType;

        [Header("Objects")]
        public Image itemSprite;
        public GameObject placeHolder;
        public GameObject favorite;
        public List<GameObject> rarities = new List<GameObject>();
        public TextMeshProUGUI itemAmount;
        public TextMeshProUGUI itemLevel;

        [Header("Atributes")]
        public int amount = 0;
        public ItemEntity item;
        public bool pc;

        private Inventory inventory;
        private Player player;
        private MoneyViewer moneyViewer;
        private Storage storage;
        private PortalManager portal;

        void Start()
        {
            player = ReInput.players.GetPlayer(0);

            // Both lookups need a tagged object carrying the component at Start; a missing tag
            // makes this line throw.
            inventory = GameObject.FindGameObjectWithTag("Inventory").GetComponent<Inventory>();

            moneyViewer = GameObject.FindGameObjectWithTag("MoneyViewer").GetComponent<MoneyViewer>();
        }

        void Update()
        {
            // Portal and storage are retried every frame until found, so they may appear after
            // this slot starts.
            if (portal == null)
                portal = PlayerManager.instance.GetComponent<PortalManager>();

            if (storage == null)
                storage = AccessUtility.storage;

            // A_J on the selected slot takes the same path as a right click on its UIButton.
            if (EventSystem.current.currentSelectedGameObject == gameObject)
                if (player.GetButtonDown("A_J"))
                    gameObject.GetComponent<UIButton>().ExecuteRightClick(false);

            // Each else below belongs to the innermost if. A visible favorite marker means the
            // consumable is already a shortcut, so R3 or C removes it and otherwise adds it. On a
            // shortcut slot, R3 acts as a right click.
            if (EventSystem.current.currentSelectedGameObject == gameObject)
            {
                //Add Shortcut
                if (player.GetButtonDown("R3"))
                    if (slotType == SlotType.Inventory)
                        if (item != null)
                            if (item.data.type == ItemType.Consumables)
                                if (favorite.activeSelf)
                                    inventory.RemoveShortcut(item);
                                else
                                    inventory.SetShortcut(item);

                //Remove Shortcut
                if (player.GetButtonDown("R3"))
                    if (slotType == SlotType.Shortcut)
                        if (item != null)
                            gameObject.GetComponent<UIButton>().ExecuteRightClick(false);

                if (player.GetButtonDown("C"))
                    if (slotType == SlotType.Inventory)
                        if (item != null)
                            if (item.data.type == ItemType.Consumables)
                                if (favorite.activeSelf)
                                    inventory.RemoveShortcut(item);
                                else
                                    inventory.SetShortcut(item);
            }

            // A shortcut slot keeps no stock of its own: its amount is re-read from the inventory
            // each frame, and the slot is cleaned when none are left.
            if (slotType == SlotType.Shortcut)
            {
                if (item != null)
                {
                    amount = inventory.Search(item.data);

                    if (amount == 0)
                        Clean();
                }
            }

            if (item != null && item.power > 0)
                itemLevel.text = "+" + item.power;
            else
                itemLevel.text = "";

            // Single items show no number; 1 and 0 both leave the label empty.
            if (amount > 1)
                itemAmount.text = amount.ToString();
            else
                itemAmount.text = "";
        }

        void OnDisable()
        {
            // Hides the third child whenever the slot is disabled, so this depends on the child
            // order under the slot.
            transform.GetChild(2).gameObject.SetActive(false);
        }

        public void Action()
        {
            if (item == null)
                return;

            switch (slotType)
            {
                case SlotType.Inventory:
                    // Vendor mode wins over storage mode and over equip or use; each action sells
                    // one unit.
                    if (inventory.isVendor)
                    {
                        Sell(1);
                        break;
                    }

                    if (inventory.isStorage)
                    {
                        storage.Put(this);
                        break;
                    }

                    // Gear types equip, consumables are used, and other types do nothing in an
                    // inventory slot.
                    if (
                        item.data.type == ItemType.Weapons ||
                        item.data.type == ItemType.Armors ||
                        item.data.type == ItemType.Helmets ||
                        item.data.type == ItemType.Accessories
                    )
                        Equip();

                    if (item.data.type == ItemType.Consumables)
                        Use();

                    break;

                case SlotType.Equipment:
                    // Room for one unit is checked first, so a full inventory leaves the item
                    // equipped and its stats unchanged.
                    if (!inventory.isFull(item.data, 1))
                    {
                        inventory.DecreaseStatus(item);
                        Unequip(false);
                    }
                    break;

                case SlotType.Storage:
                    // Passes true as Put's storage flag, where equipment slots pass false.
                    Unequip(true);
                    break;

                case SlotType.Shortcut:
                    Shortcut();
                    break;
            }
        }

        /// <summary>
        /// Copies item, amount and sprite from another slot. Rarity 0 shows no frame; rarity r
        /// turns on frame r - 1, so rarity 3 lights rarities[2]. Frames already on are left as they
        /// are; Clean switches them all off.
        /// </summary>
        public void Assign(Slot from)
        {
            itemSprite.sprite = from.itemSprite.sprite;
            itemSprite.gameObject.SetActive(true);
            itemSprite.color = new Color(itemSprite.color.r, itemSprite.color.g, itemSprite.color.b, 1f);
            this.item = from.item;
            this.amount = from.amount;
            this.placeHolder.SetActive(false);

            if (from.item.rarity != 0)
                this.rarities[(int)from.item.rarity - 1].SetActive(true);
        }

        public void Assign(ItemEntity item, int amount)
        {
            itemSprite.sprite = item.data.sprite;
            itemSprite.gameObject.SetActive(true);
            itemSprite.color = new Color(itemSprite.color.r, itemSprite.color.g, itemSprite.color.b, 1f);
            this.item = item;
            this.amount = amount;
            this.placeHolder.SetActive(false);

            if (item.rarity != 0)
                this.rarities[(int)item.rarity - 1].SetActive(true);
        }

        void Equip()
        {
            inventory.PutIn(this);
        }

        /// <summary>
        /// Returns false when a bucket collected nothing, so Shortcut then takes nothing from the
        /// inventory.
        /// </summary>
        bool Use()
        {
            //Utilities ability
            if (item.data.ID.Equals("bucket"))
            {
                // The bucket is only used up when it actually collected something.
                if (BucketBehaviour())
                    Consume(1);
                else
                    return false;
            }
            else if (item.data.ID.Equals("scroll-of-escape"))
            {
                // Moves the player to the network manager's local position, then spends the
                // scroll.
                PlayerManager.instance.transform.localPosition = AccessUtility.MistsOfNoyah.NetworkManager.transform.localPosition;
                Consume(1);
            }
            else if (item.data.ID.Equals("scroll-of-portal"))
            {
                portal.SummonPortal("SafePortal");
                Consume(1);
            }
            else if (item.data.ID.Equals("scroll-of-riskyPortal"))
            {
                portal.SummonPortal("RiskyPortal");
                Consume(1);
            }
            else
            {
                // Any other item ID has no special effect here and just spends one unit.
                Consume(1);
            }

            return true;
        }

        /// <summary>
        /// An exact match empties the slot through Clean; otherwise the amount is reduced.
        /// </summary>
        public void Consume(int quantity)
        {
            if (amount == quantity)
                Clean();
            else
                amount -= quantity;
        }

        /// <summary>
        /// Removes one unit at a time and stops at zero, so asking for more than the slot holds
        /// just empties it: with 3 held, Erase(5) cleans after the third step.
        /// </summary>
        public void Erase(int quantity)
        {
            for (int i = 0; i < quantity; i++)
            {
                amount -= 1;

                if (amount == 0)
                {
                    Clean();
                    break;
                }
            }
        }

        void Unequip(bool storage)
        {
            inventory.Put(this, storage);
        }

        public void Sell(int quantity)
        {
            for (int i = 0; i < quantity; i++)
            {
                // Each unit pays 0.8 × price × (1 + power), truncated to int: price 10 and power 2
                // give 24, and price 7 and power 0 give 5.6, paid as 5.
                moneyViewer.wallet.AddMoney((int)(0.8f * (item.data.price) * (1 + item.power)));
                amount -= 1;

                if (amount == 0)
                {
                    Clean();
                    break;
                }
            }
        }

        public void Clean()
        {
            amount = 0;
            item = null;
            itemSprite.sprite = null;
            itemSprite.gameObject.SetActive(false);

            // Only slots flagged pc show the placeholder when empty.
            if (pc)
                placeHolder.SetActive(true);

            foreach (GameObject go in rarities)
                go.SetActive(false);

            favorite.SetActive(false);
        }

        public void Shortcut()
        {
            if (item == null)
                return;

            // Data is read before Use because Use can clean the slot and null item; the inventory
            // then loses one unit only when Use reports success.
            var data = item.data;
            if (Use())
                inventory.Consume(data, 1);
        }

        /// <summary>
        /// Fills the bucket from the liquid the player stands in, falling back to the biome's
        /// material. The matching item ID is looked up in the global database, and ten units are
        /// added if the inventory has room for one.
        /// </summary>
        public bool BucketBehaviour()
        {
            LiquidBehaviour lb = PlayerManager.unit.GetComponent<LiquidBehaviour>();
            GlobalItemDatabase database = AccessUtility.MistsOfNoyah.itemDatabase;
            Scriptable.Item output = null;

            // Every liquid the player is inside is checked, so the last match in the list wins;
            // Lava gives lava and Untagged gives water.
            foreach (var liquid in lb.liquids)
                if (liquid.isInside)
                    switch (liquid.tag)
                    {
                        case "Lava": output = database.items.FirstOrDefault(i => i.ID == "lava"); break;
                        case "Untagged": output = database.items.FirstOrDefault(i => i.ID == "water"); break;
                    }

            if (output == null)
            {
                // Biome fallback: snow gives snow, desert gives sand, and both ujungle and uforest
                // give clay; other biomes give nothing.
                switch (PlayerManager.unit.tracker.biomeState.parallaxTitle)
                {
                    case "snow": output = database.items.FirstOrDefault(i => i.ID == "snow"); break;
                    case "desert": output = database.items.FirstOrDefault(i => i.ID == "sand"); break;
                    case "ujungle": output = database.items.FirstOrDefault(i => i.ID == "clay"); break;
                    case "uforest": output = database.items.FirstOrDefault(i => i.ID == "clay"); break;
                }
            }

            // A null output, whether from no match or from an ID absent from the database, returns
            // false and the bucket is kept.
            if (output != null)
            {
                ItemEntity item = new ItemEntity(output);

                if (!inventory.isFull(output, 1))
                {
                    inventory.Add(item, 10);
                    return true;
                }
            }

            return false;
        }
    }
}
