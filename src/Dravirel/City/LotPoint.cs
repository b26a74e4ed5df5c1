/*
 * Marks a scene point with a string id that must be unique.
 */
using UnityEngine;

namespace Dravirel.City
{
    public class LotPoint : MonoBehaviour
    {
        [Header("ID must be unique")] public string id;
    }
}
