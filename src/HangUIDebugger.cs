/*
 * Each frame, copies the air-melee combo's debug string from CharacterAirMeleeCombo.instance into
 * the TextMeshPro text that Start caches from this object.
 */
using Dravirel.MONRPG.Combat;
using UnityEngine;

public class HangUIDebugger : MonoBehaviour
{
    private TMPro.TextMeshProUGUI _text;
    void Start()
    {
        _text = GetComponent<TMPro.TextMeshProUGUI>();
    }

    private void Update()
    {
        _text.text = CharacterAirMeleeCombo.instance.GetDebugString();
    }
}
