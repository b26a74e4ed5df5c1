/*
 * Shows one rarity overlay on an item slot. The container's child images, in hierarchy order, form
 * the list and are all hidden at the start. A rarity turns on one child, and UnloadRarity hides
 * them all.
 */
using Dravirel.Item;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Dravirel.UI
{
	public class ItemRarityOverlaySelector
	{
		public int rarityIndex = 0;
		private List<UnityEngine.UI.Image> _rarities = new List<UnityEngine.UI.Image>();

		private GameObject _raritiesContainer;

		private Image tempChild;
		public ItemRarityOverlaySelector(GameObject raritiesContainer)
		{
			_raritiesContainer = raritiesContainer;
			for (int i = 0; i < raritiesContainer.transform.childCount; i++)
			{
				tempChild = raritiesContainer.transform.GetChild(i).GetComponent<Image>();
				tempChild.gameObject.SetActive(false);
				_rarities.Add(tempChild);
			}
		}

		public void SelectRarity(ItemRarity rarity)
		{
			if (rarity == ItemRarity.None)
			{
				UnloadRarity();
				return;
			}

			// The enum value minus one picks the child: a rarity whose value is 3 shows child 2.
			int rarityIndexInRaritiesList = ((int)rarity)-1;
			// Earlier overlays are not hidden here; callers clear them through UnloadRarity.
			_rarities[rarityIndexInRaritiesList].gameObject.SetActive(true);
			rarityIndex = rarityIndexInRaritiesList;
		}

		public void UnloadRarity()
		{
			for(int i = 0; i < _rarities.Count; i++)
			{
				var rarityGameObject = _rarities[i].gameObject;
				if (rarityGameObject != null)
				{
					rarityGameObject.SetActive(false);
				}
			}
			rarityIndex = 0;
		}
	}
}
