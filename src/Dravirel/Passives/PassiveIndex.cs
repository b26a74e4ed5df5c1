/*
 * Scene singleton, assigned in Awake, that lists passive prefabs by string id; WeaponHitPassive
 * looks up its prefab here under "weaponhit".
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dravirel.Passives {
    public class PassiveIndex : MonoBehaviour {
        public static PassiveIndex Instance;

        public List<PassiveRegister> passives = new List<PassiveRegister>();

        void Awake() {
            Instance = this;
        }
    }

    [System.Serializable]
    public class PassiveRegister {

        public string id;

        public GameObject prefab;
    }
}
