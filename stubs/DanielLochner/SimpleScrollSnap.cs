// Stand-in for Daniel Lochner's Simple Scroll-Snap: src/ only imports its namespace (Tooltip_Item.cs); the snap keeps its panel.
using UnityEngine;

namespace DanielLochner.Assets.SimpleScrollSnap
{
    public class SimpleScrollSnap : MonoBehaviour
    {
        public int CurrentPanel;
    }
}
