/*
 * Drives the quest system end to end on a freshly opened world, checking that quests start,
 * complete, pay out and chain into the next one. Each test opens its own world with World.Open and
 * feeds lines to LineReader.Run: lines with a colon are used for waits, clicks and key presses,
 * and the others are game commands such as AddItem or AddXP. Both helpers read QuestManager's
 * current quest list, so they only see quests that are still active.
 */
using System.Linq;
using Dravirel.Economy;
using Dravirel.Inventory;
using Dravirel.RPG;
using Project.Framework.Quest;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class QuestTests
    {
        /// <summary>
        /// Path of the quest window under the canvas; the tracker, the list entries and the Rewards
        /// button are found beneath it.
        /// </summary>
        const string Window = "Canvas/QuestWindow";

        static bool Active(string id) => QuestManager.Instance.currentQuests.Any(q => q.id == id);

        /// <summary>
        /// First throws when no active quest has the id, so call it only while the quest is still
        /// in currentQuests.
        /// </summary>
        static QuestState Quest(string id) => QuestManager.Instance.currentQuests.First(q => q.id == id);

        [Fact]
        public void J34_TheTutorialQuestIsDoneByCollectingItsRewardsAreTakenInTheWindowAndTheNextOneStarts()
        {
            World.Open();
            Assert.True(Active("tut_wood"));
            Assert.False(Active("tut_ore"));

            // Five wood completes the five-wood collect step; the wait after it gives the quest
            // and the tracker text time to update before they are read.
            LineReader.Run("AddItem wood 5");
            LineReader.Run(":wait 0.6");
            Assert.True(Quest("tut_wood").isDone);
            Assert.Contains("Collect Wood 5/5", GameObject.Find(Window + "/Tracker").GetComponent<TMPro.TextMeshProUGUI>().text);

            // Money is read before the clicks so the reward can be checked as a difference:
            // exactly 100 more, plus 2 herbs.
            int money = Wallet.Instance.money;
            LineReader.Run(":click " + Window + "/List/Quest(Clone)");
            LineReader.Run(":click " + Window + "/Rewards");

            Assert.Equal(money + 100, Wallet.Instance.money);
            // Herbs are summed over every non-empty inventory slot, so the check holds however the
            // 2 herbs are stacked.
            Assert.Equal(2, PlayerInventory.Instance.items.Where(s => !s.IsEmpty && s.instance.item.ID == "herb").Sum(s => s.amount));
            Assert.False(Active("tut_wood"));
            Assert.True(Active("tut_ore"));
            // questsCompleted counts the tutorial quest once it has been turned in.
            Assert.Equal(1, QuestManager.Instance.questsCompleted);
        }

        [Fact]
        public void J34_AQuestNotDoneGivesNoRewardAndACollectStepStaysDoneWhenTheItemsAreUsed()
        {
            World.Open();
            // Four wood leaves the step one short of its five, so the quest must not be done.
            LineReader.Run("AddItem wood 4");
            LineReader.Run(":wait 0.1");
            var quest = Quest("tut_wood");
            Assert.False(quest.isDone);

            int money = Wallet.Instance.money;
            LineReader.Run(":click " + Window + "/List/Quest(Clone)");
            // A quest that is not done shows no Rewards button, so GiveRewards is called directly
            // on the controller to show that it pays nothing and leaves the quest active.
            Assert.Null(GameObject.Find(Window + "/Rewards"));
            Object.FindObjectOfType<Dravirel.UI.Controllers.UIController_Quest>().GiveRewards(quest);
            Assert.Equal(money, Wallet.Instance.money);
            Assert.True(Active("tut_wood"));

            LineReader.Run("AddItem wood 1");
            LineReader.Run(":wait 0.1");
            Assert.True(quest.isDone);
            // Consuming the 5 wood after completion must not undo the collect step: isDone stays
            // true.
            PlayerInventory.Instance.Consume(PlayerInventory.Instance.GetItemInDatabase("wood"), 5);
            LineReader.Run(":wait 0.1");
            Assert.True(quest.isDone);
        }

        [Fact]
        public void J34_ReachingALevelStartsItsQuests()
        {
            World.Open();
            Assert.False(Active("lvl2_herbs"));
            // Adding exactly XPToNextLevel takes the hero from level 1 to 2, which starts the
            // level 2 quest.
            LineReader.Run("AddXP " + Level.Instance.XPToNextLevel);
            LineReader.Run(":wait 0.1");
            Assert.Equal(2, Level.Instance.current);
            Assert.True(Active("lvl2_herbs"));
        }
    
        [Fact]
        public void J34_AKillQuestAndAnEnchantQuestAreCompletedByPlay()
        {
            World.Open();
            // Two level-ups reach level 3. XPToNextLevel is read again on each pass, after the
            // previous level-up.
            for (int i = 0; i < 2; i++) LineReader.Run("AddXP " + Level.Instance.XPToNextLevel);
            LineReader.Run(":wait 0.1");
            Assert.True(Active("lvl3_slime") && Active("lvl3_enchant"));

            LineReader.Run("Spawn slime 1 1 1");
            // The attack is retried up to 30 times, 0.4 s apart, and stops as soon as the kill
            // quest is done, so the slime's health and distance need not be known.
            for (int i = 0; i < 30 && !Quest("lvl3_slime").isDone; i++) { LineReader.Run(":press Attack"); LineReader.Run(":wait 0.4"); }
            Assert.True(Quest("lvl3_slime").isDone);

            LineReader.Run("AddItem wooden_sword 1 Rare");
            LineReader.Run("AddItem green-enchant 2");
            Stations.Open("Enchant");
            var stacks = Dravirel.UI.Controllers.UIController_Enchantment.Instance.itemStacks;
            // The enchant window's cells are named Item plus their index in itemStacks; Index maps
            // an item id to that index, and returns -1 when no stack holds it.
            int Index(string id) => stacks.FindIndex(s => !s.item.IsEmpty && s.item.instance.item.ID == id);
            LineReader.Run(":rclick Canvas/Enchant/Items/Item" + Index("wooden_sword"));
            LineReader.Run(":rclick Canvas/Enchant/Items/Item" + Index("green-enchant"));
            LineReader.Run(":click Canvas/Enchant/EnchantButton");
            // The wait covers the enchanting before the enchant quest is checked.
            LineReader.Run(":wait 2.5");
            Assert.True(Quest("lvl3_enchant").isDone);
        }
    }
}
