/*
 * Groups every live relic of one type held by the player; the stack count is the list length, and
 * ToRelicState packs that count with the type into a RelicState.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dravirel.Relics
{
    [System.Serializable]
    public class RelicInstance
    {
        public Sprite icon;
        public RelicType type;
        public int Amount { get { return relics.Count; } }
        public List<Relic> relics;

        public RelicInstance(RelicType type, Relic relic, Sprite icon)
        {
            this.type = type;
            this.icon = icon;
            relics = new List<Relic>();
            relics.Add(relic);
        }

        public RelicState ToRelicState()
        {
            return new RelicState()
            {
                amount = Amount,
                id = type
            };
        }
    }
}
