using System.Linq;
using com.ootii.Messages;
using Dravirel.Economy;
using Dravirel.Inventory;
using Dravirel.RPG;
using Dravirel.RPG.Enemies;
using Project.Framework.Quest;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class QuestTests
    {
        const string Window = "Canvas/QuestWindow";

        static bool Active(string id) => QuestManager.Instance.currentQuests.Any(q => q.id == id);

        /// <summary>A slime dies near the hero, as its health announces it to the server.</summary>
        static void SlimeDies()
            => MessageDispatcher.SendMessage(null, "ServerMobDeath",
                new EnemyDeathData(Stats.Instance.transform.position, 0, 0, default(DeathParticleType), 1, "Slime(Clone)"), 0f);

        [Fact]
        public void J34_TheTutorialQuestIsDoneByKillsItsRewardsAreTakenInTheWindowAndTheNextOneStarts()
        {
            World.Open();
            Assert.True(Active("tut_slimes"));
            Assert.False(Active("tut_more"));

            SlimeDies();
            SlimeDies();
            LineReader.Run(":wait 0.6");
            var quest = QuestManager.Instance.currentQuests.First(q => q.id == "tut_slimes");
            Assert.True(quest.isDone);
            Assert.Contains("2/2", GameObject.Find(Window + "/Tracker").GetComponent<TMPro.TextMeshProUGUI>().text);

            int money = Wallet.Instance.money;
            LineReader.Run(":click " + Window + "/List/Quest(Clone)");
            LineReader.Run(":click " + Window + "/Rewards");

            Assert.Equal(money + 100, Wallet.Instance.money);
            Assert.Equal(2, PlayerInventory.Instance.items.Where(s => !s.IsEmpty && s.instance.item.ID == "herb").Sum(s => s.amount));
            Assert.False(Active("tut_slimes"));
            Assert.True(Active("tut_more"));
            Assert.Equal(1, QuestManager.Instance.questsCompleted);
        }

        [Fact]
        public void J34_AQuestNotDoneGivesNoRewardAndOtherKillsDoNotCount()
        {
            World.Open();
            MessageDispatcher.SendMessage(null, "ServerMobDeath",
                new EnemyDeathData(Stats.Instance.transform.position, 0, 0, default(DeathParticleType), 1, "Wolf"), 0f);
            SlimeDies();
            LineReader.Run(":wait 0.1");
            var quest = QuestManager.Instance.currentQuests.First(q => q.id == "tut_slimes");
            Assert.Equal(1, quest.steps[0].state);
            Assert.False(quest.isDone);

            int money = Wallet.Instance.money;
            LineReader.Run(":click " + Window + "/List/Quest(Clone)");
            Assert.Null(GameObject.Find(Window + "/Rewards"));
            UnityEngine.Object.FindObjectOfType<Dravirel.UI.Controllers.UIController_Quest>().GiveRewards(quest);
            Assert.Equal(money, Wallet.Instance.money);
            Assert.True(Active("tut_slimes"));
        }

        [Fact]
        public void J34_ReachingALevelStartsItsQuests()
        {
            World.Open();
            Assert.False(Active("lvl2_hunt"));
            LineReader.Run("AddXP " + Level.Instance.XPToNextLevel);
            LineReader.Run(":wait 0.1");
            Assert.Equal(2, Level.Instance.current);
            Assert.True(Active("lvl2_hunt"));
        }
    }
}
