/*
 * A concrete UnityEvent with one Recipe argument, so the event type can be serialized and shown in
 * the inspector.
 */
using Project.Framework.Crafting;
using UnityEngine.Events;

namespace Dravirel.UI.Visualizers
{
    public class RecipeEvent : UnityEvent<Recipe>
    {
    }
}
