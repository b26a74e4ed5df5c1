/*
 * ScriptableObject asset, created from the Combat/New Buff menu, that defines one buff: its ID,
 * under which GlobalBuffManager stores it, plus its icon, effects, display flags and text.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dravirel.Buff.Scriptable
{
    [CreateAssetMenu(fileName = "new Buff", menuName = "Combat/New Buff")]
    public class Buff : ScriptableObject
    {
        [Header("Info")]
        public string ID;
        public Sprite icon;
        public GameObject FXPrefab;
        public float FXTime = 0.5f;
        public bool invisible;
        public bool oneShoot;
        public float duration;
        public bool single = true;
        public bool isMalefic;
        public bool doNotRenew;

        public BuffType type;

        public bool syncOnNetwork;

        public bool shapeChild;

        [Header("Icon")]
        public bool showInHead = true;

        public bool isPowerUP;

        public bool asymmetric;

        [Header("Internationalization")]
        public string IntlKey;
        public string defaultTitle = "";
        public string defaultDescription = "";

        /// <summary>
        /// Each entry is stored as a base Effect, and its type field picks the subclass that
        /// EffectFactory.Create builds.
        /// </summary>
        [Header("Effects")]
        public List<Effect> effects = new List<Effect>();
    }
}
