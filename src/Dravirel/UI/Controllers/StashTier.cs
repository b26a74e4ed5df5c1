/*
 * Serializable pairing of a stash GameObject with its UI stacks, so Unity can edit and save both
 * together as one entry.
 */
using MEC;
using Dravirel.Inventory;
using Dravirel.UI.Inventory;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Dravirel.UI.Controllers
{
    using TordeVel.Internationalization;

    [Serializable]
    public class StashTier
    {
        public GameObject stash;
        public List<UIStack> stashStacks = new List<UIStack>();
    }
}
