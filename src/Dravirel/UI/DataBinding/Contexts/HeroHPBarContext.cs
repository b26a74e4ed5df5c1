/*
 * Data-binding context that exposes the hero's current and maximum health and mana as bindable
 * integers for the HP bar view.
 */
using TordeVel.DataBinding;
using UnityEngine;

namespace Dravirel.UI.DataBinding.Contexts
{
    public class HeroHPBarContext : Context
    {
        public BindProperty<int> currentHp = new BindProperty<int>();
        public BindProperty<int> currentMana = new BindProperty<int>();
        public BindProperty<int> maxHp = new BindProperty<int>();
        public BindProperty<int> maxMana = new BindProperty<int>();
    }
}
