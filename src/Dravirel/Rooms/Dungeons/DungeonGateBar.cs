using UnityEngine;
using UnityEngine.UI;

namespace Dravirel.Rooms.Dungeons
{
    /// <summary>
    /// Bar under a dungeon gate that fills with the dungeon's progress.
    /// </summary>
    public class DungeonGateBar : MonoBehaviour
    {
        public Image bar;

        /// <summary>
        /// normalized runs 0 to 1; values outside are clamped.
        /// </summary>
        public void SetProgress(float normalized)
        {
            bar.fillAmount = Mathf.Clamp01(normalized);
        }
    }
}
