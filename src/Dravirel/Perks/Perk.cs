/*
 * Base component for stackable perks. Init marks the perk live, sets one stack and applies its
 * effect, and Increment adds a stack and lets subclasses reapply. Update calls Tick each frame
 * once the perk is initialized.
 */
using Dravirel.Item;
using UnityEngine;


namespace Dravirel.Perks
{
    public class Perk : MonoBehaviour
    {
        public Sprite icon;
        public string id;
        public Rarity rarity;
        public int amount;

        [Header("Intl")]
        public string defaultTitle;
        public string defaultDescription;
       
        public string translationTitleId;
        public string translationDescriptionId;

        [HideInInspector] public bool initialized;

        public virtual void Init()
        {
            initialized = true;

            // Resetting to one stack before OnApplyPerk lets subclasses scale their first effect
            // by amount.
            this.amount = 1;
            this.OnApplyPerk();
        }

        public void Increment()
        {
            amount++;
            OnPerkChange();
        }

        public virtual void Remove()
        {

        }

        public virtual void OnApplyPerk()
        {

        }

        public virtual void OnPerkChange()
        {

        }

        public virtual void Tick()
        {

        }

        void Update()
        {
            if (!initialized) return;
            Tick();
        }
    }
}
