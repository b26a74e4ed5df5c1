/*
 * Copies PlayerManager.heroName into the TextMeshPro label every frame, so the label follows any
 * change to that name.
 */
using UnityEngine;
using TMPro;
using Dravirel.Singletons;
namespace Dravirel.Character.UI
{
	public class HeroName : MonoBehaviour
	{
		public TextMeshProUGUI text;
		public global::Noyah.Network.NetworkManager networkManager;
		public string name;

		void Start()
		{
			name = PlayerManager.heroName;
		}

		void Update()
		{
			name = PlayerManager.heroName;
			text.text = name;
		}

	}
}
