/*
 * Covers gathering in fresh worlds: felling the tree in the starting room, the wood command,
 * fishing at the city lake by day and by night, and the farm plot with its growth, rain and save.
 * It also checks achievement counters read from a save without Steam. Tree and Plot find the scene
 * objects and CatchAFish runs one full cast, so each test reads as the player's steps. ":hold",
 * ":press" and ":wait" drive input and game time, and Count sums the bag's stacks of an id.
 */
using System.Collections.Generic;
using System.Linq;
using Dravirel.Economy;
using Dravirel.Inventory;
using Dravirel.RPG;
using Project.Framework.Fishing;
using Project.Framework.Items;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class GatheringTests
    {
        static int Count(string id) => PlayerInventory.Instance.items.Where(s => !s.IsEmpty && s.instance.item.ID == id).Sum(s => s.amount);

        // The hero walks up to the tree (it stands beside the room's entry).
        static Gatherable Tree()
        {
            // The first tree-kind Gatherable is used, and the 0.1 s wait lets the hero settle
            // beside it before any hit.
            var tree = Object.FindObjectsOfType<Gatherable>().First(g => g.type == GatherKind.Tree);
            Stations.WalkTo(Stats.Instance.transform, tree.transform.position.x);
            LineReader.Run(":wait 0.1");
            return tree;
        }

        [Fact]
        public void J31_HittingATreeFellsItDropsWoodIntoTheBagAndGivesXP()
        {
            World.Open();
            var tree = Tree();
            int xp = Level.Instance.currentXp;

            // Power 10 a hit, one hit every 0.3 s: the 30 HP tree falls on the third.
            LineReader.Run(":hold Interaction 0.5");
            // Holding for 0.5 s lands hits at 0 s and at 0.3 s, so 30 − 2 × 10 = 10 HP remain.
            Assert.Equal(10f, tree.hp);
            // Its floating bar shows the third left (each hit reaches it 0.2 s later).
            LineReader.Run(":wait 0.2");
            var bar = Object.FindObjectsOfType<Dravirel.UI.RPG.FloatingHealthBar>().Single(b => b.pivot.parent == tree.transform);
            // 10 of 30 HP is a third, compared to two decimals.
            Assert.Equal(1 / 3f, bar.mainBar.fillAmount, 2);
            LineReader.Run(":hold Interaction 1");
            // A further second of holding lands the third hit, which takes the last 10 HP.
            Assert.True(tree.dead);

            LineReader.Run(":wait 3");
            Assert.True(Count("wood") > 0);
            Assert.True(Level.Instance.currentXp > xp);
        }

        [Fact]
        public void J31_AFelledTreeIsRemovedItsCardWaitsAndNoSteamMeansNoWoodAchievement()
        {
            World.Open();
            var tree = Tree();
            var card = tree.mark.card;
            LineReader.Run(":hold Interaction 1.5");
            LineReader.Run(":wait 3");

            // Unity's == against null is true for a destroyed object, so this proves the tree was
            // removed and not only marked dead.
            Assert.True(tree == null);
            // The tree's card can't spawn it again, and the gather check no longer sees a live
            // resource.
            Assert.False(card.CanSpawn);
            Assert.False(Gathering.Instance.gatherCheck.IsTheResourceAlive);
            Assert.Equal(0, NoyahSave.Instance.achievementStats.wood);
        }

        [Fact]
        public void J31_StopGatherMessageBlocksHitsForASecond()
        {
            World.Open();
            var tree = Tree();
            com.ootii.Messages.MessageDispatcher.SendMessage("StopGather");
            // Hits wait out the second after StopGather: 0.9 s of holding leaves all 30 HP, and
            // 0.3 s more, past the second, lands one hit of 10.
            LineReader.Run(":hold Interaction 0.9");
            Assert.Equal(30f, tree.hp);
            LineReader.Run(":hold Interaction 0.3");
            Assert.Equal(20f, tree.hp);
        }

        [Fact]
        public void J31_ConsumeWoodTakesTwentyWoodAndWithLessTakesWhatThereIs()
        {
            World.Open();
            LineReader.Run("AddItem wood 30");
            // The first call takes 20 of the 30, leaving 10; the second finds only 10, takes them
            // all and leaves 0.
            LineReader.Run("ConsumeWood");
            Assert.Equal(10, Count("wood"));
            LineReader.Run("ConsumeWood");
            Assert.Equal(0, Count("wood"));
        }

        /// <summary>Casts, watches the float until a fish bites, and pulls.</summary>
        static void CatchAFish(FishingController rod)
        {
            LineReader.Run(":wait 0.1");
            LineReader.Run(":press Interaction");
            Assert.True(rod.fishing);
            // Steps frame by frame until the fish pulls. The 2000-frame bound makes a missing bite
            // fail the next assert instead of hanging the test.
            for (int i = 0; i < 2000 && !rod.pullingFish; i++) EngineHost.Step();
            Assert.True(rod.pullingFish);
            LineReader.Run(":press Interaction");
            Assert.False(rod.fishing);
        }

        [Fact]
        public void J32_AtTheLakeACastBitesAndAPullLandsADayFish()
        {
            World.Open();
            LineReader.Run("Travel city");
            // SetDay and the 1 s wait put the hero at the lake by day, which canFish and isDay
            // confirm before any cast.
            LineReader.Run("SetDay");
            LineReader.Run(":wait 1");
            var rod = Stats.Instance.GetComponent<FishingController>();
            Assert.True(rod.canFish);
            Assert.True(Dravirel.Time.TimeCounter.Instance.isDay);
            int xp = Level.Instance.currentXp;

            for (int i = 0; i < 3; i++) CatchAFish(rod);

            Assert.Equal(3, Count("carp"));
            Assert.Equal(0, Count("moonfish"));
            Assert.True(Level.Instance.currentXp > xp);
        }

        [Fact]
        public void J32_PullingBeforeABiteOrAfterTheWindowCatchesNothing()
        {
            World.Open();
            LineReader.Run("Travel city");
            LineReader.Run(":wait 1");
            var rod = Stats.Instance.GetComponent<FishingController>();

            LineReader.Run(":press Interaction");
            LineReader.Run(":wait 0.1");
            // The second press comes 0.1 s after the cast, before any bite, and ends the cast with
            // nothing caught.
            LineReader.Run(":press Interaction");
            Assert.False(rod.fishing);

            LineReader.Run(":wait 0.1");
            LineReader.Run(":press Interaction");
            for (int i = 0; i < 2000 && !rod.pullingFish; i++) EngineHost.Step();
            // After the bite the hero lets 1.6 s pass without pressing, past the pull window, so
            // both flags drop and nothing is landed.
            LineReader.Run(":wait 1.6");
            Assert.False(rod.fishing);
            Assert.False(rod.pullingFish);
            Assert.Equal(0, Count("carp"));
        }

        [Fact]
        public void J32_LeavingTheLakeBeforeABiteEndsTheCast()
        {
            World.Open();
            LineReader.Run("Travel city");
            LineReader.Run(":wait 1");
            var rod = Stats.Instance.GetComponent<FishingController>();

            // A cast, then off the lake and back before a fish bites: the cast is over, so no fish pulls and a press lands none.
            LineReader.Run(":press Interaction");
            Assert.True(rod.fishing);
            // Walking right for 0.5 s leaves the lake's range: canFish turns false and the running
            // cast ends at once.
            LineReader.Run(":axis Horizontal 1 0.5");
            Assert.False(rod.canFish);
            Assert.False(rod.fishing);
            LineReader.Run(":axis Horizontal -1 0.5");
            Assert.True(rod.canFish);
            // The same 2000-frame bound as in CatchAFish shows that no bite arrives once the cast
            // has ended.
            for (int i = 0; i < 2000 && !rod.pullingFish; i++) EngineHost.Step();
            Assert.False(rod.pullingFish);
            LineReader.Run(":press Interaction");
            Assert.Equal(0, Count("carp"));
        }

        [Fact]
        public void J32_NightFishBiteOnlyAtNight()
        {
            World.Open();
            LineReader.Run("Travel city");
            // SetNight sets 17:54; the night falls six seconds later.
            LineReader.Run("SetNight");
            // 8 s covers the six seconds to nightfall with two to spare.
            LineReader.Run(":wait 8");
            Assert.False(Dravirel.Time.TimeCounter.Instance.isDay);
            var rod = Stats.Instance.GetComponent<FishingController>();
            // Catches repeat, at most 20 of them, until the first moonfish, so the count stops at
            // exactly one.
            for (int i = 0; i < 20 && Count("moonfish") == 0; i++) CatchAFish(rod);
            Assert.Equal(1, Count("moonfish"));
        }

        /// <summary>
        /// Returns the first active FarmSlot that Unity finds, or null if none is loaded.
        /// </summary>
        static FarmSlot Plot() => Object.FindObjectOfType<FarmSlot>();

        [Fact]
        public void J33_AtThePlotInteractionOpensTheSeedsARightClickPlantsOneAndTheRipeCropIsCollected()
        {
            World.Open();
            LineReader.Run("AddItem wheat_seed 2");
            LineReader.Run("Travel city");
            LineReader.Run(":wait 1");
            var plot = Plot();
            // The hero is walked to the plot's x and given 0.2 s to stop, so that Interaction
            // reaches the plot.
            Stations.WalkTo(Stats.Instance.transform, plot.transform.position.x);
            LineReader.Run(":wait 0.2");
            LineReader.Run(":press Interaction");
            LineReader.Run(":wait 0.1");
            Assert.Equal("farm", Dravirel.UI.Navigation.GameMenusController.Instance.currentMenu?.id);

            // Right-clicking the first seed plants it, takes one of the two seeds and closes the
            // farm window.
            LineReader.Run(":rclick Canvas/Farm/Window/Items/Item0");
            Assert.False(plot.isEmpty);
            Assert.Equal(1, Count("wheat_seed"));
            Assert.False(Dravirel.UI.Navigation.GameMenusController.Instance.uiIsOpen);

            // The seed ripens in 20 s; Interaction then collects its wheat.
            LineReader.Run(":wait 20.5");
            // The 3 s after the press give the harvested wheat time to reach the bag, where at
            // least three are expected.
            LineReader.Run(":press Interaction");
            LineReader.Run(":wait 3");
            Assert.True(plot.isEmpty);
            Assert.True(Count("wheat") >= 3);
        }

        [Fact]
        public void J33_RainTriplesGrowthAndThePlotIsSavedAndLoaded()
        {
            // The hero's save is given a plot1 already growing wheat at progress 4 before the
            // world loads it.
            World.Open(hero => hero.farm = new Dictionary<string, FarmState>
            {
                ["plot1"] = new FarmState { id = "plot1", seedId = "wheat_seed", currentProgress = 4f, isEmpty = false },
            });
            var plot = Plot();
            Assert.Equal("wheat_seed", plot.currentSeed.itemId);
            // The check is at least 4 rather than exactly 4, since growth goes on while the world
            // opens.
            Assert.True(plot.currentProgress >= 4f);

            LineReader.Run("srain");
            Assert.True(Dravirel.Invasion.InvasionManager.Instance.raining);
            float before = plot.currentProgress;
            LineReader.Run(":wait 2");
            // In 2 s growth adds about 6, three per second against one without rain, with 0.1
            // either side for frame timing.
            Assert.InRange(plot.currentProgress - before, 5.9f, 6.1f);
            // The saved plot's progress lies between the two readings, so it was saved during the
            // 2 s of rain.
            Assert.InRange(NoyahSave.Instance.currentCharacter.farm["plot1"].currentProgress, before, plot.currentProgress);
        }

        [Fact]
        public void J51_TheSavedAchievementCountersAreLoadedWithoutSteam()
        {
            World.Open(hero =>
            {
                // The counters are saved through ES3 under NoyahSave.AchievementKey inside the
                // hero callback given to World.Open.
                var meta = new AchievementMetadata { wood = 12 };
                meta.fishes["carp"] = true;
                meta.fishes["moonfish"] = true;
                ES3.Save(NoyahSave.AchievementKey, meta);
            });
            LineReader.Run(":wait 6");

            // Wood comes back as the saved 12, and the two true fish entries make the fishes
            // counter 2, all while Steam is not initialized.
            Assert.Equal(12, NoyahAchievements.Instance.stats["wood"]);
            Assert.Equal(2, NoyahAchievements.Instance.stats["fishes"]);
            Assert.False(SteamManager.Initialized);
        }
    }
}
