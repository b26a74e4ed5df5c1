/*
 * Runs a fixed sequence of tutorial quests and saves progress per world with ES3. Start queues one
 * quest object per Quest asset and points the save settings at "Tutorial.es3" in the persistent
 * data path. Init, called from outside, waits 8 seconds; DelayedUnit then loads the TutorialState
 * stored under networkWorld.id, decides whether the tutorial is active, skips to the saved quest
 * and shows its objectives. While init is true, Update checks the head quest each frame and on
 * completion moves to the next one. Save writes the same three fields back under the same key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Dravirel.Quests.Factories;
using Dravirel.Quests.Scriptable;
using TordeVel.Internationalization;
using Dravirel.DefinitiveNetwork;
using UnityEngine;
using UnityEngine.UI;
using Dravirel.Singletons;

namespace Dravirel.Quests.Misc
{
    public class TutorialChain : MonoBehaviour
    {
        public bool concluded;
        public NetworkWorld networkWorld;


        public bool init;
        public string currentQuestName;

        public IQuest cQuest;

        ES3Settings _settings;

        public int currentQuest;

        [Header("Missions UI")]
        public GameObject tutorialUI;

        public GameObject objective;

        private List<GameObject> loadedObjectivesUI = new List<GameObject>();

        public List<Quest> quests = new List<Quest>();

        public Queue<IQuest> concreteQuests = new Queue<IQuest>();

        public void Awake()
        {
            AccessUtility.tutorial = this;
        }


        public void Start()
        {
            foreach(Quest quest in quests)
            {
                concreteQuests.Enqueue(QuestFactory.CreateObject(quest));
            }

            _settings = new ES3Settings();
            _settings.directory = ES3.Directory.PersistentDataPath;
            _settings.path = $"Tutorial.es3";

        }

        public void Init()
        {
            // Start must have run first, because DelayedUnit needs the filled queue and the save
            // settings.
            Invoke("DelayedUnit", 8f);
        }

        public void DelayedUnit()
        {
            TutorialState data = ES3.Load(networkWorld.id, new TutorialState(), _settings);
            concluded = data.concluded;

            // A save that was never started begins the tutorial only before day 2. Example:
            // daysPassed 1 gives init true, daysPassed 3 leaves it false. A save already started
            // continues, and a concluded save always turns it off.
            if (!data.init)
            {
                if (AccessUtility.dayCounter.daysPassed < 2 && !data.concluded)
                {
                    init = true;
                }
            }
            else
            {
                init = true;
            }

            if (concluded)
            {
                init = false;
            }

            if (init)
            {
                // Example: a saved currentQuest of 2 drops two quests, so the third becomes
                // current.
                for(int i = 0; i < data.currentQuest; i++)
                {
                    concreteQuests.Dequeue();
                }

                // First() only peeks, so the queue head always stays the current quest until
                // Update dequeues it.
                cQuest = concreteQuests.First();
                currentQuestName = cQuest.Title;
                currentQuest = data.currentQuest;
                LoadUI(cQuest);
            }
        }

        public void Save()
        {
            TutorialState data = new TutorialState()
            {
                concluded = concluded,
                currentQuest = currentQuest,
                init = init
            };

            ES3.Save(networkWorld.id, data, _settings);
        }

        public void LoadUI(IQuest quest)
        {           
            // The previous quest's rows are destroyed before new ones are built, so the panel
            // shows only the current quest's objectives.
            foreach(GameObject gm in loadedObjectivesUI)
            Destroy(gm);

            loadedObjectivesUI.Clear();

            foreach (IObjective objective in quest.Objectives)
            {
                GameObject gm = Instantiate(this.objective, tutorialUI.transform);
                loadedObjectivesUI.Add(gm);

                ObjectiveUI ui = gm.GetComponent<ObjectiveUI>();
                // Rows are appended to the quest's ObjectivesUI in the same order as its
                // objectives; the list is not cleared first.
                quest.ObjectivesUI.Add(ui);
            }

            // Forces the layout to rebuild now, so the new rows are positioned in this frame.
            LayoutRebuilder.ForceRebuildLayoutImmediate(tutorialUI.transform as RectTransform);
        }

        public void Update()
        {
            // The panel is shown only while the tutorial is active, including on the frame it
            // concludes.
            tutorialUI.SetActive(init);

            if (!init)
                return;

            cQuest.Check();

            if (cQuest.Finished)
            {
                cQuest.Conclude();

                try
                {
                    // Removes the finished quest from the head. Queue.Dequeue throws on an empty
                    // queue, and the catch treats that as the end of the tutorial.
                    concreteQuests.Dequeue();
                }
                catch(Exception)
                {
                    concluded = true;
                    init = false;
                }

                if (concreteQuests.Count == 0)
                {
                    concluded = true;
                    init = false;
                    return;
                }

                cQuest = concreteQuests.First();
                currentQuestName = cQuest.Title;
                // currentQuest counts the quests removed from the queue, which matches the skip
                // loop in DelayedUnit when progress is loaded.
                currentQuest += 1;
                LoadUI(cQuest);
            }
        }
    }
}
