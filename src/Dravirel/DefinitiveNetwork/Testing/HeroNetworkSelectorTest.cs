/*
 * Test hook that sets the static SelectedCharacter.selectedCharacter, which Network.CreateChar
 * later sends to the server as the chosen hero.
 */
using Dravirel.Framework;
using UnityEngine;

// TESTING ONLY
namespace Dravirel.DefinitiveNetwork.Testing
{
    public class HeroNetworkSelectorTest : MonoBehaviour
    {
        public SelectedCharacter.Characters ch;

        public void Change()
        {
            SelectedCharacter.selectedCharacter = ch;
            Debug.Log(SelectedCharacter.selectedCharacter);
        }
    }
}
