/*
 * Keeps the number of crafts to queue, between 1 and 99, and displays it. The plus and minus
 * handlers change count and refresh its label. When the craft button has a recipe, they also
 * refresh the timer. CraftButtonController.Add reads count when it queues a craft.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Dravirel.UI.Crafting
{
    public class CraftingCounter : MonoBehaviour
    {
        public Button plus;
        public Button less;
        public TextMeshProUGUI countText;

        public CraftButtonController craftButton;
        public int count = 1;

        public CraftTimer timer;

        /// <summary>
        /// Only the label is set at start; the timer is first updated by Add or Decrease.
        /// </summary>
        private void Awake()
        {
            countText.text = count.ToString();
        }

        /// <summary>
        /// The timer shows count times the recipe time, for example 3 times 20 gives "60s". This
        /// is updated only when craftButton.recipeHolder is set.
        /// </summary>
        public void Add()
        {
            // At 99 the call does nothing. With a 20-second recipe, going from 3 to 4 passes 80
            // seconds, which CraftTimer prints as "1m".
            if (count < 99)
            {
                count++;
                countText.text = count.ToString();
                if (craftButton.recipeHolder != null)
                    timer.UpdateTimer(count * craftButton.recipeHolder.recipe.time);
            }
        }

        public void Decrease()
        {
            // Count never drops below 1; at 1 the call does nothing.
            if (count > 1)
            {
                count--;
                countText.text = count.ToString();
                if (craftButton.recipeHolder != null)
                    timer.UpdateTimer(count * craftButton.recipeHolder.recipe.time);
            }
        }
    }
}
