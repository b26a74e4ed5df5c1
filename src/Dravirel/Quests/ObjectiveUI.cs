using TMPro;
using UnityEngine;

namespace Dravirel.Quests
{
    /// <summary>
    /// The line of the quest panel that shows one objective's title and progress.
    /// </summary>
    public class ObjectiveUI : MonoBehaviour
    {
        public TextMeshProUGUI title;
        public TextMeshProUGUI description;
    }
}
