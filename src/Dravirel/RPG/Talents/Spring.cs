/*
 * Holds a counter that Increase raises up to counterLimit and Consume resets to zero; Awake stores
 * the instance in the static Instance field.
 */
using UnityEngine;

namespace Dravirel.RPG.Talents
{
    public class Spring : Talent
    {
        public static Spring Instance;
        public int counter;
        [Header("Maximized")][Space(5f)]
        public float hpBaseDamagePercentage = 5f;

        public int counterLimit = 4;

        public Sprite Icon => icon;

        void Awake()
        {
            Instance = this;
        }
    
        public override void Init(Dravirel.MONNetwork.Core.NoyahID noyahID)
        {
            base.Init(noyahID);
        }
        
        
        public override void Update()
        {
            base.Update();
            if(!init) return;
        }

        public void Increase()
        {
            // Once counterLimit is reached the counter stays there; with the default limit it
            // stays at 4 after any number of further calls.
            if (counter < counterLimit)
                counter ++;
        }

        public void Consume() => counter = 0;
    }
}
