/*
 * Base ScriptableObject for buff assets. It holds the id and display data that timed subclasses
 * copy into BuffInfo, with empty virtual Use and Remove for subclasses to override.
 */
using Dravirel.RPG;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Dravirel.Data
{
    [CreateAssetMenu(fileName = "new BaseBuff", menuName = "Buffs/Do not create this", order = 0)]
    public class BaseBuff : ScriptableObject, IUsable
    {
        public string id;
        public Sprite icon;
        public string translationId;
        public string defaultTitle;
        public string defaultDescription;

        public virtual void Use()
        {

        }

        public virtual void Remove()
        {
        }
    }
}
