/*
 * Base component for passives. Init marks the passive as initialized and applies it once, after
 * which Update calls Tick every frame. Subclasses override OnApplyPassive, Tick and RemovePassive.
 * Nothing in this class calls RemovePassive, so whatever holds the passive must call it.
 */
using UnityEngine;

namespace Dravirel.Passives {
    public class Passive : MonoBehaviour {
        
        /// <summary>
        /// The subclasses shown declare their own id field, which hides this one, so their Load
        /// methods do not set this value.
        /// </summary>
        public string id;
        
        [Header("Intl")]
        public string defaultTitle;

        public string defaultDescription;

        public string translationTitleId;

        public string translationDescriptionId;
        
        [HideInInspector]
        public bool initialized;

        /// <summary>
        /// Title and Description return the default strings; the translation ids are not read here.
        /// </summary>
        public string Title {
            get => defaultTitle;
        }
        
        public string Description {
            get => defaultDescription;
        }

        public virtual void Init() {
            initialized = true;
            OnApplyPassive();
        }

        public virtual void OnApplyPassive() {
            
        }

        public virtual void Tick() {
            
        }

        public virtual void RemovePassive() {
            
        }

        private void Update() {
            // Ticking waits for Init, so a passive that was added but never initialized does
            // nothing each frame.
            if (!initialized) {
                return;
            }
            
            Tick();
        }
    }
}
