/*
 * UI cell for one ItemStack: every frame it redraws sprite, fade, amount, power and rarity marker
 * from the stack, and its public invoker methods are meant to be wired to UI input callbacks. Each
 * invoker raises the matching StackEvent with the current stack. Selection and hover also show or
 * hide the item tooltip, and holding a non-empty, draggable stack registers this cell as the drag
 * source.
 */
using System.Collections.Generic;
using Dravirel.Inventory;
using Dravirel.UI.Tooltips;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Dravirel.UI.Inventory
{
    /// <summary>
    /// Concrete subclass of UnityEvent&lt;ItemStack&gt; so the event can be serialized and wired in
    /// the inspector.
    /// </summary>
    [System.Serializable]
    public class StackEvent : UnityEvent<ItemStack>
    {
    }

    public class UIStack : MonoBehaviour
    {
        [Header("Current Item")] public ItemStack item = new ItemStack();

        [Header("UI References")] public Image sprite;

        public Image overlay;

        public Button button;

        public CanvasGroup fade;
        public TextMeshProUGUI amount;

        public TextMeshProUGUI power;

        public List<GameObject> rarities;

        public GameObject favorite;

        /// <summary>
        /// Alpha applied to the fade group when the stack holds an item; an empty stack uses 0.
        /// </summary>
        [Header("Parameters")] public float maxFade = 1.0f;

        public bool sell = true;

        public bool drag = true;


        // ====================================================
        //
        // EVENTS
        //
        // ====================================================
        public StackEvent RightClicked = new StackEvent();

        public StackEvent DoubleClicked = new StackEvent();

        public StackEvent OnSelected = new StackEvent();

        public StackEvent OnDeselected = new StackEvent();

        public StackEvent OnHold = new StackEvent();

        public StackEvent OnRelease = new StackEvent();

        public StackEvent OnMouseEnter = new StackEvent();

        public StackEvent OnMouseExit = new StackEvent();

        public StackEvent OnActionOne = new StackEvent();

        public StackEvent OnActionTwo = new StackEvent();

        public StackEvent OnActionThree = new StackEvent();

        // ====================================================
        // 
        // GENERIC METHODS
        //
        // ====================================================

        private void Start()
        {
            // Runs to create basic stack
            BuildUI();
        }

        /// <summary>
        /// Rebuilt every frame, so changes to item show up without any explicit refresh call.
        /// </summary>
        private void Update()
        {
            // Update When Needed
            BuildUI();
        }

        private void BuildUI()
        {
            // All rarity markers are turned off first, so at most one is on after the rebuild.
            foreach (var i in rarities)
            {
                i.SetActive(false);
            }

            if (item.IsEmpty)
            {
                // An empty stack hides its item visuals but keeps the overlay visible when the
                // overlay has a sprite assigned.
                overlay.gameObject.SetActive(overlay.sprite != null);
                sprite.sprite = null;
                fade.alpha = 0;
                amount.text = "";
                power.text = "";
                return;
            }

            overlay.gameObject.SetActive(false);

            sprite.sprite = item.instance.item.sprite;
            fade.alpha = maxFade;

            // Amounts of 1 or less and powers below 1 show nothing; amount 5 shows "5" and power 3
            // shows "+3".
            amount.text = item.amount > 1 ? item.amount.ToString() : "";
            power.text = item.instance.power >= 1 ? "+" + item.instance.power : "";

            // Rarity markers are indexed by the rarity's integer value minus one; Common has none.
            if (item.instance.rarity != Dravirel.Item.Rarity.Common)
            {
                rarities[(int)item.instance.rarity - 1].SetActive(true);
            }
        }

        public void RightClickInvoker()
        {
            RightClicked.Invoke(item);
        }

        public void DoubleClickedInvoker()
        {
            DoubleClicked.Invoke(item);
        }

        public void OnSelectInvoker()
        {
            OnSelected.Invoke(item);
            // The tooltip is given this cell's GameObject and its sell flag.
            Tooltip_Item.Instance.Show(item, gameObject, sell);
        }

        public void OnDeselectInvoker()
        {
            OnDeselected.Invoke(item);
            Tooltip_Item.Instance.Hide();
        }

        public void OnHoldInvoker()
        {
            OnHold.Invoke(item);
            if (!item.IsEmpty && drag)
            {
                // The source is only set here; OnReleaseInvoker does not clear it.
                DragNDrop.Instance.source = this;
            }
        }

        public void OnReleaseInvoker()
        {
            OnRelease.Invoke(item);
        }

        public void OnMouseEnterInvoker()
        {
            OnMouseEnter.Invoke(item);
            Tooltip_Item.Instance.Show(item, gameObject, sell);
        }

        public void OnMouseExitInvoker()
        {
            OnMouseExit.Invoke(item);
            Tooltip_Item.Instance.Hide();
        }

        public void OnActionOneInvoker()
        {
            OnActionOne.Invoke(item);
        }

        public void OnActionTwoInvoker()
        {
            OnActionTwo.Invoke(item);
        }

        public void OnActionThreeInvoker()
        {
            OnActionThree.Invoke(item);
        }
    }
}
