using Dravirel.Buff;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The chunk world HUD's buff bar: it follows the local player's unit and shows one icon per timed buff on it
/// (the icon prefab: the buff's image, its time left and name, a buff or debuff background).</summary>
public static class ChunkBuffBar
{
    public static void Build(GameObject hud, GameObject prefabs)
    {
        var icon = WorldScene.Prefab(prefabs, "BuffIcon", typeof(RectTransform));
        var effect = icon.AddComponent<UIEffect>();
        effect.image = icon.AddComponent<Image>();
        effect.time = WorldScene.Obj("Time", icon).AddComponent<TextMeshProUGUI>();
        effect.name = WorldScene.Obj("Name", icon).AddComponent<TextMeshProUGUI>();
        effect.BuffBG = WorldScene.Obj("BuffBG", icon);
        effect.DebuffBG = WorldScene.Obj("DebuffBG", icon);

        var bar = WorldScene.Obj("Buffs", hud).AddComponent<EffectUIBehaviour>();
        bar.playerBuffs = true;
        bar.buffPrefab = icon;
    }
}
