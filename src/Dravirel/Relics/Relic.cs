/*
 * Base component for relics, holding an icon, an id and localization text, with empty Initialize,
 * Use and Remove hooks that subclasses override to apply and undo effects.
 */
using UnityEngine;

namespace Dravirel.Relics
{

    public class Relic : MonoBehaviour
    {
        public Sprite icon;
        public string id;

        [Header("Intl")]
        public string translationTitleId;
        public string translationDescriptionId;

        public string defaultTitle;
        public string defaultDescription;

        public virtual void Initialize()
        {

        }

        public virtual void Use()
        {

        }

        public virtual void Remove()
        {

        }
    }
}
