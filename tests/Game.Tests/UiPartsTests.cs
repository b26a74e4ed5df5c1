/*
 * Drives the game with LineReader console lines and scripted UI actions, then asserts on scene
 * objects found by path or tag. The first test runs and resolves the test runner, then starts a
 * boss fight in the forest and checks the boss bar and damage meter. The second creates an offline
 * world from the lobby, picks a character and toggles the bag with the Inventory action.
 */
using Dravirel.Infra;
using TMPro;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Interface parts and developers' tools placed on the world's canvas and the chunk world's HUD.</summary>
    public class UiPartsTests
    {
        [Fact]
        public void J5_J46_TheTestRunnerResolvesTheTalentTestsAndTheBossBarAndDamageMeterShow()
        {
            World.Open();
            foreach (var line in new[] { "RunTests", ":wait 4", "ResolveTests" }) LineReader.Run(line);
            // After ResolveTests the runner holds two details and no yellows.
            Assert.Equal(2, TestRunner.Instance.details.Count);
            Assert.Equal(0, TestRunner.Instance.yellows);

            foreach (var line in new[] { "Travel forest", ":wait 2", "StartBossFight forest", ":wait 1" }) LineReader.Run(line);
            Assert.True(GameObject.Find("Canvas/BossHP/Bar").activeSelf);
            var meter = GameObject.Find("Canvas/DamageMeter/Panel");
            Assert.Contains("Last Hit", meter.GetComponentInChildren<TextMeshProUGUI>().text);
        }

        [Fact]
        public void J47_TheChunkWorldsInventoryActionOpensAndClosesTheBag()
        {
            ChunkTests.OpenLobby();
            // The lines run in order: single player, name the world, create it, play offline,
            // start, wait for loading, then pick a character before pressing Inventory.
            foreach (var line in new[] { ":click MasterCanvas/Worlds/SinglePlayer", ":type MasterCanvas/Worlds/Name Noyah", ":click MasterCanvas/Worlds/Create", ":click MasterCanvas/Play/Offline", ":click MasterCanvas/Play/Start", ":wait 3", ":click CharacterSelection/Allure", ":wait 0.5", ":press Inventory" })
                LineReader.Run(line);
            var bag = GameObject.FindGameObjectWithTag("Inventory").GetComponent<Dravirel.Item.Inventory>().inventory;
            Assert.True(bag.activeSelf);
            // While the bag is open the player's unit is locally stunned.
            Assert.True(Dravirel.Singletons.PlayerManager.unit.localStun);
            // A short wait separates the second Inventory press from the first.
            foreach (var line in new[] { ":wait 0.1", ":press Inventory" }) LineReader.Run(line);
            Assert.False(bag.activeSelf);
        }
    }
}
