/*
 * Shows an item slot's count text only when the count is 2 or more, and on unload clears the text
 * and hides it.
 */
using Dravirel.UI;
using UnityEngine.UI;

namespace Dravirel.UI
{
	public class ItemSlotTextLoader : IUITextLoader
	{


		public void LoadTextOnComponent(Text component, string text)
		{
			// The text must parse as an integer. A count of 0 or 1 returns early and leaves the
			// component's text and active state as they were.
			if(int.Parse(text) < 2)
			{
				return;
			}
			else
			{
				component.text = text;
				component.gameObject.SetActive(true);
			}

			
		}

		public void UnloadTextOnComponent(Text component)
		{
			component.text = null;
			component.gameObject.SetActive(false);
		}
	}
}
