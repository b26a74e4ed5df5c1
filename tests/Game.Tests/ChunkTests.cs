using System.Linq;
using Dravirel.Game;
using Dravirel.Network;
using Dravirel.Singletons;
using Dravirel.Time;
using Dravirel.World;
using Dravirel.World.Entities;
using Photon.Pun;
using TMPro;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The Photon-era chunk world: the lobby's single-player room, then the scene "World".</summary>
    public class ChunkTests
    {
        /// <summary>A fresh Photon client (online, not connected, in no room), the lobby open, and no world chosen yet.</summary>
        internal static void OpenLobby(bool keepSaves = false)
        {
            if (!keepSaves) { Sandbox.NewDataDir(); PersistenceManager.noyah = null; }
            MenuCommunicator.Reset();
            if (PhotonNetwork.IsConnected) PhotonNetwork.Disconnect();
            Scenes.Open(PhotonLobby.Name);
            LineReader.Run("");
        }

        /// <summary>From the lobby: a new world named Noyah (or the world saved in the first slot), the offline room,
        /// Start; then runs until the host has started (3 s) and the world is made, and picks the hero.</summary>
        internal static ChunkQuadrantRepository OpenWorld(bool saved = false, string hero = "Allure")
        {
            OpenLobby(saved);
            LineReader.Run(":click MasterCanvas/Worlds/SinglePlayer");
            if (saved) LineReader.Run(":click MasterCanvas/Slots/Slot0/Load");
            else
            {
                GameObject.Find("MasterCanvas/Worlds/Name").GetComponent<TMP_InputField>().text = "Noyah";
                LineReader.Run(":click MasterCanvas/Worlds/Create");
            }
            LineReader.Run(":click MasterCanvas/Play/Offline");
            LineReader.Run(":click MasterCanvas/Play/Start");
            foreach (var line in new[] { ":wait 3", ":click CharacterSelection/" + hero, ":wait 0.5" }) LineReader.Run(line);
            return GameObject.FindGameObjectWithTag("WorldChunksRepository").GetComponent<ChunkQuadrantRepository>();
        }

        [Fact]
        public void J45_StartingANewWorldMakesItsChunksAndSavesItsSeed()
        {
            var world = OpenWorld();

            // Two biomes of 12 by 3 chunks, less the pattern's empty cells, each placed once by position.
            Assert.InRange(world.chunks.Count, 60, 72);
            Assert.Equal(world.chunks.Count, world.spatialChunks.Count);
            Assert.Equal(world.chunks.Count, world.quadrantChunks.Values.Sum(q => q.Count));
            var last = world.chunks.Last();
            Assert.Equal(1, last.GetBiomeOrder());
            Assert.Equal(102f * 12 + 102f * last.horizontalPosition, last.position.x);
            Assert.Equal(2, Object.FindObjectsOfType<Faction>().Length);
            // The new world is saved with the seed it was made from; the room, closed while it was made, is open again.
            var saved = PersistenceManager.GetWorld(Dravirel.Game.World.index);
            Assert.Equal("Noyah", saved.name);
            Assert.Equal(SeedManager.seed, saved.seed);
            Assert.True(PhotonNetwork.CurrentRoom.IsOpen);

            // The hero has loaded: its HUD bars show its health, its bag took the radial menu's eight shortcut slots, and
            // 8 s after the load the tutorial chain starts its first quest (day 0) and lists its objective.
            Assert.Equal("100", GameObject.Find("HUD/HPBar/Text").GetComponent<TextMeshProUGUI>().text);
            Assert.Equal(("Allure", "Allure"), (GameObject.Find("HUD/HeroName").GetComponent<TextMeshProUGUI>().text,
                GameObject.Find("HUD/HeroImage").GetComponent<UnityEngine.UI.Image>().sprite.name));
            Assert.Same(AccessUtility.inventory, PlayerManager.inventory);
            Assert.Equal(AccessUtility.radialController.slots, PlayerManager.inventory.shortcuts);
            Assert.Equal(8, PlayerManager.inventory.shortcuts.Count);
            LineReader.Run(":wait 8");
            Assert.Equal("Gather wood", AccessUtility.tutorial.currentQuestName);
            Assert.Equal("0/5", GameObject.Find("HUD/Tutorial").transform.GetChild(0).GetComponent<Dravirel.Quests.ObjectiveUI>().description.text);
        }

        [Fact]
        public void ASavedWorldIsMadeAgainFromItsSeedAndResumesItsDay()
        {
            var first = OpenWorld().chunks.Select(ChunkEncoder.Encode).ToArray();
            int seed = SeedManager.seed;
            var save = PersistenceManager.GetWorld(0);
            save.currentDay = 3;
            save.currentHour = new TimeData { Hours = 10 };
            PersistenceManager.SaveNoyah();

            var again = OpenWorld(saved: true).chunks.Select(ChunkEncoder.Encode).ToArray();
            Assert.Equal(seed, SeedManager.seed);
            Assert.Equal(first, again);
            // The server loads the saved day 5 s after it starts (the hero's load has started the clock).
            Assert.NotEqual(3, AccessUtility.dayCounter.daysPassed);
            LineReader.Run(":wait 5");
            Assert.Equal(3, AccessUtility.dayCounter.daysPassed);

            // Another new world, in a new run of the player (which seeds Random afresh), has another seed, and so another layout.
            Assert.NotEqual(first, OpenWorld().chunks.Select(ChunkEncoder.Encode).ToArray());
            Assert.NotEqual(seed, SeedManager.seed);
        }

        [Fact]
        public void EachChunkPacksIntoOneNumber()
        {
            OpenWorld();

            // A packed chunk gives back its room, variation, column, level (stored as a depth) and biome.
            var world = GameObject.FindGameObjectWithTag("WorldChunksRepository").GetComponent<ChunkQuadrantRepository>();
            var deep = world.chunks.Last(c => c.verticalLevel == -2);
            var back = ChunkEncoder.Decode(ChunkEncoder.Encode(deep));
            Assert.Equal((deep.roomType, deep.roomVariation, deep.horizontalPosition, -2, deep.GetBiomeOrder()),
                (back.roomType, back.roomVariation, back.horizontalPosition, back.verticalLevel, back.GetBiomeOrder()));
        }

        [Fact]
        public void ChunksLoadAroundThePlayerAndUnloadOutOfRange()
        {
            var world = OpenWorld();
            var loaded = GameObject.FindGameObjectWithTag("LoadedChunksRepository").GetComponent<ChunkRepository>();
            var hero = GameObject.FindGameObjectWithTag("Player");
            LineReader.Run(":wait 1");

            // Around the hero's chunk coordinate (0, 1): the eight neighbours that exist, and not that chunk itself.
            var near = loaded.chunks.Select(c => c.position).OrderBy(p => p.x).ThenBy(p => p.y).ToArray();
            Assert.Equal(new[] { new Vector2(0, -204), new Vector2(0, 0), new Vector2(102, -204), new Vector2(102, -102), new Vector2(102, 0) }, near);
            Assert.All(loaded.chunks, c => Assert.NotNull(c.concreteInstance));
            var first = loaded.chunks.ToList();

            hero.transform.position = new Vector3(102 * 6 + 10, 0, 0);
            LineReader.Run(":wait 2");

            Assert.All(first, c => { Assert.False(c.isLoaded); Assert.True(c.concreteInstance == null); });
            Assert.NotEmpty(loaded.chunks);
            Assert.All(loaded.chunks, c => Assert.InRange(c.position.x, 102 * 5, 102 * 7));
            Assert.Equal(world.chunks.Where(c => c.isLoaded), loaded.chunks.OrderBy(c => c.worldChunkIndex));
        }

        /// <summary>The chunk entity of each chunk loaded around the hero at its chest spot (child 1 of every room).</summary>
        static System.Collections.Generic.List<(Chunk chunk, Dravirel.World.Entities.ChunkEntity spot)> Spots()
        {
            var loaded = GameObject.FindGameObjectWithTag("LoadedChunksRepository").GetComponent<ChunkRepository>();
            return loaded.chunks.Select(c => (c, c.entityHolder.entities[1])).ToList();
        }

        [Fact]
        public void J45_ChunksLoadedAroundThePlayerGetTheirChestsFromThePool()
        {
            OpenWorld();
            LineReader.Run(":wait 1");

            // The pool holds four chests: four of the five chunks around the hero get one at their spot, the fifth none.
            var spots = Spots();
            Assert.Equal(5, spots.Count);
            var chests = spots.Where(s => s.spot.type == ChunkEntityType.Chest).ToList();
            Assert.Equal(4, chests.Count);
            Assert.Null(spots.Single(s => s.spot.type == ChunkEntityType.None).spot.concreteInstance);
            Assert.All(chests, s =>
            {
                var chest = s.spot.concreteInstance;
                Assert.Same(s.chunk.concreteInstance.transform, chest.transform.parent);
                Assert.Equal(s.chunk.position + new Vector2(30, 1), (Vector2)chest.transform.position);
                Assert.False(s.chunk.concreteInstance.transform.GetChild(1).gameObject.activeSelf);
                // The master rolled each chest's loot: 3 gold coins.
                var loot = chest.GetComponent<Dravirel.Loot.Loot>().items.Single();
                Assert.Equal(("Gold Coin", 3), (loot.item.name, loot.amount));
            });
        }

        [Fact]
        public void AChestKeepsItsLootWhenItsChunkIsLoadedAgain()
        {
            OpenWorld();
            LineReader.Run(":wait 1");
            var before = Spots().Where(s => s.spot.type == ChunkEntityType.Chest)
                .ToDictionary(s => s.chunk, s => s.spot.concreteInstance.GetComponent<Dravirel.Loot.Loot>().items.Single());
            var hero = GameObject.FindGameObjectWithTag("Player");
            var start = hero.transform.position;

            // Away: the chunks unload with their chests, and the pool, all out, has none for the chunks there.
            hero.transform.position = new Vector3(102 * 6 + 10, 0, 0);
            LineReader.Run(":wait 2");
            Assert.All(before.Keys, c => Assert.False(c.isLoaded));
            Assert.All(Spots(), s => Assert.Equal(ChunkEntityType.None, s.spot.type));

            // Back: each chest is made again in its chunk with the loot it had, not rolled anew.
            hero.transform.position = start;
            LineReader.Run(":wait 2");
            Assert.All(before, pair =>
            {
                Assert.True(pair.Key.isLoaded);
                var chest = pair.Key.entityHolder.entities[1].concreteInstance;
                Assert.Same(pair.Key.concreteInstance.transform, chest.transform.parent);
                Assert.Same(pair.Value, chest.GetComponent<Dravirel.Loot.Loot>().items.Single());
            });
        }

        [Fact]
        public void J45_CancelOnAnOpenChestTakesItsLootIntoTheInventory()
        {
            OpenWorld();
            LineReader.Run(":wait 1");
            // The hero runs east to the chest on his level (past the thorns).
            var chest = Spots().Where(s => s.spot.type == ChunkEntityType.Chest).Select(s => s.spot.concreteInstance).First(c => c.transform.position.y > -5);
            var loot = chest.GetComponent<Dravirel.Loot.Loot>();
            var coins = loot.items.Single();
            ChunkWalk.To(chest.transform.position.x);
            LineReader.Run(":press Interaction");
            LineReader.Run(":wait 1.5");
            var window = GameObject.Find("UI/ChestWindow").GetComponent<Dravirel.UI.ChestUIController>();

            // Cancel: the 3 gold coins go into the inventory, the chest keeps an empty item in their place, the window closes.
            LineReader.Run(":press Cancel");
            LineReader.Run("");
            var bag = GameObject.FindGameObjectWithTag("Inventory").GetComponent<Dravirel.Inventory.Inventory>();
            Assert.Equal(("Gold Coin", 3, 0), (bag.items.Single().item.name, bag.items.Single().amount, bag.items.Single().indexOnLoot));
            Assert.NotSame(coins, loot.items.Single());
            Assert.False(window.Opened);
            Assert.False(PlayerManager.unit.paralized);

            // The bag lists them; hovered, their slot is described and the prompt offers to use them.
            LineReader.Run(":hover UI/BagWindow/Items/Slot0");
            Assert.Equal("Gold Coin", GameObject.Find("UI/BagWindow/Descriptor/itemName").GetComponent<UnityEngine.UI.Text>().text);
            Assert.Equal("Other", GameObject.Find("UI/BagWindow/Descriptor/itemType").GetComponent<UnityEngine.UI.Text>().text);
            Assert.Equal("Use", GameObject.Find("UI/BagWindow/Action/Label").GetComponent<TextMeshProUGUI>().text);
        }

        [Fact]
        public void OpeningAChestShowsItsLootAndStartsItsExpiry()
        {
            OpenWorld();
            LineReader.Run(":wait 1");
            var chest = Spots().Where(s => s.spot.type == ChunkEntityType.Chest).Select(s => s.spot.concreteInstance).First(c => c.transform.position.y > -5);
            var loot = chest.GetComponent<Dravirel.Loot.Loot>().items.Single();

            // The hero runs to the chest on his level and presses Interaction: the chest window opens with the chest's loot,
            // the chest is in use, its expiry runs and the hero is held still.
            ChunkWalk.To(chest.transform.position.x);
            LineReader.Run(":press Interaction");
            LineReader.Run(":wait 1.5");
            var window = GameObject.Find("UI/ChestWindow").GetComponent<Dravirel.UI.ChestUIController>();
            Assert.True(window.Opened);
            var slot = window._itemGridProvider.itemSlots[0];
            Assert.Same(loot, slot.item);
            Assert.Equal("3", slot.itemAmount.GetComponent<UnityEngine.UI.Text>().text);
            Assert.True(chest.GetComponent<Dravirel.Treasures.Chest>().inUse);
            Assert.True(chest.GetComponent<ChunkEntityExpirationTimer>().isTimerRunning);
            Assert.InRange(window.identity.entity.currentExpirationTime, 57, 59);
            Assert.True(PlayerManager.unit.paralized);

            // Confirm takes the focused slot's coins into the bag.
            LineReader.Run(":press Confirm");
            Assert.True(slot.isEmpty);
            Assert.Equal(3, GameObject.FindGameObjectWithTag("Inventory").GetComponent<Dravirel.Inventory.Inventory>().items.Single().amount);

            // Interaction again closes it: the chest is free, the slots empty, the hero free.
            LineReader.Run(":press Interaction");
            LineReader.Run("");
            Assert.False(window.Opened);
            Assert.False(chest.GetComponent<Dravirel.Treasures.Chest>().inUse);
            Assert.True(slot.isEmpty);
            Assert.False(PlayerManager.unit.paralized);
        }

        [Fact]
        public void J28_TheChunkWorldsCraftingWindowShowsACategorysRecipesAndItsAgentQueuesOnlyWhatTheBagHoldsTheInputsOf()
        {
            OpenWorld();
            // The tree felled (three hits) gives the bag its three wood.
            ChunkWalk.To(24f);
            for (int i = 0; i < 3; i++) { LineReader.Run(":press Interaction"); LineReader.Run(":wait 0.3"); }
            LineReader.Run(":wait 1");
            LineReader.Run(":click UI/CraftingWindow/Categories/Weapon");
            LineReader.Run(":pclick UI/CraftingWindow/Recipes/Recipe0");
            LineReader.Run(":click UI/CraftingWindow/Counter/Plus");
            var holder = GameObject.Find("UI/CraftingWindow/Craft").GetComponent<Dravirel.UI.Crafting.CraftButtonController>().recipeHolder;
            Assert.Equal("wooden_sword", holder.recipe.output.item.ID);
            Assert.Equal("5", GameObject.Find("UI/CraftingWindow/Ingredients/Ingredient0/Amount").GetComponent<UnityEngine.UI.Text>().text);
            Assert.Same(holder.recipe.input[0].item.sprite, GameObject.Find("UI/CraftingWindow/Ingredients/Ingredient0/Icon").GetComponent<UnityEngine.UI.Image>().sprite);
            Assert.Equal("4s", GameObject.Find("UI/CraftingWindow/Counter/Time").GetComponent<TextMeshProUGUI>().text);

            // The agent queues a recipe only if the bag holds its inputs: the sword's five wood keep the queue empty.
            LineReader.Run(":click UI/CraftingWindow/Craft");
            LineReader.Run(":wait 1");
            var queue = Object.FindObjectOfType<Project.Framework.Crafting.CraftingQueue>();
            Assert.All(queue.crafts, c => Assert.True(c.slot.isEmpty));

            // The potion (the next recipe, the sword's unpicked first) asks two wood, which the bag holds: two potions (the
            // counter's 2) are queued in one slot, made in 1 s each.
            LineReader.Run(":pclick UI/CraftingWindow/Recipes/Recipe0");
            LineReader.Run(":pclick UI/CraftingWindow/Recipes/Recipe1");
            LineReader.Run(":click UI/CraftingWindow/Craft");
            LineReader.Run(":wait 0.6");
            Assert.Equal(("health_potion", 2), (queue.crafts[0].info.recipe.output.item.ID, queue.crafts[0].info.amount));
            Assert.False(queue.crafts[0].slot.isEmpty);
            Assert.Same(queue.crafts[0].info.recipe.output.item.sprite, GameObject.Find("UI/CraftingWindow/Queue/Craft0/Icon").GetComponent<UnityEngine.UI.Image>().sprite);
            LineReader.Run(":wait 2");
            Assert.True(queue.crafts[0].slot.isEmpty);
            // The emptied slot takes the next craft.
            LineReader.Run(":click UI/CraftingWindow/Craft");
            LineReader.Run(":wait 0.6");
            Assert.Equal(("health_potion", 2), (queue.crafts[0].info.recipe.output.item.ID, queue.crafts[0].info.amount));
        }

        [Fact]
        public void J45_J8_TheHeroWalksHangsOnTheWallJumpsOffAndAttacks()
        {
            OpenWorld();
            var hero = GameObject.FindGameObjectWithTag("Player");
            var mover = hero.GetComponent<HeroControllerManager>();
            var combat = hero.GetComponent<HeroCombatController>();
            Assert.Equal(-0.5f, hero.transform.position.y, 2);
            Assert.True(mover.grounded);

            // Right: the hero runs at its unit's speed; released, it stops on the ground.
            LineReader.Run(":axis Horizontal 1 0.1");
            LineReader.Run(":wait 0.2");
            Assert.InRange(hero.transform.position.x, 15, 25);
            Assert.False(mover.isRunning);

            // West into the wall at the world's end, and a jump: falling along the wall it hangs there, turned away from it.
            LineReader.Run(":axis Horizontal -1 0.2");
            LineReader.Run(":hold Jump 0.3");
            LineReader.Run(":wait 0.2");
            Assert.True(mover.isHanging && hero.GetComponent<Unit>().hanging && mover.facingRight);
            float y = hero.transform.position.y;
            Assert.True(y > 1);
            LineReader.Run(":wait 0.2");
            Assert.InRange(hero.transform.position.y, y - 0.3f, y - 0.1f);

            // Jump: it leaves the wall, pushed away from it, and lands.
            float x = hero.transform.position.x;
            LineReader.Run(":press Jump");
            LineReader.Run(":wait 0.3");
            Assert.False(mover.isHanging);
            Assert.True(hero.transform.position.x > x + 1.5f);
            LineReader.Run(":wait 1");
            Assert.True(mover.grounded);

            // Fire1 three times in rhythm: the three hits of the combo, then it starts over.
            LineReader.Run(":press Fire1");
            Assert.Equal((1, true), (combat.comboCounterManager, hero.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("atk_1")));
            LineReader.Run(":wait 0.26");
            LineReader.Run(":press Fire1");
            LineReader.Run(":wait 0.21");
            LineReader.Run(":press Fire1");
            Assert.Equal(3, combat.comboCounterManager);
            Assert.True(combat.isAttacking);
            LineReader.Run(":wait 0.5");
            Assert.Equal((0, false, true), (combat.comboCounterManager, combat.isAttacking, combat.canAttack));

            // At the ladder on the ledge, up: the hero climbs it, 2 units a second, and leaves it at its top (y 7).
            ChunkWalk.To(-3);
            var ladder = hero.GetComponent<Dravirel.Character.Movement.LadderController>();
            LineReader.Run(":axis Vertical 1 1");
            Assert.True(ladder.isClimbing);
            Assert.InRange(hero.transform.position.y, 1.3f, 1.6f);
            LineReader.Run(":axis Vertical 1 3.4");
            Assert.False(ladder.isClimbing);
            Assert.True(hero.transform.position.y > 7.9f);
        }

        [Fact]
        public void J46_TheBarsAndTheSkillSlotFollowAHitAndACast()
        {
            OpenWorld();
            static string Bar(string name) => GameObject.Find("HUD/" + name + "/Text").GetComponent<TextMeshProUGUI>().text;
            var mana = GameObject.Find("HUD/ManaBar/Fill").GetComponent<UnityEngine.UI.Image>();
            Assert.Equal(("100", "50", 1f), (Bar("HPBar"), Bar("ManaBar"), mana.fillAmount));

            // Skill1 spends 20 of the 50 mana; a second press within the cooldown spends nothing.
            LineReader.Run(":press Skill1");
            LineReader.Run(":wait 0.5");
            Assert.Equal(("30", 0.6f), (Bar("ManaBar"), mana.fillAmount));
            Assert.Equal("1", GameObject.Find("HUD/SkillBar/SkillSlot(Clone)/Cooldown").GetComponent<TextMeshProUGUI>().text);
            LineReader.Run(":press Skill1");
            Assert.Equal("30", Bar("ManaBar"));

            // Into the thorns east of the gates: their slash takes its damage off the HP bar.
            LineReader.Run(":axis Horizontal 1 0.3");
            LineReader.Run(":wait 0.5");
            Assert.Equal(("90", 0.9f), (Bar("HPBar"), GameObject.Find("HUD/HPBar/Fill").GetComponent<UnityEngine.UI.Image>().fillAmount));
            // In the thorns, Attack: HeroMelee's first strike; its sword's hit arms the proc (once the proc's first 6 s are
            // past), whose sign shows over the hero. Up, forward and Attack strike it: the HUD's counter shows its first step.
            var hero = GameObject.FindGameObjectWithTag("Player");
            var proc = hero.GetComponent<Dravirel.Combat.Hero.Proc>();
            LineReader.Run(":wait 1");
            LineReader.Run(":press Attack");
            LineReader.Run(":wait 0.3");
            Assert.True(proc.canProc && hero.transform.Find("ProcUI").gameObject.activeSelf);
            Assert.Equal("SwordHit1", hero.transform.Find("Sword").GetComponent<AudioSource>().clip.name);
            LineReader.Run(":axis Vertical 1 0.04");
            LineReader.Run(":axis Horizontal 1 0.02");
            LineReader.Run(":press Attack");
            LineReader.Run(":wait 0.1");
            Assert.True(hero.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("procAtk") && !proc.canProc);
            Assert.True(GameObject.Find("HUD/ProcCounter").transform.Find("Proc1").gameObject.activeSelf);
        }

        [Fact]
        public void J10_J45_ZSummonsASpiritGrownByTheHerosMagicAttackThatFollowsHim()
        {
            OpenWorld();
            var hero = GameObject.FindGameObjectWithTag("Player");
            // Z: his GodSpawner spawns the spirit beside him, its 100 HP grown by his magic attack (20: twice).
            LineReader.Run(":key Z");
            var spirit = Object.FindObjectOfType<Dravirel.UtilityAI.SummonFlyMeleeUtilityAI>();
            Assert.Equal(100 * hero.GetComponent<Unit>().magicAttack / 10, spirit.GetComponent<Unit>().currentHp);
            // He runs east; seeing no mob, it flies after him and stays by the point over his shoulder.
            LineReader.Run(":axis Horizontal 1 0.1");
            LineReader.Run(":wait 8");
            Assert.InRange(spirit.transform.position.x, hero.transform.position.x - 3.5f, hero.transform.position.x);
            // On, short of the thorns: once it sees them it flies at them and strikes them.
            var thorns = GameObject.Find("Thorns").GetComponent<Unit>();
            LineReader.Run(":axis Horizontal 1 0.18");
            LineReader.Run(":wait 20");
            Assert.True(thorns.currentHp < thorns.hp && spirit.transform.position.x > hero.transform.position.x + 2);
        }

        [Fact]
        public void J48_AChatLineTypedAndSubmittedReachesTheChat()
        {
            OpenWorld();
            LineReader.Run(":type Chat/Input hello");
            LineReader.Run(":submit Chat/Input");
            var line = Assert.Single(GameObject.Find("Chat/History").GetComponentsInChildren<TextMeshProUGUI>());
            // The name in the hero's own colour, not black.
            Assert.Equal("<color=#FF8CBF>Allure</color> hello", line.text);
            Assert.Equal("", GameObject.Find("Chat/Input").GetComponent<TMP_InputField>().text);

            // With the felled tree's wood in the bag, the tutorial, started 8 s after the load, concludes: its 50 copper show
            // as a notice on the HUD.
            GateTests.GatherWood();
            LineReader.Run(":wait 5");
            Assert.Equal(50, PlayerManager.wallet.money);
            Assert.Equal("+50 Copper", GameObject.Find("HUD/Notificator/Notification(Clone)/Text").GetComponent<TextMeshProUGUI>().text);
        }

        [Fact]
        public void J52_HitOnInteractionTheReactiveTreeFallsAndItsWoodGoesIntoTheInventory()
        {
            OpenWorld();
            var tree = GameObject.Find("ReactiveTree").GetComponent<Dravirel.ReactiveGathering.Gatherable>();
            LineReader.Run(":axis Horizontal 1 0.12");
            LineReader.Run(":wait 0.2");
            Assert.True(GameObject.Find("GatherBallons/Wood").activeSelf);

            // Three hits of 10 fell its 30 hp. Its thrower throws its three logs, one a frame, and each flies to the hero and
            // goes into the bag.
            LineReader.Run(":press Interaction");
            LineReader.Run(":wait 0.3");
            // A hit plays the tree's chip particle and one of its chop clips.
            Assert.True(tree.transform.Find("HitParticle").GetComponent<ParticleSystem>().isPlaying);
            Assert.StartsWith("chop", tree.GetComponent<AudioSource>().clip.name);
            for (int i = 0; i < 2; i++) { LineReader.Run(":press Interaction"); LineReader.Run(":wait 0.3"); }
            LineReader.Run(":wait 1");
            Assert.True(tree.destructed);
            // The fall plays a copy of its fall particle where the tree stood.
            Assert.Equal(tree.transform.position, GameObject.Find("FallParticle(Clone)").transform.position);
            Assert.False(tree.gameObject.activeSelf);
            // The logs become collectable 2 s after they are thrown: touching the hero before that, none is in the bag.
            var bag = GameObject.FindGameObjectWithTag("Inventory").GetComponent<Dravirel.Inventory.Inventory>();
            Assert.Empty(bag.items);
            LineReader.Run(":wait 1.5");
            Assert.Equal(("Wood", 3), (bag.items.Single().item.name, bag.items.Single().amount));
            LineReader.Run(":hover UI/BagWindow/Items/Slot0");
            Assert.Equal("Reagents", GameObject.Find("UI/BagWindow/Descriptor/itemType").GetComponent<UnityEngine.UI.Text>().text);
        }

        [Fact]
        public void NinnPickedOnTheSelectionScreenShootsHerComboBoltsAtTheThorns()
        {
            OpenWorld(hero: "Ninn");
            var hero = Dravirel.Framework.SelectedCharacter.conn.identity;
            Assert.Equal(Dravirel.RPG.Heroes.Ninn, hero.GetComponent<Dravirel.RPG.Hero>().heroes);
            Assert.Equal("Ninn", GameObject.Find("HUD/HeroName").GetComponent<TextMeshProUGUI>().text);
            var thorns = GameObject.Find("Thorns").GetComponent<Dravirel.Combat.Damageable>();
            float hp = thorns.currentHealthPoints;

            // Her first combo step's clip launches her bolt east, which flies to the thorns and hurts them.
            LineReader.Run(":press Attack");
            LineReader.Run(":wait 0.3");
            Assert.True(GameObject.Find("NinnBolt1(Clone)").transform.position.x > hero.transform.position.x);
            LineReader.Run(":wait 2.5");
            Assert.Null(GameObject.Find("NinnBolt1(Clone)"));
            Assert.True(thorns.currentHealthPoints < hp);

            // Past the thorns her combos strike the boar down, and it throws the leather armour its loot rolled.
            var boar = GameObject.Find("Boar");
            for (int i = 0; i < 6 && boar && boar.GetComponent<Unit>().currentHp > 0; i++)
            {
                ChunkWalk.To(boar.transform.position.x - 12);
                ChunkWalk.To(boar.transform.position.x - 6);
                foreach (var line in new[] { ":press Attack", ":wait 0.2", ":press Attack", ":wait 0.2", ":press Attack", ":wait 2" }) LineReader.Run(line);
            }
            Assert.Contains(Object.FindObjectsOfType<Project.Framework.Items.ItemEntity>(), e => e.id == "leather_armor");
        }
    }
}
