/*
 * Holds three ladder transforms set in the Inspector, with no behaviour.
 */
using UnityEngine;
namespace Dravirel.Character
{
		public class PXLadder : MonoBehaviour
		{
				public Transform ladderDownPoint;
				public Transform climbUpPoint;
				public Transform climbDownPoint;

		}
}
