/*
 * Per-room lighting asset with three colour sets, for the character, parallax and ground lights.
 * Each set has day, night and rain target colours plus an intensity, and RoomColorManager tweens
 * its lights toward these targets.
 */
using UnityEngine;

namespace Dravirel.DayCycle
{
    [System.Serializable]
    public class RoomColorData
    {
        public Color current;
        public Color day = Color.yellow;
        public Color night = Color.blue;
        public Color rain = Color.blue;
        public float intensity = 1;
    }

    [CreateAssetMenu(fileName = "new RoomColor", menuName = "new RoomColor", order = 0)]
    public class RoomColor : ScriptableObject
    {
        public RoomColorData character;
        public RoomColorData parallax;
        public RoomColorData ground;
    }
}
