using Doozy.Engine.UI;
using Dravirel.RPG.Talents;
using Dravirel.UI.Controllers;
using Dravirel.UI.Navigation;
using Dravirel.UI.Visualizers;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The talent window (a game menu opened by the Talents action): the points, a cell per talent of the tree
/// whose right-click spends a point on it, and the selected talent's details; and the HUD's skill bar, a slot per
/// skill with its cooldown and mana marks.</summary>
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
        foreach (var talent in talents)
        {
            var cell = WorldScene.Obj("Talent" + talent.id, window);
            var visualizer = cell.AddComponent<Visualizer_Talent>();
            visualizer.id = talent.id;
            visualizer.icon = cell.AddComponent<Image>();
            visualizer.level = Text(cell, "Level");
            visualizer.locked = WorldScene.Obj("Locked", cell);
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

    static TextMeshProUGUI Text(GameObject parent, string name) => WorldScene.Obj(name, parent).AddComponent<TextMeshProUGUI>();
}
