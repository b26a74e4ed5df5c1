/*
 * One icon in a buff display. Build binds the runtime buff and fills the sprite, timer, counter,
 * title and buff or debuff background from its data. EffectUIBehaviour later updates the time and
 * counter text and checks buff to decide whether the icon stays.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using TordeVel.Internationalization;

namespace Dravirel.Buff
{
    public class UIEffect : MonoBehaviour
    {
        public GameObject BuffBG;
        public GameObject DebuffBG;
        public Image image;
        public TextMeshProUGUI time;
        public TextMeshProUGUI name;
        public TextMeshProUGUI counter;
        public Buff buff;

        public void Build(Buff buff, string timer, bool powerUp)
        {
            this.buff = buff;
            image.sprite = buff.data.icon;
            if (time != null)
            {
                time.text = timer;
            }

            if(counter != null)
            {
                // Starts at one; EffectUIBehaviour overwrites it each frame in power-up mode.
                counter.text = "1";
            }
            
            if (name != null)
            {
                name.text = InternationalizationManager.GetString(buff.data.IntlKey);
                // An empty translation result falls back to defaultTitle.
                if(name.text.Equals(""))name.text = buff.data.defaultTitle;
            }


            // Backgrounds are switched only when both are assigned; if either is missing, both
            // keep their prefab state.
            if(BuffBG != null && DebuffBG != null)
            {
                if(buff.data.isMalefic)
                {
                    DebuffBG.SetActive(true);
                    BuffBG.SetActive(false);
                }
                else
                {
                    DebuffBG.SetActive(false);
                    BuffBG.SetActive(true);
                }
            }
        }
    }
}
