/*
 * Character-select handler. It copies its hero prefab into SelectedCharacter every frame. SetHero
 * stores the chosen index as a SelectedCharacter.Characters value and then asks the network
 * manager to create the character.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using Dravirel.Framework;
using Dravirel.Singletons;

using QFSW.QC;

public class CharacterSelector : MonoBehaviour
{
      public GameObject heroPrefab;

      void Start()
      {

      }

      void Update()
      {
            SelectedCharacter.heroPrefab = heroPrefab;
      }

      public void SetHero(int character)
      {
            SelectedCharacter.selectedCharacter = (SelectedCharacter.Characters)character;

            AccessUtility.networkManager.CreateChar();
      }

      void LoadWorld()
      {
            SceneManager.LoadScene("World");
      }

}
