/*
 * Plain data record pairing a building id and token with current hp.
 */
namespace Dravirel.Buildings
{
    public class BuildingState
    {
        public string id;
        public string token;
        public float currentHp;
    }
}
