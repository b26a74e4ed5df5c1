/*
 * Turns a Quest asset into a SimpleQuest with its money reward, its title and its loot items
 * appended. Each objective is built by ObjectiveFactory in the asset's order. Quest types other
 * than Simple produce null.
 */
using System.Collections.Generic;
using UnityEngine;
using Dravirel.Quests.Scriptable;

namespace Dravirel.Quests.Factories
{
    public class QuestFactory
    {
        public static IQuest CreateObject(Quest data)
        {
            switch (data.type)
            {
                case QuestType.Simple:
                    SimpleQuest quest = new SimpleQuest(data.monetaryReward);

                    quest.Title = data.title;
                    quest.ItemsReward.AddRange(data.lootReward);

                    foreach (Objective objective in data.objectives)
                    {
                        // Create a new objective by using ObjectiveFactory 
                        quest.Objectives.Add(ObjectiveFactory.Create(objective));
                    }

                    return quest;
            }

            return null;
        }
    }
}
