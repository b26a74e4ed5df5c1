using UnityEngine;

namespace Dravirel.City
{
    /// <summary>
    /// The state of the building on a lot, which the lot saves and loads.
    /// </summary>
    public interface ILotState
    {
        BuildingType Type { get; set; }
        void Save();
        void Load(GameObject lot);
    }
}
