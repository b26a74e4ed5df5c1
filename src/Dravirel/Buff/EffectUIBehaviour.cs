/*
 * Keeps a UI container of icons in step with one Unit's buffs, checked every frame. Each frame it
 * refreshes or destroys the existing UIEffect children and can write stack counts. When the child
 * count differs from the buff count, it instantiates buffPrefab for buffs whose data ID has no
 * icon yet. The unit comes from ChangeFocus, or from PlayerManager.unit when playerBuffs is set.
 */
using UnityEngine;
using Dravirel.Singletons;

namespace Dravirel.Buff
{
    using Time = UnityEngine.Time;
    public class EffectUIBehaviour : MonoBehaviour
    {
        public GameObject buffPrefab;
        public bool playerBuffs;
        public bool powerUps;

        private Unit unit;
        private bool inHead = false;
        /// <summary>
        /// Switching units needs no clearing step: on the next Update, icons whose buff is not in
        /// the new unit's list are destroyed and missing ones are built.
        /// </summary>
        public void ChangeFocus(Unit unit)
        {
            this.unit = unit;
            inHead = true;
        }

        private void Update()
        {
            // With no focused unit, only a player-bound panel can pick one up; otherwise the whole
            // frame is skipped.
            if (unit == null)
            {
                if (playerBuffs && PlayerManager.unit != null)
                {
                    unit = PlayerManager.unit;
                }
                else
                {
                    return;
                }
            }

            foreach (Transform child in transform)
            {
                UIEffect e = child.GetComponent<UIEffect>();
                if (unit.buffs.Contains(e.buff))
                {
                    if(e.time != null)e.time.text = ConvertTime(e.buff.expireDate - Time.time);
                }
                else
                {
                    // Unity defers Destroy to the end of the frame, so the loops below in this
                    // same Update still walk this child.
                    Destroy(e.gameObject);
                }
            }

            if(powerUps)
            {
                foreach (Transform child in transform)
                {
                    UIEffect e = child.GetComponent<UIEffect>();
                    // Counts the buffs that share this icon's data ID; icons are created once per
                    // ID, so three copies of one buff show "3" on a single icon.
                    int count = 0;
                    foreach (Buff b in unit.buffs)
                    {
                        if(e.buff.data.ID == b.data.ID) count++;
                    }
                    e.counter.text = "" + count;
                }
            }


            if (transform.childCount != unit.buffs.Count)
            {
                foreach (Buff e in unit.buffs)
                {
                    bool jaTem = false;
                    int slot = 0;
                    foreach (Transform child in transform)
                    {
                        if (child.GetComponent<UIEffect>().buff.data.ID == e.data.ID)
                        {
                            jaTem = true;
                            break;
                        }
                        slot++;
                    }


                    if (!jaTem)
                    {
                        if(powerUps)
                        {
                            // In power-up mode only isPowerUP buffs get an icon, whatever their
                            // duration.
                            if(e.data.isPowerUP) 
                            {
                                GameObject bP = Instantiate(buffPrefab, gameObject.transform, false);
                                bP.GetComponent<UIEffect>().Build(e, ConvertTime(e.expireDate - Time.time), true);
                            }
                        }
                        else if (e.data.duration < 9999)
                        {
                            // Outside power-up mode, buffs whose data duration is 9999 or more get
                            // no icon.
                            GameObject bP = Instantiate(buffPrefab, gameObject.transform, false);
                            bP.GetComponent<UIEffect>().Build(e, ConvertTime(e.expireDate - Time.time), false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Truncates toward zero: 59.9 gives "59s", exactly 60 still gives "60s", and 125.7 becomes
        /// 125 / 60 = "2m"; a remainder of -0.5 after expiry shows "0s".
        /// </summary>
        public string ConvertTime(float time)
        {
            string convertedTime = "s";
            int calc = (int)time;
            if (time > 60f)
            {
                convertedTime = "m";
                calc = (int)time / 60;
            }
            return calc + convertedTime;
        }
    }
}
