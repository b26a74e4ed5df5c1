/*
 * Shows a dungeon affix's icon, hiding it when no affix is set, and writes the affix's localized
 * description when it is selected.
 */
using TordeVel.Internationalization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Visualizer_Affix : MonoBehaviour
{
    public DungeonAffix affix;

    public Image sprite;
    
    public CanvasGroup fade;

    public TextMeshProUGUI description;

    private void Update()
    {
        if (affix == null) {
            sprite.sprite = null;
            fade.alpha = 0;

            return;
        }

        sprite.sprite = affix.icon;
        fade.alpha = 1;

    }
    public void OnSelected()
    {
        // Looks the text up by the affix's translation id, so affix must be set.
        description.text = InternationalizationManager.GetString(affix.translationId);
    }
}
