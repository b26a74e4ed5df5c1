/*
 * Recalculates a RectTransform's UI layout immediately instead of waiting for the usual deferred
 * rebuild.
 */
using UnityEngine;
using UnityEngine.UI;

public static class Rebuilder {
    public static void Rebuild(RectTransform rectTransform) {
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransform);
    }
}
