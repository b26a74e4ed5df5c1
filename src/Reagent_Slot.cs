/*
 * Shows one recipe ingredient. Every frame it displays the item icon, the required amount and the
 * player's count, colored by whether that count covers the requirement, and it clears itself when
 * the amount is zero or less. The public invoker methods show or hide the shared item tooltip.
 */
using Dravirel.UI.Tooltips;
using Dravirel.Inventory;
using Project.Framework.Crafting;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Reagent_Slot : MonoBehaviour
{
    public RecipeInput input;

    public Image icon;
    public TextMeshProUGUI required;
    public TextMeshProUGUI current;

    private PlayerInventory inventory;

    private void Update()
    {
        // The inventory is fetched on the first Update that finds it unset and is reused
        // afterwards.
        if (inventory == null)
        {
            inventory = PlayerInventory.Instance;
        }

        if (input.amount > 0)
        {
            icon.gameObject.SetActive(true);

            icon.sprite = input.item.sprite;
            required.text = input.amount.ToString();

            var playerHas = inventory.GeneralHas(input.item);

            string color;
            // An equal count already counts as enough, so holding 3 of 3 required gets the first
            // color.
            if (playerHas >= input.amount)
                color = "#C7FE0A";
            else
                color = "#B12536";

            current.text = $"<color={color}>{playerHas}</color>";
        }
        else
        {
            Clear();
        }
    }
    
    private void Clear()
    {
        icon.gameObject.SetActive(false);
        required.text = "";
        current.text = "";
    }
    
    private void OnDisable()
    {
        // Hides the tooltip so it does not stay on screen after the slot is disabled.
        OnMouseExitInvoker();
    }
    
    public void OnSelectedInvoker()
    {
        Tooltip_Item.Instance.ShowBase(input.item, gameObject);
    }
    
    public void OnDeselectInvoker()
    {
        Tooltip_Item.Instance.Hide();
    }
    
    public void OnMouseEnterInvoker()
    {
        Tooltip_Item.Instance.ShowBase(input.item, gameObject);
    }
    
    public void OnMouseExitInvoker()
    {
        Tooltip_Item.Instance.Hide();
    }
}
