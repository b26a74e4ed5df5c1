/*
 * Bundles the origin room id, the destination room id and the traveling object for a single
 * travel.
 */
using UnityEngine;

namespace Dravirel.Rooms
{
    public class TravelData
    {
        public string from;
        public string where;
        public GameObject who;

        public TravelData(string from, string @where, GameObject who)
        {
            this.from = from;
            this.where = @where;
            this.who = who;
        }
    }
}
