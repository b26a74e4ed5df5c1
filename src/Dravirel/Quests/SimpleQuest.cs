/*
 * Runs a quest at runtime as a list of IObjective instances, each paired by index with an
 * ObjectiveUI whose title and progress text Check refreshes. Once the quest is concluded, Check
 * does nothing. Conclude concludes every objective, adds each item reward to the player inventory
 * and pays the money reward. Cancel cancels every objective and grants nothing.
 */
using System.Collections.Generic;
using Dravirel.Item;
using Dravirel.Item.UI;
using Dravirel.Singletons;
using TMPro;
using UnityEngine;

namespace Dravirel.Quests
{
    public class SimpleQuest : IQuest
    {
        public string Title { get; set; }
        public List<ObjectiveUI> ObjectivesUI { get; set; }
        public List<QuestLootReward> ItemsReward { get; set; }
        public List<IObjective> Objectives { get; set; }
        public int monetaryReward { get; set; }
        public bool Finished { get; set; }

        public bool concluded;

        public SimpleQuest(int monetaryReward)
        {
            this.monetaryReward = monetaryReward;
            ItemsReward =  new List<QuestLootReward>();
            Objectives = new List<IObjective>();
            ObjectivesUI = new List<ObjectiveUI>();
        }

        public void Check()
        {
            if(concluded) return;
            for (int i = 0; i < Objectives.Count; i++)
            {
                IObjective o = Objectives[i];
                o.Check();
                // ObjectivesUI needs at least as many entries as Objectives, because it is read
                // with the same index i.
                ObjectiveUI oUI = ObjectivesUI[i];
                oUI.title.text = o.Title;
                oUI.description.text = o.StatsToString();
            }

            // Finished ends as true only if every objective reports finished, and the loop stops
            // at the first unfinished one. With no objectives, Finished keeps its earlier value.
            foreach (var o in Objectives)
            {
                Finished = o.Finished;
                if(!Finished) return;
            }
        }

        public void Conclude()
        {
            foreach (var o in Objectives)
            {
                o.Conclude();
            }

            foreach (var itemReward in ItemsReward)
            {
                Item.Scriptable.Item item = itemReward.item;
                // The unsigned reward amount is cast to int for the inventory call.
                PlayerManager.inventory.Add(new ItemEntity(item), (int)itemReward.amount);
            }

            PlayerManager.wallet.AddMoney(this.monetaryReward);

            concluded = true;
        }

        public void Cancel()
        {
            foreach (var o in Objectives)
            {
                o.Cancel();
            }

            concluded = true;
        }

        public string ToString()
        {
            string str = " ";
            foreach (var o in Objectives)
            {
                str += o.ToString();
            }
            return str;
        }

       
    }
}
