/*
 * Base asset for passive definitions: subclasses override GetDescription for tooltip text and
 * Build to create the runtime GameObject, while this base returns placeholder text and null.
 */
using UnityEngine;

namespace Dravirel.Passives {
    [CreateAssetMenu(fileName = "New Passive Document", menuName = "Passives/new PassiveDocument", order = 0)]
    public class PassiveDocument : ScriptableObject {

        public string id;

        public string descriptionTranslationId;

        public virtual string GetDescription() {
            return "A very good passive!";
        }

        public virtual GameObject Build() {
            return null;
        }
    }
}
