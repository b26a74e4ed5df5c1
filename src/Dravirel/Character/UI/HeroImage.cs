/*
 * Each frame reads PlayerManager.heroName and shows the sprite that matches one of five hero names
 * on image.
 */
using UnityEngine;
using UnityEngine.UI;
using Dravirel.Singletons;
namespace Dravirel.Character.UI
{
	public class HeroImage : MonoBehaviour
	{
		public Image image;
		public Sprite Allure;
		public Sprite Ninn;
		public Sprite Lance;
		public Sprite Rhys;
		public Sprite Vylat;
		public global::Noyah.Network.NetworkManager networkManager;
		public string name;

		void Start()
		{
			name = PlayerManager.heroName;
		}

		void Update()
		{
			name = PlayerManager.heroName;
			// With no hero name yet the current sprite is kept; a name outside the five below also
			// leaves it unchanged.
			if (PlayerManager.heroName == null)
			{
				return;
			}
			if (name.Equals("Allure"))
			{
				image.sprite = Allure;
			}
			else if (name.Equals("Ninn"))
			{
				image.sprite = Ninn;
			}
			else if (name.Equals("Lance"))
			{
				image.sprite = Lance;
			}
			else if (name.Equals("Rhys"))
			{
				image.sprite = Rhys;
			}
			else if (name.Equals("Vylat"))
			{
				image.sprite = Vylat;
			}
		}

	}
}
