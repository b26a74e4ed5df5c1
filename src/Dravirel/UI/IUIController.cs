/*
 * Declares opening a UI for a chunk entity identity, closing it, and a settable Opened flag.
 */
using Mirror;
using Dravirel.World.Entities;
using UnityEngine;

namespace Dravirel.UI
{
    public interface IUIController
    {
        bool Opened { get; set; }
        void Open(ChunkEntityIdentity identity);
        void Close();
    }
}
