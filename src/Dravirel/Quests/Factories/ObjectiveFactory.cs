/*
 * Builds a CollectItemObjective for the item and count, then sets its title by objective type.
 * CollectItem and CraftItem differ only in the localized verb. Any other type returns the
 * objective with no title set.
 */
using UnityEngine;
using Dravirel.Quests.Scriptable;
using TordeVel.Internationalization;

namespace Dravirel.Quests.Factories
{
    public class ObjectiveFactory
    {
        public static IObjective Create(Objective data)
        {
            CollectItemObjective objective = new CollectItemObjective(data.item, data.howMany);

            switch (data.Type)
            {
                case ObjectiveType.CollectItem:
                    {
                        // The ?? fallback covers only a null verb lookup. Example: howMany 3 with
                        // no "collect" string gives "Collect 3 " followed by the localized item
                        // name.
                        objective.Title = $"{InternationalizationManager.GetString("collect") ?? "Collect"} {data.howMany} {InternationalizationManager.GetString(data.item.key)}";
                        break;
                    }

                case ObjectiveType.CraftItem:
                    {
                        objective.Title = $"{InternationalizationManager.GetString("construct") ?? "Construct"} {data.howMany} {InternationalizationManager.GetString(data.item.key)}";
                        break;
                    }
            }

            return objective;
        }
    }
}
