using Doozy.Engine.UI;
using Dravirel.RPG.Talents;
using Dravirel.UI.Controllers;
using Dravirel.UI.Navigation;
using Dravirel.UI.General;
using Dravirel.UI.Visualizers;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The talent window (a game menu opened by the Talents action): the points, a cell per talent of the tree
/// whose right-click spends a point on it, and the selected talent's details; and the HUD's skill bar, a slot per
/// skill with its cooldown and mana marks; and the familiar window (opened by the Familiars action), a card per
/// familiar of the bag whose right-click equips or unequips it.</summary>
public static class WorldHeroTalents
{
    public static void Build(GameObject hero)
    {
        var talents = hero.GetComponentsInChildren<Talent>(true);
        var menus = Object.FindObjectOfType<GameMenusController>();
        var window = WorldScene.Obj("Talents", GameObject.Find("UI"));
        window.SetActive(false);
        menus.gameMenus.Add(new GameMenu { id = "talents", inputAction = "Talents", UIPrefab = window });

        var ui = window.AddComponent<UIController_Talents>();
        ui.geralIcon = WorldScene.Obj("Icon", window).AddComponent<Image>();
        foreach (var field in new[] { "currentPoints", "name", "lockStatus", "manaCost", "cooldown", "description", "geralLevel", "geralNextLevel", "pointCost", "talentData" })
            WorldScene.Set(ui, field, Text(window, field));
        // A cell per id of any class's tree: each finds the spawned class's talent of its id.
        foreach (var id in new System.Collections.Generic.SortedSet<int>(System.Linq.Enumerable.Select(hero.transform.parent.GetComponentsInChildren<Talent>(true), t => t.id)))
        {
            var cell = WorldScene.Obj("Talent" + id, window);
            var visualizer = cell.AddComponent<Visualizer_Talent>();
            visualizer.id = id;
            visualizer.icon = cell.AddComponent<Image>();
            visualizer.level = Text(cell, "Level");
            visualizer.locked = WorldScene.Obj("Locked", cell);
            cell.AddComponent<Button>(); // Doozy's button clicks through the Unity button beside it.
            var button = cell.AddComponent<UIButton>();
            button.OnClick.OnTrigger.Event.AddListener(visualizer.OnSelected);
            button.OnRightClick.OnTrigger.Event.AddListener(visualizer.OnRightClick);
            ui.uiTalents.Add(visualizer);
        }

        // The skill bar: one slot per skill of the tree, in the tree's order.
        var bar = WorldScene.Obj("SkillBar", GameObject.Find("UI"));
        var skills = bar.AddComponent<UIController_Skills>();
        skills.skillSlots = new System.Collections.Generic.List<Visualizer_Skill>();
        skills.procCharged = WorldScene.Obj("ProcCharged", bar);
        skills.progressProc = WorldScene.Obj("ProcProgress", bar).AddComponent<Image>();
        skills.procIcon = WorldScene.Obj("ProcIcon", bar).AddComponent<Image>();
        skills.left = WorldScene.Obj("Left", bar);
        skills.fade = bar.AddComponent<CanvasGroup>();
        foreach (var talent in talents)
        {
            if (!(talent is ISkill)) continue;
            var slot = WorldScene.Obj("Skill" + (skills.skillSlots.Count + 1), bar).AddComponent<Visualizer_Skill>();
            slot.image = slot.gameObject.AddComponent<Image>();
            slot.waitbar = WorldScene.Obj("Wait", slot.gameObject).AddComponent<Image>();
            slot.mana = WorldScene.Obj("NoMana", slot.gameObject);
            slot.locked = WorldScene.Obj("Locked", slot.gameObject);
            slot.timer = Text(slot.gameObject, "Timer");
            skills.skillSlots.Add(slot);
        }
    }

    public static void Familiars(GameObject prefabs)
    {
        var menus = Object.FindObjectOfType<GameMenusController>();
        var window = WorldScene.Obj("Familiars", GameObject.Find("UI"));
        window.SetActive(false);
        menus.gameMenus.Add(new GameMenu { id = "familiars", inputAction = "Familiars", UIPrefab = window });
        var ui = window.AddComponent<UIController_Familiars>();
        ui.container = WorldScene.Obj("List", window);
        ui.selector = window.AddComponent<SetSelectedOnEnable>();
        (ui.familiarName, ui.familiarType, ui.familiarDescription) = (Text(window, "Name"), Text(window, "Type"), Text(window, "Description"));
        (ui.familiarLevel, ui.familiarXp) = (Text(window, "Level"), Text(window, "Xp"));
        ui.progressBar = WorldScene.Obj("Progress", window).AddComponent<Image>();

        var card = WorldScene.Obj("FamiliarCard", prefabs);
        var visualizer = card.AddComponent<Visualizer_Familiar>();
        visualizer.image = card.AddComponent<Image>();
        visualizer.level = Text(card, "Level");
        visualizer.equip = WorldScene.Obj("Equipped", card);
        visualizer.equip2 = WorldScene.Obj("EquippedMark", card);
        visualizer.locker = WorldScene.Obj("Locked", card);
        visualizer.cg = card.AddComponent<CanvasGroup>();
        card.AddComponent<UIButton>();
        card.AddComponent<FamiliarCardWiring>();
        ui.prefab = card;
    }

    static TextMeshProUGUI Text(GameObject parent, string name) => WorldScene.Obj(name, parent).AddComponent<TextMeshProUGUI>();
}

/// <summary>The card prefab's inspector wiring: its button's right-click calls its visualizer's RightClicked. Unity keeps
/// such persistent listeners in each copy; here each copy wires its own when it wakes.</summary>
public class FamiliarCardWiring : MonoBehaviour
{
    void Awake() => GetComponent<UIButton>().OnRightClick.OnTrigger.Event.AddListener(GetComponent<Visualizer_Familiar>().RightClicked);
}
