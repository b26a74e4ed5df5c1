/*
 * Shows reminder objects for unspent talent and perk points and for a finished quest. Start runs a
 * coroutine that shows each points reminder once its manager singleton exists and has points, and
 * subscribes to messages that show the reminders later; OnDestroy removes the same four
 * subscriptions. Update only hides: a points reminder disappears once its count drops to zero or
 * below, while showing is left to the coroutine and the messages.
 */
using System.Collections.Generic;
using System.Linq;
using com.ootii.Messages;
using MEC;
using Dravirel.Perks;
using Dravirel.RPG.Talents;
using UnityEngine;

namespace Dravirel.UI.Controllers
{
    public class UIController_Points : MonoBehaviour
    {
        #region Properties
        public GameObject talentPoints;
        public GameObject perksPoints;
        public GameObject questDone;
        #endregion
        #region Lifecycle
        public void Start()
        {
            Timing.RunCoroutine(Load());
            // Handlers match the dispatcher's IMessage signature; no handler reads the message, so
            // internal calls pass null.
            MessageDispatcher.AddListener("LevelUp", ShowBoth);
            MessageDispatcher.AddListener("ResetTalents", ShowTalents);
            MessageDispatcher.AddListener("ResetPerks", ShowPerks);
            MessageDispatcher.AddListener("QuestDone", ShowQuests);
        }

        private void OnDestroy()
        {
            MessageDispatcher.RemoveListener("LevelUp", ShowBoth);
            MessageDispatcher.RemoveListener("ResetTalents", ShowTalents);
            MessageDispatcher.RemoveListener("ResetPerks", ShowPerks);
            MessageDispatcher.RemoveListener("QuestDone", ShowQuests);
        }
        #endregion
        #region Methods

        private IEnumerator<float> Load()
        {
            while (TalentManager.Instance == null)
            {
                yield return 0f;
            }
            if(TalentManager.Instance.currentPoints > 0)
                ShowTalents(null);

            // Perks are checked only after TalentManager exists, so a late TalentManager also
            // delays the perk reminder.
            while (PerkDatabase.Instance == null)
            {
                yield return 0f;
            }
            if(PerkDatabase.Instance.currentPoints > 0)
                ShowPerks(null);
        }
        
        public void ShowBoth(IMessage rmessage)
        {
            ShowTalents(null);
            ShowPerks(null);
        }
        #endregion
        #region Loops

        private void Update()
        {
            // Hiding waits until both singletons exist.
            if (TalentManager.Instance == null || PerkDatabase.Instance == null) return;
            if (TalentManager.Instance.currentPoints <= 0)
            {
                HideTalents();
            }

            if (PerkDatabase.Instance.currentPoints <= 0)
            {
                HidePerks();
            }
        }
        #endregion
        #region Messages

        private void ShowTalents(IMessage rmessage)
        {
            talentPoints.SetActive(true);
        }
        
        public void HideTalents()
        {
            talentPoints.SetActive(false);
        }
        
        private void ShowPerks(IMessage rmessage)
        {
            perksPoints.SetActive(true);
        }
        
        public void HidePerks()
        {
            perksPoints.SetActive(false);
        }
        #endregion
        #region Quest
        private void ShowQuests(IMessage rmessage)
        {
            questDone.SetActive(true);
        }

        public void HideQuests()
        {
            questDone.SetActive(false);
        }
        
        public void GoToQuest()
        {
            // Preselects the first finished quest, or nothing when none is done, before opening
            // the quest menu.
            UIController_Quest.Instance.selected.select = UIController_Quest.Instance.quests.FirstOrDefault(q => q.quest.isDone)?.gameObject;
            UI.Navigation.GameMenusController.Instance.Enable("quest");
        }
        #endregion
    }
}
