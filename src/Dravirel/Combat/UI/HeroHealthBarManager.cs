/*
 * Feeds the local player's unit health and mana to the screen bars tagged PlayerHealthBar and
 * PlayerManaBar. Only the owning client sets _unit, so on other clients Update returns at once.
 * For the owner, Update polls the unit each frame and pushes only changed whole values.
 */
using Photon.Pun;
using UnityEngine;

namespace Dravirel.Combat.UI
{
    public class HeroHealthBarManager : MonoBehaviour
    {
        GameObject _instance;

        HeroHealthBar _healthBar;
        HeroHealthBar _manaBar;
        Unit _unit;
        PhotonView _photonView;

        private int buffer;
        private int manaBuffer;

        private void Start()
        {
            _photonView = PhotonView.Get(this);

            if (_photonView.IsMine)
            {
                _unit = GetComponent<Unit>();

                InitHPBar();
            }
        }

        private void Update()
        {
            if (_unit == null)
                return;

            if (_healthBar == null)
            {
                InitHPBar();
            }

            // Values are truncated to ints and buffer starts at 0, so the first nonzero health is
            // pushed and changes of under one point are not.
            int hp = (int)this._unit.currentHp;

            if (hp != buffer)
            {
                _healthBar.ChangeHP(hp);
                buffer = hp;
            }

            int mana = (int)this._unit.currentMana;

            if (mana != manaBuffer)
            {
                _manaBar.ChangeHP(mana);
                manaBuffer = mana;
            }
        }

        void InitHPBar()
        {
            _instance = GameObject.FindGameObjectWithTag("PlayerHealthBar");
            GameObject bar = GameObject.FindGameObjectWithTag("PlayerManaBar");

            _healthBar = _instance.GetComponent<HeroHealthBar>();
            _manaBar = bar.GetComponent<HeroHealthBar>();

            // SetHP makes each bar's maximum the unit's current value at that moment.
            _healthBar.SetHP(_unit.currentHp);
            _manaBar.SetHP(_unit.currentMana);
        }

        public void UpdateHP()
        {
            _healthBar.SetHP(_unit.currentHp);
            _healthBar.ResetBar();
        }
    }
}
