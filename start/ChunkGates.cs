using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Dravirel.Game;
using Dravirel.Game.Crafting;
using Dravirel.Misc;
using Dravirel.DefinitiveNetwork;
using Mirror;
using Project.Framework.Crafting;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The two gates of the chunk world (Assets/Data/gates.tsv) and their gate builders (the gate NPCs): each gate, tagged
/// Gate (right) or Gate2 (left), holds a GateScript with its wood, iron and gold doors (door units, hidden until built),
/// a trigger the hero stands in and the state machine that raises it (GROUND, TOP); MistsOfNoyah lists the gates, in
/// the order of their gateIndex, for the save, and holds the builders. A builder's window lists one gate entry per row
/// of Assets/Data/gate-recipes.tsv (its button chooses it), the recipe's crafting slots and the Build button. The hero
/// gets its GateInteractor (push up inside a gate's trigger to open or close it).
/// </summary>
public static class ChunkGates
{
    public static void Build(MistsOfNoyah game, GameObject hero, NetworkWorld world)
    {
        var items = game.itemDatabase.items;
        var recipes = WorldData.Table("gate-recipes.tsv");
        var ui = WorldScene.Obj("GateUI");

        // Inventory.Add, which gives the bag its items, plays the pickup sound of the audio database.
        if (UnityEngine.Object.FindObjectOfType<AudioDatabase>() == null)
        {
            var audio = WorldScene.Obj("AudioDatabase").AddComponent<AudioDatabase>();
            audio.GetWorldItem = audio.gameObject.AddComponent<AudioSource>();
            audio.GetCoin = audio.gameObject.AddComponent<AudioSource>();
        }

        foreach (var row in WorldData.Table("gates.tsv"))
        {
            var gate = WorldScene.Obj(row["name"]);
            gate.tag = row["tag"];
            gate.transform.position = new Vector3(Number(row["x"]), 0, 0);
            gate.AddComponent<NetworkIdentity>();
            var trigger = gate.AddComponent<BoxCollider2D>();
            trigger.isTrigger = true;
            trigger.size = new Vector2(4, 40);
            var fsm = gate.AddComponent<PlayMakerFSM>();
            fsm.Fsm.Name = "Gate";
            fsm.Fsm.StartState = "GROUND";
            fsm.Fsm.States.Add(State("GROUND", "OnUp", "TOP"));
            fsm.Fsm.States.Add(State("TOP", "OnDown", "GROUND"));
            var script = gate.AddComponent<GateScript>();
            script.networkWorld = world;
            script.gateIndex = int.Parse(row["gateIndex"]);
            script.type = GateType.None;
            foreach (var recipe in recipes)
            {
                var door = WorldScene.Obj(recipe["type"] + "Door", gate);
                door.AddComponent<NetworkIdentity>();
                var unit = door.AddComponent<Unit>();
                unit.isNpc = true;
                unit.shouldHaveDespawner = false;
                unit.hp = Number(recipe["hp"]);
                door.AddComponent<UW1.Gate>().type = Type(recipe);
                typeof(GateScript).GetField(recipe["type"] + "Door").SetValue(script, door);
                door.SetActive(false);
            }
            game.gates[script.gateIndex] = script;

            // The gate's builder: the crafting slots, the Build button and an entry per gate recipe.
            bool right = bool.Parse(row["isRight"]);
            var npc = WorldScene.Obj(row["name"] + "Builder", ui);
            npc.transform.position = new Vector3(Number(row["npcX"]), 0, 0);
            var builder = npc.AddComponent<UW1.GateBuilder>();
            builder.isRight = right;
            builder.craftingSlotsGrid = WorldScene.Obj("Slots", npc);
            for (int i = 0; i < recipes.Max(r => r["inputs"].Split(',').Length); i++)
            {
                var slot = WorldScene.Obj("Slot" + i, builder.craftingSlotsGrid).AddComponent<CraftingSlot>();
                slot.required = WorldScene.Obj("Required", slot.gameObject).AddComponent<TextMeshProUGUI>();
                slot.amount = WorldScene.Obj("Amount", slot.gameObject).AddComponent<TextMeshProUGUI>();
                slot.image = WorldScene.Obj("Icon", slot.gameObject).AddComponent<Image>();
                slot.image.gameObject.SetActive(false);
            }
            builder.build = WorldScene.Obj("Build", npc).AddComponent<Button>();
            builder.build.onClick.AddListener(builder.Build);
            var list = WorldScene.Obj("Gates", npc);
            foreach (var recipe in recipes)
            {
                var entry = WorldScene.Obj(recipe["type"], list);
                var choice = entry.AddComponent<UW1.UIGate>();
                choice.GateBuilder = builder;
                choice.type = Type(recipe);
                choice.recipe = ScriptableObject.CreateInstance<Recipe>();
                choice.recipe.title = recipe["title"];
                choice.recipe.input = recipe["inputs"].Split(',').Select(i => i.Split(':'))
                    .Select(p => new RecipeInput { item = items.First(it => it.ID == p[0]), amount = int.Parse(p[1]) }).ToList();
                entry.AddComponent<Button>().onClick.AddListener(choice.Load);
                WorldScene.Obj("Title", entry).AddComponent<TextMeshProUGUI>().text = recipe["title"];
            }
            if (right) game.GateRight = npc; else game.GateLeft = npc;
        }

        var interactor = hero.AddComponent<GateInteractor>();
        interactor.unit = hero.GetComponent<Unit>();
    }

    static GateType Type(Dictionary<string, string> row) => (GateType)Enum.Parse(typeof(GateType), row["type"]);

    static HutongGames.PlayMaker.FsmState State(string name, string @event, string target)
    {
        var state = new HutongGames.PlayMaker.FsmState(name);
        state.Transitions[@event] = target;
        return state;
    }

    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);
}
