/*
 * Holds TextMeshPro font assets loaded from Resources by path when the class is first used, so
 * every caller shares the same instances; a path that doesn't resolve leaves its field null.
 */
using UnityEngine;
using TMPro;

public static class FontSelection
{
    public static TMP_FontAsset AsianFont = Resources.Load<TMP_FontAsset>("Fonts/CJR/CJR");
    public static TMP_FontAsset RussianFont = Resources.Load<TMP_FontAsset>("Fonts/Russian/Russian");
    public static TMP_FontAsset WesternFont = Resources.Load<TMP_FontAsset>("Fonts/Alata/Alata");

    public static TMP_FontAsset WesternFontPA = Resources.Load<TMP_FontAsset>("Fonts/MatchupPro/MatchupPro");
    public static TMP_FontAsset WesternFontPAO = Resources.Load<TMP_FontAsset>("Fonts/MatchupPro/MatchupPro_Outlined");
}
