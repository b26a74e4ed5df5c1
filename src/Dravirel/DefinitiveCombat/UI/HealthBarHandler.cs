/*
 * Creates an on-screen health bar for a unit and copies the unit's current and maximum HP into it
 * every LateUpdate. The bar prefab is chosen by barType and placed under the in-game canvas. The
 * bar is destroyed when the unit is gone, or when it has died as a non-NPC that has a despawner.
 */
using UnityEngine;
using Dravirel.Singletons;
using Dravirel.Combat.UI;
using QFSW.QC;

namespace Dravirel.DefinitiveCombat.UI
{

    public class HealthBarHandler : MonoBehaviour
    {

        private Unit _unit;
        public HPBarTypes barType = HPBarTypes.HPAlly;
        public Transform point;

        private Bar _bar;

        public void Start()
        {
            _unit = GetComponent<Unit>();
            switch (barType)
            {
                case HPBarTypes.HPAlly:
                    // The HealthBar component is stored as a Bar, so HealthBar is a kind of Bar.
                    _bar = Instantiate(AccessUtility.MistsOfNoyah.HPAlly, AccessUtility.IngameCanvas.transform).GetComponent<HealthBar>();
                    break;
                case HPBarTypes.HPCommon:
                    _bar = Instantiate(AccessUtility.MistsOfNoyah.HPCommon, AccessUtility.IngameCanvas.transform).GetComponent<HealthBar>();
                    break;
            }

            // Any barType other than the two handled leaves _bar null, and LateUpdate then does
            // nothing.
            if (_bar != null)
            {
                _bar.originObject = point.gameObject;
            }
        }

        public void LateUpdate()
        {
            if (_bar == null)
                return;

            // Unity's overloaded equality also treats a destroyed Unit as null, so the bar is
            // removed along with its unit.
            if(_unit == null)
            {
                Destroy(_bar.gameObject);
                return;
            }

            // The locally owned non-NPC unit without a despawner gets no value updates here.
            if (!_unit.shouldHaveDespawner && !_unit.isNpc && _unit.hasAuthority)
            {
                return;
            }

            if(_unit.dead && _unit.shouldHaveDespawner && !_unit.isNpc)
            {
                Destroy(_bar.gameObject);
                return;
            }

            // HP values are truncated to int, so 45.9 is shown as 45.
            _bar.current.Data = (int)_unit.currentHp;
            _bar.max.Data = (int)_unit.hp;
        }
    }
}
