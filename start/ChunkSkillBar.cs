using Dravirel.DefinitiveCombat;
using Dravirel.DefinitiveCombat.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The chunk world HUD's skill bar (tagged SkillBar), where the hero's Unit puts a slot per skill it lists
/// (its spell on Skill1) from the game's slot prefab: the skill's icon, the seconds of cooldown left and its shade, and
/// the key marks of which the slot shows the one of its place.</summary>
public static class ChunkSkillBar
{
    public static void Build(Dravirel.Game.MistsOfNoyah game, GameObject hero, GameObject hud, GameObject prefabs)
    {
        var unit = hero.GetComponent<Unit>();
        unit.showSkillsOnUI = true;
        unit.skills.Add(hero.GetComponent<Skill>());
        WorldScene.Obj("SkillBar", hud).tag = "SkillBar";

        var slot = WorldScene.Prefab(prefabs, "SkillSlot").AddComponent<SkillSlot>();
        slot.icon = slot.gameObject.AddComponent<Image>();
        slot.text = WorldScene.Obj("Cooldown", slot.gameObject).AddComponent<TextMeshProUGUI>();
        slot.cooldownBg = WorldScene.Obj("Shade", slot.gameObject).AddComponent<Image>();
        slot.commands = WorldScene.Obj("Keys", slot.gameObject);
        for (int i = 1; i <= 4; i++) WorldScene.Obj("Skill" + i, slot.commands).SetActive(false);
        game.skillPrefab = slot.gameObject;
    }
}
