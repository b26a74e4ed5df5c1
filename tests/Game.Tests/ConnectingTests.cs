/*
 * Opens a world and, from the callback World.Open runs for the hero, finds the Connecting view;
 * the view must exist but be inactive, and so must its Disconnect child.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>MONWorld's connecting view while the session starts.</summary>
    public class ConnectingTests
    {
        [Fact]
        public void J3_TheConnectingViewHidesOnceTheHerosStatsHaveLoaded()
        {
            GameObject view = null;
            World.Open(hero: _ => view = GameObject.Find("Canvas/Connecting"));
            Assert.NotNull(view);
            Assert.False(view.activeSelf);
            Assert.False(view.transform.Find("Disconnect").gameObject.activeSelf);
        }
    }
}
