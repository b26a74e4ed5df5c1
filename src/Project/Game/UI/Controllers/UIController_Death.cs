/*
 * Shows the death screen. Start waits for Health.Instance and hooks SnapshotData to its OnDeath
 * event, and each death copies the held relics and the wallet total and starts Run. Run opens the
 * death menu, fills the money and relic labels and fades the panel in. It then tweens the money
 * counters down to 85 percent of the total and the relic counters up from zero, playing a tick
 * sound as values change. After the tweens it clears the player's relics.
 */
using Dravirel.Economy;
using Dravirel.Relics;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using Dravirel.UI.Controllers;
using Dravirel.RPG;
using Dravirel.UI.Navigation;

namespace Project.Game.UI.Controllers
{
    public class UIController_Death : MonoBehaviour
    {
        public List<TextMeshProUGUI> textRelics = new List<TextMeshProUGUI>();
        public List<TextMeshProUGUI> textMoney = new List<TextMeshProUGUI>();
        public CanvasGroup canvasGroup;
        public float fadeInDuration = 3.0f;
        public float maxItemsDuration = 1.0f;
        public AudioSource source;
        private List<RelicInstance> relics = new List<RelicInstance>(); 
        private int totalMoney;

        IEnumerator Start()
        {
            yield return new WaitUntil(() => Health.Instance != null);
            Health.Instance.OnDeath += SnapshotData;

            DOTween.Init();
        }

        private void SnapshotData(float normalized, float amount, float max, float normalizedshell)
        {
            // The relics are copied before RemoveRelics clears them at the end of Run. The list is
            // cleared first, so a second death counts only the relics held at that death.
            relics.Clear();
            relics.AddRange(Relics.Instance.relics);
            totalMoney = Wallet.Instance.money;
            StartCoroutine(Run());
        }

        public IEnumerator Run()
        {
            GameMenusController.Instance.Enable("death");

            // textMoney needs a label for each value MoneySplitter returns. moneyLost is the split
            // of 85 percent, truncated, so 1000 gives 850. Each money tween runs from money[i] to
            // moneyLost[i], so the two arrays are used index for index.
            int[] money = MoneySplitter.Split(totalMoney);
            int[] moneyLost = MoneySplitter.Split((int)(totalMoney * 0.85f));


            for (int i = 0; i < money.Length; i++)
            {
                textMoney[i].text = "" + money[i];
            }

            // Six slots in the order HP, mana, attack, magic attack, armor and magic armor.
            // textRelics needs six labels, and relic types outside these are not counted.
            int[] relicLost = new int[6];

            foreach (var relic in relics)
            {
                switch (relic.type)
                {
                    case RelicType.IncreaseHP:
                        relicLost[0]++;
                        break;
                    case RelicType.IncreaseMana:
                        relicLost[1]++;
                        break;
                    case RelicType.IncreaseAttack:
                        relicLost[2]++;
                        break;
                    case RelicType.IncreaseMagicAttack:
                        relicLost[3]++;
                        break;
                    case RelicType.IncreaseArmor:
                        relicLost[4]++;
                        break;
                    case RelicType.IncreaseMagicArmor:
                        relicLost[5]++;
                        break;
                }
            }

            for (int i = 0; i < relicLost.Length; i++)
            {
                textRelics[i].text = "" + relicLost[i];
            }

            // The panel starts transparent and fades in over fadeInDuration with an InExpo ease
            // before any counter moves.
            canvasGroup.alpha = 0;

            yield return canvasGroup.DOFade(1, fadeInDuration).SetEase(Ease.InExpo).WaitForCompletion();
            

            #region TWEEN

            Tween[] relicTweens = new Tween[6];
            // relicTweenDone is set when any relic tween finishes, not when all of them do, and
            // moneyTweenDone works the same way for money. The wait below therefore ends after the
            // first of each completes. Since every tween has the same duration, they finish at about
            // the same time.
            bool relicTweenDone = false;

            int[] counter = new int[6];
            int[] relicBuffer = new int[6];
            for (int i = 0; i < relicLost.Length; i++)
            {
                int aux = i;
                // Each relic counter runs from 0 to its count over maxItemsDuration and is shown
                // with a minus sign, so 3 HP relics read -1, -2, -3. aux copies i so each closure
                // keeps its own slot.
                relicTweens[i] = DOTween.To(() => counter[aux], x => counter[aux] = x, relicLost[i], maxItemsDuration).SetEase(Ease.OutQuint).OnComplete(() => { relicTweens[aux].Kill(); relicTweens[aux] = null; relicTweenDone = true; }).OnUpdate(() =>
                 {
                     textRelics[aux].text = "-"+counter[aux];
                     // The sound starts only when the source is idle and the shown value changed
                     // since the last update, so updates at an unchanged value stay quiet.
                     if (!source.isPlaying && relicBuffer[aux] != counter[aux])
                     {
                         source.Play();
                     }
                     relicBuffer[aux] = counter[aux];
                 });
            }

            // Sized for three, so moneyLost must have no more than three entries.
            Tween[] moneyTweens = new Tween[3];
            bool moneyTweenDone = false;

            int[] moneyBuffer = new int[3];
            for (int i = 0; i < moneyLost.Length; i++)
            {
                int aux = i;
                // The tween writes into money itself, so after Run the array holds the reduced
                // split.
                moneyTweens[i] = DOTween.To(() => money[aux], x => money[aux] = x, moneyLost[i], maxItemsDuration).SetEase(Ease.OutQuint).OnComplete(() => { moneyTweens[aux].Kill(); moneyTweens[aux] = null; moneyTweenDone = true;}).OnUpdate(() => { 
                    textMoney[aux].text = money[aux].ToString();
                    if (!source.isPlaying && moneyBuffer[aux] != money[aux])
                    {
                        source.Play();
                    }
                    moneyBuffer[aux] = money[aux];
                });
            }

            
            yield return new WaitUntil(() => relicTweenDone && moneyTweenDone);

            #endregion

            // Relics are cleared only after the counting animation ends, and the wallet is not
            // changed here.
            Relics.Instance.RemoveRelics();
        }
    }
}
