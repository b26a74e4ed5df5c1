/*
 * Base class for talents. It holds the level from 0 to 15, the unlock rules and the init flag, and
 * fires OnMaximized whenever the maximized state flips. Init marks the instance as initialized and
 * records the state that Update compares against; the subclasses shown call base.Init and
 * base.Update first. The two protected formatters build the rich-text tooltip lines that subclass
 * ToString methods use, showing current and next-level values.
 */
using TordeVel.Internationalization;
using Dravirel.MONNetwork.Core;
using UnityEngine;
using UnityEngine.Serialization;

namespace Dravirel.RPG.Talents
{
    public class Talent : MonoBehaviour
    {

        public int id = 1;
        [Range(0, 15)] 
        public int currentLevel;

        /// <summary>
        /// Last Maximized value seen; Update fires OnMaximized when the current value differs.
        /// </summary>
        private bool buffer;
        
        private NoyahID _noyahID;

        /// <summary>
        /// True only after Init; the network sync methods return early when it is set.
        /// </summary>
        public bool init;
        public string name;
        public int levelNeeded = 1;
        public Sprite icon;

        public Talent talentsNeededToUnlock;
        public bool Maximized => currentLevel > 14;

        public TalentManager talentManager;

        /// <summary>
        /// Available when the player's level is at least levelNeeded and the prerequisite talent,
        /// if one is set, is unlocked, which in turn checks that talent's own prerequisite.
        /// </summary>
        public bool isAvailable => Level.Instance.current >= levelNeeded && (talentsNeededToUnlock == null || talentsNeededToUnlock.isUnlocked);

        /// <summary>
        /// Unlocking also needs at least one learned level.
        /// </summary>
        public bool isUnlocked => isAvailable && (currentLevel > 0);
        public delegate void OnMaximizedHandler();
        public virtual void Init(NoyahID noyahID)
        {
            init = true;
            _noyahID = noyahID;
            // Seeding buffer here means a talent initialized at level 15 does not raise
            // OnMaximized.
            buffer = Maximized;
        }

        public event OnMaximizedHandler OnMaximized;

        public virtual float GetCooldown()
        {
            return 0;
        }

        public virtual void SyncFXOnNetwork(bool isMaximized, bool facingRight)
        {
            if (init) return;
        }

        public virtual void SyncSecondaryFXOnNetwork(bool isMaximized, bool facingRight)
        {
            if (init) return;
        }
        
        public virtual void SyncThirdyFXOnNetwork(bool isMaximized, bool facingRight)
        {
            if (init) return;
        }

        public virtual void Start()
        {
            // The TalentManager is looked up two levels above this object in the hierarchy.
            talentManager = transform.parent.parent.GetComponent<TalentManager>();
        }

        public virtual void Update()
        {
            // Fires both when the talent reaches level 15 and when it leaves it, for example going
            // from 14 to 15 and from 15 to 14.
            if (buffer != Maximized)
            {
                buffer = Maximized;
                OnMaximized?.Invoke();
            }
        }

        public virtual string NormalDescription() => string.Empty; 
        public virtual string MaximizedDescription() => string.Empty; 

        protected string ParameterToString(string id, string def, AnimationCurve curve, ParamType type = ParamType.Normal, string before = "", string after = "", bool isMana = false, bool lastLine = false, bool limitDecimalSpaces = false, string preAmountDisplay = "", bool hasAfter = false, bool addLevelUp = false)
        {
            // Talents pass the mana-cost flag under any of these older names.
            isMana |= lastLine || limitDecimalSpaces || hasAfter || addLevelUp;
            string paramText = string.Empty;

            // A curve whose values at levels 1 and 5 differ by less than 0.01 is treated as
            // constant and produces no line.
            if(Mathf.Abs(curve.Evaluate(1) - curve.Evaluate(5)) < 0.01f) return paramText;
            
            paramText += before;
            
            char param;
            switch (type)
            {
                case ParamType.Normal:
                    param = ' ';
                    break;
                case ParamType.Percentage:
                    param = '%';
                    break;
                case ParamType.Time:
                    param = 's';
                    break;
                default:
                    param = ' ';
                    break;
            }
            // The label comes first, then the current value with its unit sign; the Normal type
            // uses a space as its sign.
            paramText += InternationalizationManager.GetString(id, 0, def) + "<color=#A25646>  " + preAmountDisplay + curve.Evaluate(currentLevel).ToString("0.#") + param + "  </color>";

            // Below level 15 the next level's value follows in green. For mana it turns red when
            // the next cost exceeds maximum mana, for example a next cost of 45 against a Max of
            // 42.
            if (!Maximized)
            {
                string color = "#00B532";
                if (isMana)
                {
                    if(Mana.Instance.Max < curve.Evaluate(currentLevel + 1))
                        color = "#FF0000";
                }

                paramText += $"<color={color}>>  " + curve.Evaluate(currentLevel + 1).ToString("0.#") + param + "</color>";
            }
            
            paramText += after + "\n";

            return paramText;
        }
        
        protected string MaximizedParameterToString(string id, string def, float value, ParamType type, string before = "", string after = "")
        {
            string paramText = string.Empty;
            // Nothing is shown below level 14.
            if(currentLevel < 14) return paramText;
            
            paramText += before;
            
            char param;
            switch (type)
            {
                case ParamType.Normal:
                    param = ' ';
                    break;
                case ParamType.Percentage:
                    param = '%';
                    break;
                case ParamType.Time:
                    param = 's';
                    break;
                case ParamType.Multiplier:
                    param = 'x';
                    break;
                default:
                    param = ' ';
                    break;
            }
            
            // At level 14 the whole line is green as a preview; at 15 only the value is colored.
            if(currentLevel == 14)
                paramText += "<color=#00B532>" + InternationalizationManager.GetString(id, 0, def) + "  " + value.ToString("0.#") + param + "</color>";
            else if(Maximized)
                paramText += InternationalizationManager.GetString(id, 0, def) + "  " + "<color=#A25646>" + value.ToString("0.#") + param + "</color>";
            
            paramText +=  after + "\n";

            return paramText;
        }
    }
}
