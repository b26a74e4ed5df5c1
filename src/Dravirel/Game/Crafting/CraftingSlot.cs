/*
 * Shows one ingredient of a recipe: its sprite, the count required and the count held in the
 * inventory tagged "Inventory", colored by whether the held count covers the need. Clean empties
 * the texts and hides the image.
 */
using TMPro;
using Dravirel.Item;
using Dravirel.Item.Scriptable;
using UnityEngine;
using UnityEngine.UI;

namespace Dravirel.Game.Crafting
{
    using Inventory = Dravirel.Item.Inventory;
    
public class CraftingSlot : MonoBehaviour
{
    public TextMeshProUGUI required;
    public TextMeshProUGUI amount;
    public Image image;
    public Dravirel.Item.Scriptable.Item item;
    private Inventory inventory;
    private void Awake()
    {
        this.inventory = GameObject.FindGameObjectWithTag("Inventory").GetComponent<Inventory>();

    }

    public void Assing(Dravirel.Item.Scriptable.Item item, int needed)
    {
        int total = this.inventory.Search(item);
        string color;
        // The first color is used when the held count meets the need, e.g. 3 held for 3 needed,
        // and the second when it falls short, e.g. 2 for 3.
        if (total >= needed)
        {
            color = "#C7FE0A";
        }
        else
        {
            color = "#B12536";
        }
    
        // Only the held count is wrapped in the rich-text color tag; the required count stays
        // plain.
        this.amount.text = string.Format("<color={0}>{1}</color>", color, total);
        this.required.text = needed.ToString();
        this.image.sprite = item.sprite;
        this.image.gameObject.SetActive(true);
        this.item = item;
    }

    public void Clean()
    {      
        this.required.text = "";
        this.amount.text = "";
        this.item = null;
        this.image.sprite = null;
        this.image.gameObject.SetActive(false);
    }
    
}
}
