using System.Linq;
using Dravirel.Buildings;
using Dravirel.City;
using Dravirel.City.UI;
using Dravirel.Inventory;
using Dravirel.RPG;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class LotTests
    {
        static Lot Lot(string id) => Object.FindObjectsOfType<Lot>().First(l => l.id == id);
        static BuildingHealth Health(Lot lot) => lot.GetComponent<BuildingHealth>();
        static int Count(string id) => PlayerInventory.Instance.items.Where(s => !s.IsEmpty && s.instance.item.ID == id).Sum(s => s.amount);

        /// <summary>The hero in the city, standing on the lot.</summary>
        static Lot StandOn(string id)
        {
            LineReader.Run("Travel city");
            LineReader.Run(":wait 1");
            var lot = Lot(id);
            Stats.Instance.transform.position = lot.transform.position;
            LineReader.Run(":wait 0.2");
            return lot;
        }

        [Fact]
        public void J41_OnALotPOpensTheBuildingWindowAndItsButtonBuildsATower()
        {
            World.Open();
            LineReader.Run("AddItem wood 10");
            var lot = StandOn("lot1");
            Assert.True(LotDetector.Instance.isOnLot);
            Assert.Equal(BuildingType.None, lot.buildingType);

            LineReader.Run(":key P");
            Assert.True(CityActionsUI.Instance.isBuildingUIOpen);
            LineReader.Run(":click Canvas/CityUI/Build/MinorTower");
            LineReader.Run(":wait 0.1");

            Assert.Equal(BuildingType.MinorTower, lot.buildingType);
            Assert.True(lot.minorTower.instance.activeSelf);
            Assert.Equal(1200f, Health(lot).currentHp);
            Assert.False(CityActionsUI.Instance.isBuildingUIOpen);
            // The other lots stay empty.
            Assert.Equal(BuildingType.None, Lot("lot2").buildingType);
        }
    }
}
