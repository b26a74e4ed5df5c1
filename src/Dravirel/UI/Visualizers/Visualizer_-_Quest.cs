/*
 * Shows one quest row and refreshes its localized title, rewards marker and followed marker every
 * frame from the assigned QuestState. Selection, the follow toggle and reward claiming all act on
 * that same state.
 */
using TordeVel.Internationalization;
using Dravirel.Framework;
using Project.Framework.Quest;
using Dravirel.UI.Controllers;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Dravirel.UI.Visualizers{
    public class UIQuestEvent : UnityEvent<QuestState> { }
    
    public class Visualizer_Quest : MonoBehaviour {
        public UIQuestEvent OnSelected = new UIQuestEvent();
        public QuestState quest;
        public TextMeshProUGUI name;
        public GameObject rewards;
        public GameObject followed;

        void Update() {
            // Uses defaultTitle when translationId has no localized string.
            name.text = InternationalizationManager.GetString(quest.translationId, 0, quest.defaultTitle);
            rewards.SetActive(quest.isDone);
            followed.SetActive(quest.show);
        }

        public void OnSelectInvoker() => OnSelected.Invoke(quest);

        /// <summary>
        /// Toggles whether the quest is followed instead of removing anything, and the marker
        /// follows on the next Update.
        /// </summary>
        public void Remove() => quest.show = !quest.show;

        /// <summary>
        /// The reward logic lives in the quest UI controller singleton.
        /// </summary>
        public void GiveRewards() => UIController_Quest.Instance.GiveRewards(quest);
    }
}
