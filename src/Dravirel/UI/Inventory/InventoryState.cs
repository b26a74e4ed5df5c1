/*
 * Keeps one InventorySave per world id and persists the whole dictionary to an ES3 file in the
 * persistent data path. Start loads the file if it exists, or writes the empty dictionary if not.
 * SaveInv snapshots the item grid, the accessory grid, the three equipment slots and the player's
 * wallet into the entry for world.id and rewrites the file, and LoadInv rebuilds items from that
 * entry. Both need Start to have run first, since it sets the grid transforms and the ES3
 * settings.
 */
using System.Collections.Generic;
using Dravirel.DefinitiveNetwork;
using Dravirel.Economy;
using Dravirel.Item;
using Dravirel.Item.UI;
using Dravirel.Singletons;
using UnityEngine;

namespace Dravirel.UI.Inventory
{
    public class InventoryState : MonoBehaviour
    {
      public Dictionary<string, InventorySave> inventories = new Dictionary<string, InventorySave>();
      public GameObject Inventory;
      public NetworkWorld world;
      public Transform ItemGrid;
      public Transform AccGrid;
      private ES3Settings _settings;
      private Dravirel.Item.Inventory _inventoryScript;

      private void Awake()
      {
          // Registered in Awake, ahead of Start, so other components can reach it through
          // AccessUtility.
          AccessUtility.inventoryState = this;
      }

      void Start()
      {
          // _inventoryScript comes from this object's own Inventory component, while the grids
          // come from the one on the Inventory field's object.
          _inventoryScript = GetComponent<Dravirel.Item.Inventory>();
          ItemGrid = Inventory.GetComponent<Dravirel.Item.Inventory>().itemGrid.transform;
          AccGrid = Inventory.GetComponent<Dravirel.Item.Inventory>().acessoriesGrid.transform;
          _settings = new ES3Settings();
          _settings.directory = ES3.Directory.PersistentDataPath;
          _settings.path = "Inventory.es3";

          if (!ES3.FileExists("Inventory.es3"))
          {
              // A first run writes the empty dictionary so the file exists for later saves;
              // otherwise the saved dictionary replaces the empty one.
              ES3.Save("inventories", inventories, _settings);
          }

          else
          {
              Debug.LogWarning("LOUDOU!");
              inventories = ES3.Load<Dictionary<string, InventorySave>>("inventories", _settings);
          }
      }

      public void SaveInv()
      {
          Debug.LogWarning("Salvou inventário!!!");

          List<ItemEntityState> inventory = new List<ItemEntityState>();
          // Exactly one entry is added per grid child, empty or not, so entry i always describes
          // child i and LoadInv can put it back at the same position.
          for (var i = 0; i < ItemGrid.childCount; i++)
          {
              Slot s = ItemGrid.GetChild(i).GetComponent<Slot>();
              // A slot counts as empty when it has no item, a zero or negative amount, or an item
              // with no data.
              if (s.item != null && s.amount > 0)
              {
                  if (s.item.data != null)
                  {
                      inventory.Add(new ItemEntityState
                      {
                          id = s.item.data.ID, rarity = s.item.rarity, amount = s.amount,
                          power = s.item.power, isEmpty = false
                      });
                  }

                  else
                  {
                      inventory.Add(new ItemEntityState
                      {
                          isEmpty = true
                      });
                  }
              }
              else
              {
                  inventory.Add(new ItemEntityState
                  {
                      isEmpty = true
                  });
              }
          }

          List<ItemEntityState> accessories = new List<ItemEntityState>();

          // Accessories are saved by position the same way, but LoadInv hands them to PutIn, so
          // their slot positions are not restored.
          for (var i = 0; i < AccGrid.childCount; i++)
          {
              Slot s = AccGrid.GetChild(i).GetComponent<Slot>();
              if (s.item != null && s.amount > 0)
              {
                  if (s.item.data != null)
                  {
                      accessories.Add(new ItemEntityState
                      {
                          id = s.item.data.ID, rarity = s.item.rarity, amount = s.amount,
                          power = s.item.power, isEmpty = false
                      });
                  }

                  else
                  {
                      accessories.Add(new ItemEntityState
                      {
                          isEmpty = true
                      });
                  }
              }
              else
              {
                  accessories.Add(new ItemEntityState
                  {
                      isEmpty = true
                  });
              }
          }

          //Criando e associando os slots de equipamentos
          Slot weapon = Inventory.GetComponent<Dravirel.Item.Inventory>().weapon.GetComponent<Slot>();
          Slot chest = Inventory.GetComponent<Dravirel.Item.Inventory>().chest.GetComponent<Slot>();
          Slot head = Inventory.GetComponent<Dravirel.Item.Inventory>().helmet.GetComponent<Slot>();

          //Criando o inventario em si
          InventorySave inv = new InventorySave
          {
              weapon = ItemEntityState.Build(weapon),
              head = ItemEntityState.Build(head),
              chest = ItemEntityState.Build(chest),
              inventory = inventory,
              accessories = accessories,
              money = PlayerManager.unit.GetComponent<Wallet>().money
          };

          // Saving again in the same world replaces that world's entry; the other worlds' entries
          // are kept and written with it.
          if (!inventories.ContainsKey(world.id))
          {
              inventories.Add(world.id, inv);
          }

          else
          {
              inventories[world.id] = inv;
          }

          // The whole dictionary is written each time, under the single "inventories" key.
          ES3.Save("inventories", inventories, _settings);
      }

      public void LoadInv()
      {
          //Carrega o inventario atual de acordo com o id do mundo

          if (inventories != null)
          {
              if (inventories.ContainsKey(world.id))
              {
                  List<ItemEntityState> inventary = inventories[world.id].inventory;
                  // Entry i goes into child i of the item grid, so the grid needs at least as many
                  // children as there are saved entries. Empty entries leave their slot untouched.
                  for (var i = 0; i < inventary.Count; i++)
                  {
                      ItemEntityState s = inventary[i];
                      if (!s.isEmpty)
                      {
                          // Each item is rebuilt from the catalog by id, its saved power is
                          // restored, and CalculatePower is called after power is set.
                          ItemEntity item = new ItemEntity(GlobalItemManager.Get(s.id));
                          item.power = s.power;
                          item.CalculatePower();
                          ItemGrid.GetChild(i).GetComponent<Slot>().Assign(item, s.amount);
                      }
                  }

                  List<ItemEntityState> accessories = inventories[world.id].accessories;

                  // Accessories
                  for (var i = 0; i < accessories.Count; i++)
                  {
                      ItemEntityState s = accessories[i];
                      if (!s.isEmpty)
                      {
                          ItemEntity item = new ItemEntity(GlobalItemManager.Get(s.id));
                          item.power = s.power;
                          item.CalculatePower();
                          _inventoryScript.PutIn(item);
                      }
                  }

                  // The equipment entries are rebuilt the same way and also go through PutIn, like
                  // the accessories.
                  ItemEntityState weapon = inventories[world.id].weapon;
                  if (!weapon.isEmpty)
                  {
                      ItemEntity item = new ItemEntity(GlobalItemManager.Get(weapon.id));
                      item.power = weapon.power;
                      item.CalculatePower();
                      _inventoryScript.PutIn(item);
                  }

                  ItemEntityState chest = inventories[world.id].chest;
                  if (!chest.isEmpty)
                  {
                      ItemEntity item = new ItemEntity(GlobalItemManager.Get(chest.id));
                      item.power = chest.power;
                      item.CalculatePower();
                      _inventoryScript.PutIn(item);
                  }

                  ItemEntityState head = inventories[world.id].head;
                  if (!head.isEmpty)
                  {
                      ItemEntity item = new ItemEntity(GlobalItemManager.Get(head.id));
                      item.power = head.power;
                      item.CalculatePower();
                      _inventoryScript.PutIn(item);
                  }

                  // Money is overwritten with the saved amount, not added to.
                  PlayerManager.unit.GetComponent<Wallet>().money = inventories[world.id].money;
              }
          }
      }
    }
}
