/*
 * Static console commands. One adds an item by id to the player inventory at a given power. The
 * other starts the tutorial chain or prints its current quest. Each command looks up scene objects
 * with FindObjectOfType when it is called, so a QuantumConsole and a TutorialChain must be present
 * in the scene.
 */
using UnityEngine;
using QFSW.QC;
using Dravirel.Item;
using Dravirel.Singletons;
using Dravirel.Item.Scriptable;
using Dravirel.Quests.Misc;

namespace Dravirel.Console
{
    public class Items
    {
        public static void GetItemId(string id, int amount = 1, int enchant = 1)
        {
            Item.Scriptable.Item item = GlobalItemManager.Get(id);
            // An unknown id does nothing and logs nothing.
            if(item != null)
            {
                ItemEntity itemEntity = new ItemEntity(item);
                itemEntity.power = enchant;
                // Power is set before CalculatePower so that the computed values use the requested
                // enchant level.
                itemEntity.CalculatePower();
                PlayerManager.inventory.Add(itemEntity, amount);
                Object.FindObjectOfType<QuantumConsole>().LogToConsole(string.Format("{0}X {1} adicionados no inventário!", amount, id));
            }
        }
    }
    public class Tutorial
    {
        public static QuantumConsole console;
        public static void StartTutorial()
        {
            Object.FindObjectOfType<TutorialChain>().Init();
            Object.FindObjectOfType<QuantumConsole>().LogToConsole("Tutorial iniciado!");
        }

        public static void GetTutorialInfo()
        {
            TutorialChain tutorialChain = Object.FindObjectOfType<TutorialChain>();
            // Asking for info before the tutorial has started initialises the chain first, so
            // cQuest can be read.
            if(!tutorialChain.init)
                tutorialChain.Init();
            
            GetConsole();
            console.LogToConsole("Tutorial: ");
            console.LogToConsole("Quest atual:" + tutorialChain.cQuest.Title);
            console.LogToConsole("Finalizada: " + tutorialChain.cQuest.Finished);
            console.LogToConsole("===========================");
            
            console.LogToConsole(tutorialChain.cQuest.ToString());
        }

        /// <summary>
        /// Caches the console in the static field after the first lookup; StartTutorial does its
        /// own lookup on every call instead.
        /// </summary>
        public static void GetConsole()
        {
            if(console == null)
                console = Object.FindObjectOfType<QuantumConsole>();
        }
    }
}
