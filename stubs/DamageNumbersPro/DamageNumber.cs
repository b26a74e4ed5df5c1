// Stand-in for Damage Numbers Pro: src/ only imports its namespace (MONPlayerLoad.cs); a damage number keeps its value.
using UnityEngine;

namespace DamageNumbersPro
{
    public class DamageNumber : MonoBehaviour
    {
        public float number;
    }
}
