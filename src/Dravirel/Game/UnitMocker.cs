/*
 * Publishes the Unit on this object as AccessUtility.MockUnit when it awakes.
 */
using Dravirel.Singletons;
using UnityEngine;

namespace Dravirel.Game
{
    public class UnitMocker : MonoBehaviour
    {
        private void Awake()
        {
            AccessUtility.MockUnit = GetComponent<Unit>();
        }
    }
}
