/*
 * Asset, created from the UI/CursorDatabase menu, that holds a normal cursor texture and a
 * dragging cursor texture.
 */
using Dravirel.UI;
using UnityEngine;

namespace Dravirel.UI
{
    [CreateAssetMenu(fileName = "CursorDatabase", menuName = "UI/CursorDatabase")]
    public class CursorDatabase : ScriptableObject
    {
        public Texture2D normal;
        public Texture2D dragging;
    }
}
