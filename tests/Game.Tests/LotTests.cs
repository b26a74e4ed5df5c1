/*
 * Exercises city building in the world scene. It covers lots that take towers, furnaces, mills and
 * farms through the building window, and blueprint sites that build extractors and watchtowers. It
 * also covers keeping a site's state in the saved world, and the crystal in the first site, which
 * is tied to invasions. Tests open a world, add items with console lines, travel to the city and
 * walk the hero onto a lot or site. After timed waits they assert on the lot's or site's fields,
 * its BuildingHealth and the inventory. Small helpers find lots by string id and sites by numeric
 * id with FindObjectsOfType, and count items in the player inventory.
 */
using System.Linq;
using Dravirel.Buildings;
using Dravirel.City;
using Dravirel.City.UI;
using Dravirel.Inventory;
using Dravirel.RPG;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class LotTests
    {
        /// <summary>
        /// First throws InvalidOperationException when no lot has the id, for example before the
        /// city has loaded.
        /// </summary>
        static Lot Lot(string id) => Object.FindObjectsOfType<Lot>().First(l => l.id == id);
        static BuildingHealth Health(Lot lot) => lot.GetComponent<BuildingHealth>();
        /// <summary>
        /// Adds up the amounts of every non-empty stack holding the item, so an item split over
        /// several stacks is counted in full. It gives 0 when none is carried.
        /// </summary>
        static int Count(string id) => PlayerInventory.Instance.items.Where(s => !s.IsEmpty && s.instance.item.ID == id).Sum(s => s.amount);

        /// <summary>The hero in the city, standing on the lot.</summary>
        static Lot StandOn(string id)
        {
            // The travel command and the one-second wait load the city before the lots are
            // searched.
            LineReader.Run("Travel city");
            LineReader.Run(":wait 1");
            var lot = Lot(id);
            Stations.WalkTo(Stats.Instance.transform, lot.transform.position.x);
            // The wait lets the lot detector notice the hero on the lot before the caller acts.
            LineReader.Run(":wait 0.2");
            return lot;
        }

        [Fact]
        public void J41_OnALotPOpensTheBuildingWindowAndItsButtonBuildsATower()
        {
            World.Open();
            LineReader.Run("AddItem wood 10");
            var lot = StandOn("lot1");
            Assert.True(LotDetector.Instance.isOnLot);
            Assert.Equal(BuildingType.None, lot.buildingType);

            // The P key opens the building window, which this test reaches only while the hero is
            // on a lot.
            LineReader.Run(":key P");
            Assert.True(CityActionsUI.Instance.isBuildingUIOpen);
            LineReader.Run(":click Canvas/CityUI/Build/MinorTower");
            LineReader.Run(":wait 0.1");

            Assert.Equal(BuildingType.MinorTower, lot.buildingType);
            Assert.True(lot.minorTower.instance.activeSelf);
            Assert.Equal(1200f, Health(lot).currentHp);
            // A successful build closes the window. Any later action on the same lot has to press
            // P again.
            Assert.False(CityActionsUI.Instance.isBuildingUIOpen);
            // The other lots stay empty.
            Assert.Equal(BuildingType.None, Lot("lot2").buildingType);
        }

        [Fact]
        public void ALotsTowerShootsAnEnemyInItsRangeAndItsBoltsHurtIt()
        {
            World.Open();
            LineReader.Run("AddItem wood 10");
            var lot = StandOn("lot1");
            LineReader.Run(":key P");
            LineReader.Run(":click Canvas/CityUI/Build/MinorTower");
            Stats.Instance.transform.position = lot.transform.position + new Vector3(-30, 0, 0);
            LineReader.Run(":wait 0.2");
            LineReader.Run("Spawn slime 1 1 33");
            // Single picks the one Enemy without an NPCController and throws if the spawn produced
            // none or more than one such enemy.
            var slime = Object.FindObjectsOfType<Dravirel.RPG.Enemies.Enemy>().Single(e => e.GetComponent<NPCController>() == null);

            LineReader.Run(":wait 5");
            // lot.target holds the game object the lot's tower is aiming at.
            Assert.Same(slime.gameObject, lot.target);
            Assert.True(slime.health._current < slime.health.Max);
        }

        [Fact]
        public void WithoutTheItemsItAsksForTheBuildingIsNotBuilt()
        {
            World.Open();
            // The furnace asks for 5 wood and 2 ore.
            LineReader.Run("AddItem wood 5");
            var lot = StandOn("lot2");
            LineReader.Run(":key P");
            LineReader.Run(":click Canvas/CityUI/Build/Furnace");
            LineReader.Run(":wait 0.1");
            // The failed build leaves the lot empty and the window open.
            Assert.Equal(BuildingType.None, lot.buildingType);
            Assert.True(CityActionsUI.Instance.isBuildingUIOpen);

            // Leaving the lot closes the window.
            Stats.Instance.transform.position = lot.transform.position + new Vector3(0f, 30f, 0f);
            LineReader.Run(":wait 0.2");
            Assert.False(LotDetector.Instance.isOnLot);
            Assert.False(CityActionsUI.Instance.isBuildingUIOpen);
        }

        [Fact]
        public void TheCityHoldsOneFurnaceAndAnotherLotTakesADifferentBuilding()
        {
            World.Open();
            LineReader.Run("AddItem wood 30");
            LineReader.Run("AddItem ore 4");
            var first = StandOn("lot1");
            LineReader.Run(":key P");
            LineReader.Run(":click Canvas/CityUI/Build/Furnace");
            // The 30 wood and 4 ore given above are enough for the furnace here and for the mill
            // later.
            LineReader.Run(":wait 1");
            Assert.Equal(BuildingType.Furnace, first.buildingType);
            Assert.True(first.furnace.activeSelf);

            var second = Lot("lot2");
            Stations.WalkTo(Stats.Instance.transform, second.transform.position.x);
            LineReader.Run(":wait 0.2");
            LineReader.Run(":key P");
            LineReader.Run(":click Canvas/CityUI/Build/Furnace");
            LineReader.Run(":wait 0.1");
            // The second furnace is refused while the first one stands, and the window stays open
            // for another choice.
            Assert.Equal(BuildingType.None, second.buildingType);
            LineReader.Run(":click Canvas/CityUI/Build/Mill");
            LineReader.Run(":wait 0.1");
            // The mill is accepted on the same lot from the same window after that refusal.
            Assert.Equal(BuildingType.Mill, second.buildingType);
        }

        /// <summary>The hero with 10 wood on the lot, who builds there from the window.</summary>
        static Lot BuildOn(string id, string building)
        {
            // Every caller starts a fresh world here with only 10 wood, so the building it asks
            // for must be payable with that for the build to happen.
            World.Open();
            LineReader.Run("AddItem wood 10");
            var lot = StandOn(id);
            LineReader.Run(":key P");
            LineReader.Run(":click Canvas/CityUI/Build/" + building);
            LineReader.Run(":wait 0.2");
            return lot;
        }

        [Fact]
        public void J41_TheBuildingWindowsButtonsUpgradeATowerAndRepairIt()
        {
            var lot = BuildOn("lot3", "MinorTower");
            // The window closed after the first build, so P opens it again before the upgrade
            // button is clicked.
            LineReader.Run(":key P");
            LineReader.Run(":click Canvas/CityUI/Build/UpgradeHeavyTower");
            LineReader.Run(":wait 0.1");
            Assert.Equal(BuildingType.HeavyTower, lot.buildingType);
            Assert.Equal(3000f, Health(lot).maxHp);
            Assert.True(lot.heavyTower.instance.activeSelf);
            Assert.False(lot.minorTower.instance.activeSelf);
            // The lot's shape follows the building.
            Assert.Equal(lot.heavyTower.collider.size, lot.GetComponent<BoxCollider2D>().size);

            // An orc comes at the hero standing by the tower: its blows hurt the building too. Then the repair.
            LineReader.Run("Spawn orc_melee 1 1 3");
            LineReader.Run(":wait 3");
            // This is the health after the orc's blows, taken as the lower bound for the repair
            // check below.
            var hurt = Health(lot).currentHp;
            Assert.True(hurt < 3000f);
            // Health is read right after the click with no wait, so the repair takes effect within
            // the click itself.
            LineReader.Run(":click Canvas/CityUI/Build/Repair");
            // Repaired to full; a blow of the orc (not always the first one's size) may land in the click's frame.
            Assert.InRange(Health(lot).currentHp, hurt + 1f, 3000f);
            Assert.Equal(BuildingType.HeavyTower, lot.buildingType);
        }

        [Fact]
        public void J33_OnALotsFarmZPlantsWheatAndERipeCampIsCollected()
        {
            var lot = BuildOn("lot2", "Farm");
            Assert.True(lot.IsFarm);

            LineReader.Run(":key Z");
            // The Z key plants on the lot's first farm camp, which is full at once.
            Assert.True(lot.farmCamps[0].isFull);
            // Five seconds to ripen; the camp under the hero is collected.
            LineReader.Run(":wait 6");
            Stations.WalkTo(Stats.Instance.transform, lot.farmCamps[0].camp.transform.position.x);
            LineReader.Run(":wait 0.2");
            LineReader.Run(":key E");
            LineReader.Run(":wait 3");
            Assert.False(lot.farmCamps[0].isFull);
            // The check is only a lower bound, so a harvest bigger than three wheat also passes.
            Assert.True(Count("wheat") >= 3);
        }

        /// <summary>The construct window's first stack: the first blueprint the hero carries.</summary>
        const string Blueprint = "Canvas/Construct/Window/Items/Item0";

        /// <summary>
        /// First throws when no site has the id.
        /// </summary>
        static BuildingContainer Site(int id) => Object.FindObjectsOfType<BuildingContainer>().First(c => c.id == id);

        [Fact]
        public void J41_ABlueprintBuildsAnExtractorWhoseGoodsATapCollectsAndAHoldTearsItDown()
        {
            World.Open();
            LineReader.Run("AddItem extractor_blueprint");
            LineReader.Run("Travel city");
            LineReader.Run(":wait 1");
            var site = Site(1);
            Stations.WalkTo(Stats.Instance.transform, site.transform.position.x);
            // Interaction at a site opens the construct menu and points it at that site, as the
            // next assertions check.
            LineReader.Run(":press Interaction");
            LineReader.Run(":wait 0.1");
            var menus = Dravirel.UI.Navigation.GameMenusController.Instance;
            Assert.Equal("construct", menus.currentMenu?.id);

            Assert.Same(site, Dravirel.UI.Controllers.UIController_Construct.Instance.current);
            // A right click on the first blueprint stack places it on the site, uses up the
            // blueprint and closes the menu.
            LineReader.Run(":rclick " + Blueprint);
            LineReader.Run(":wait 0.1");
            Assert.Equal("extractor", site.token);
            Assert.Equal(1000f, site.CurrentHP);
            Assert.Equal(0, Count("extractor_blueprint"));
            Assert.False(menus.uiIsOpen);

            // 5 s to start, then one wood each 2 s.
            LineReader.Run(":wait 10");
            var extractor = (Extractor)site.currentBuilding;
            // Trace: 5 s of start-up leaves 5 s of the 10 s wait, and one wood every 2 s gives 2
            // whole pieces.
            Assert.Equal(2, extractor.currentAmount);
            int wood = Count("wood");
            // With the menu closed, Interaction at the built site moves its stored goods into the
            // inventory, so wood rises by 2 and the stored amount drops to 0.
            LineReader.Run(":press Interaction");
            LineReader.Run(":wait 0.1");
            Assert.Equal(wood + 2, Count("wood"));
            Assert.Equal(0, extractor.currentAmount);

            // Held 2 s, the building comes down and throws its blueprint back.
            LineReader.Run(":hold Interaction 2.2");
            LineReader.Run(":wait 0.1");
            // An empty token marks a site with no building.
            Assert.Equal("", site.token);
            // The dropped blueprint shows up as an active ItemEntity in the scene.
            Assert.Contains(Object.FindObjectsOfType<Project.Framework.Items.ItemEntity>(), e => e.gameObject.activeInHierarchy);
        }

        [Fact]
        public void ASitesBuildingAndHealthAreKeptInTheWorldAndLoadedOnTheNextStart()
        {
            // World.Open returns the save object. Its currentWorld.buildings list is indexed by
            // site id.
            var save = World.Open();
            LineReader.Run("AddItem watchtower_blueprint");
            LineReader.Run("Travel city");
            LineReader.Run(":wait 1");
            var site = Site(3);
            Stations.WalkTo(Stats.Instance.transform, site.transform.position.x);
            LineReader.Run(":press Interaction");
            LineReader.Run(":wait 0.1");
            LineReader.Run(":rclick " + Blueprint);
            LineReader.Run(":wait 13");
            site.GetComponent<BuildingHealth>().RemoveHP(300f, DamageType.Physical, false);
            // The wait gives the world's record time to pick up the token and the lowered health
            // before they are read.
            LineReader.Run(":wait 1.1");
            var kept = save.currentWorld.buildings[3];
            Assert.Equal("watchtower", kept.token);
            Assert.Equal(500f, kept.currentHp);

            // The callback writes the kept record into the new world's buildings before it loads,
            // so site 3 is rebuilt from it.
            World.Open(world: w => w.buildings[3] = kept);
            LineReader.Run(":wait 1");
            site = Site(3);
            Assert.Equal("watchtower", site.token);
            Assert.Equal(500f, site.CurrentHP);
            // Site 2 has no record written back, so it stays empty.
            Assert.Equal("", Site(2).token);
        }

        [Fact]
        public void AWatchtowerShootsItsBoltsAtAnEnemyWithinItsRadius()
        {
            World.Open();
            LineReader.Run("AddItem watchtower_blueprint");
            LineReader.Run("Travel city");
            LineReader.Run(":wait 1");
            var site = Site(2);
            Stations.WalkTo(Stats.Instance.transform, site.transform.position.x);
            LineReader.Run(":press Interaction");
            LineReader.Run(":wait 0.1");
            LineReader.Run(":rclick " + Blueprint);
            LineReader.Run(":wait 1");
            Assert.Equal("watchtower", site.token);
            // Before any enemy is near, the watchtower has fired nothing.
            Assert.Empty(Bolts());

            LineReader.Run("Spawn slime 1 1 8");
            LineReader.Run(":wait 0.5");
            var bolts = Bolts();
            Assert.Single(bolts);
            // Sites carry EnemyStats too, so both NPCs and buildings are left out to single out
            // the slime.
            var slime = Object.FindObjectsOfType<Dravirel.RPG.Enemies.EnemyStats>().Single(s => s.GetComponent<NPCController>() == null && !s.isBuilding);
            // The bolt strikes with its site's stats.
            Assert.Same(site.GetComponent<Dravirel.RPG.Enemies.EnemyStats>(), bolts[0].GetComponent<Dravirel.RPG.HurtDamager>()._stats);
            // The bolt's horizontal velocity has the same sign as the slime's offset from the
            // site, so it flies toward the slime.
            Assert.Equal(Mathf.Sign(slime.transform.position.x - site.transform.position.x), Mathf.Sign(bolts[0].GetComponent<Rigidbody2D>().velocity.x));
        }

        /// <summary>
        /// Only projectiles with no parent count, that is, ones released into the scene root.
        /// </summary>
        static GameObject[] Bolts() => Object.FindObjectsOfType<Dravirel.Misc.ProjectileController>().Select(p => p.gameObject).Where(g => g.transform.parent == null).ToArray();

        /// <summary>The chest of the corruption's level stands in the scene.</summary>
        static bool ChestShown() => Object.FindObjectsOfType<Transform>().Any(t => t.parent == null
            && t.name.StartsWith("CrystalChest" + Dravirel.Corruption.CorruptionManager.Instance.CurrentLevel));

        /// <summary>The world once the sites stand and the new crystal's health bar has done its start-up dips.</summary>
        static BuildingContainer Crystal()
        {
            World.Open();
            LineReader.Run(":wait 8");
            // Site 0 is the crystal site.
            return Site(0);
        }

        [Fact]
        public void TheCrystalStandsInTheFirstSiteAndItsFallLosesTheInvasion()
        {
            var crystal = Crystal();
            Assert.True(crystal.isCrystal);
            Assert.Equal("crystal", crystal.token);
            Assert.Equal(50000f, crystal.CurrentHP);
            var invasion = Dravirel.Invasion.InvasionManager.Instance;
            // These console lines set up the day, the corruption and the night so that an invasion
            // starts, as the following assertion checks.
            LineReader.Run("SetDayTo 14");
            LineReader.Run("AddCorruption 1000");
            LineReader.Run("SetNight");
            LineReader.Run(":wait 6");
            Assert.True(invasion.invasionInProgress);

            // Removing all 50000 health at once makes the crystal fall during the invasion.
            crystal.GetComponent<BuildingHealth>().RemoveHP(50000f, DamageType.Physical, false);
            LineReader.Run(":wait 0.5");
            Assert.False(invasion.invasionInProgress);
            Assert.True(invasion.AnyInvasionIsFinishedToday);
            // A fallen crystal gives no chest and stays down (it rises again after 6 minutes).
            Assert.False(ChestShown());
            LineReader.Run(":wait 20");
            // After 20 more seconds the crystal is still at 0.
            Assert.Equal(0f, crystal.CurrentHP);
        }

        [Fact]
        public void AStandingCrystalHealsOutsideInvasionsOnly()
        {
            var crystal = Crystal();
            // The 100 damage taken before any invasion is healed back to 50000 within the 16 s
            // wait.
            crystal.GetComponent<BuildingHealth>().RemoveHP(100f, DamageType.Physical, false);
            LineReader.Run(":wait 16");
            Assert.Equal(50000f, crystal.CurrentHP);

            LineReader.Run("SetDayTo 14");
            LineReader.Run("AddCorruption 1000");
            var invasion = Dravirel.Invasion.InvasionManager.Instance;
            LineReader.Run("SetNight");
            LineReader.Run(":wait 6");
            Assert.True(invasion.invasionInProgress);
            // The same 100 damage during the invasion leaves 50000 - 100 = 49900 after 9 s, so no
            // healing happened.
            crystal.GetComponent<BuildingHealth>().RemoveHP(100f, DamageType.Physical, false);
            LineReader.Run(":wait 9");
            // No healing while the invasion lasts (the invaders break the crystal some 17 s after nightfall).
            Assert.Equal(49900f, crystal.CurrentHP);
        }
    }
}
