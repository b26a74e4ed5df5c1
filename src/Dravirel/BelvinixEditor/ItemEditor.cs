/*
 * Declares ItemEditor, a class with no members, alongside imports of the item, data and inspector
 * namespaces.
 */
using Dravirel.Data;
using Dravirel.Helpers;
using Dravirel.Item;
using Dravirel.Item.Scriptable;
using Dravirel.BelvinixEditor.Models;
using Dravirel.RPG;
using Sirenix.OdinInspector;
using Sirenix.Utilities;
using UnityEngine;
using Item = Dravirel.BelvinixEditor.Models.Item;

namespace Dravirel.BelvinixEditor
{
    public class ItemEditor
    {

    }
}
