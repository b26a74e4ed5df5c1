/*
 * Shows readable items as paged text. Read opens the papyrus menu, hides the item tooltip, and
 * fills the title, body and background from the item. While that menu is the current one, Update
 * turns pages with the MenuRight and MenuLeft buttons and updates the page label.
 */
using Dravirel.GameInput;
using Dravirel.Item.Scriptable;
using Dravirel.UI.Controllers;
using Dravirel.UI.Navigation;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Dravirel.UI.Tooltips;
using TordeVel.Internationalization;

namespace Project.Game.UI.Controllers
{
    public class UIController_Papyrus : MonoBehaviour
    {
        public static UIController_Papyrus Instance;
        public Image bg;
        public TextMeshProUGUI page;
        public TextMeshProUGUI title;
        public TextMeshProUGUI content;

        void Start()
        {
            Instance = this;
        }

        public void Update()
        {
            // Input is ignored whenever another menu, or none, is open.
            if (GameMenusController.Instance.currentMenu == null || !GameMenusController.Instance.currentMenu.id.Equals("papyrus"))
            {
                return;
            }

            // Pages move within the text's page count, so with 3 pages MenuRight stops at 3 and
            // MenuLeft stops at 1. Each step plays the page sound.
            if (ButtonHolder.player.GetButtonDown("MenuRight") && content.pageToDisplay < content.textInfo.pageCount)
            {
                content.pageToDisplay++;
                UISoundDatabase.Instance.onPage.Play();
            }
            else if (ButtonHolder.player.GetButtonDown("MenuLeft") && content.pageToDisplay > 1)
            {
                content.pageToDisplay--;
                UISoundDatabase.Instance.onPage.Play();
            }

            page.text = content.pageToDisplay.ToString();
        }

        public void Read(Item item)
        {
            GameMenusController.Instance.Enable("papyrus");
            EventSystem.current.SetSelectedGameObject(null);
            Tooltip_Item.Instance.Hide();
            // Both strings use the same key, item.key plus -description: index 0 gives the title
            // and index 1 the body.
            title.text = InternationalizationManager.GetString(item.key + "-description", 0);
            content.text = InternationalizationManager.GetString(item.key + "-description", 1);
            bg.sprite = item.papyrus;
            // Reset to 0 on each read, so the first MenuRight press moves it to 1.
            content.pageToDisplay = 0;
        }
    }
}
