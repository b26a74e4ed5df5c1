using Dravirel.Framework;
using UnityEngine;

namespace Game.Tests
{
    /// <summary>The world scene opened behind the licence check, as the menu's "host" leaves it.</summary>
    static class World
    {
        /// <summary>Opens MONWorld with the save the menu hands over (a new world and a new hero, chosen), and runs
        /// until the host has started (3 s) and the hero has loaded (3.5 s more). A restart keeps the last run's saves and
        /// lists their worlds before the new one: <paramref name="pick"/> chooses among them (the first by default).</summary>
        public static NoyahSave Open(System.Action<CharacterState> hero = null, System.Action<WorldState> world = null, bool restart = false, int pick = 0)
        {
            if (!restart) Sandbox.NewDataDir();
            MenuCommunicator.Reset();
            Scenes.Open(Scenes.World);
            var save = new GameObject("NoyahSave").AddComponent<NoyahSave>();
            if (restart) save.LoadWorld();
            save.CreateWorld("World");
            save.CreateCharacter("Hero", SelectedCharacter.Characters.Vylat);
            save.SetCurrentWorld(save.worlds[pick].persistentName);
            save.SetCharacterWorld(save.characters[0].persistentName);
            hero?.Invoke(save.currentCharacter);
            world?.Invoke(save.currentWorld);
            EngineHost.RunSeconds(7.5f);
            return save;
        }
    }
}
