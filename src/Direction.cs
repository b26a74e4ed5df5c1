using UnityEngine;

/*
	This Class is used to label direction
*/

public class Direction
{
  /// <summary>
  /// The values are signs, so they can multiply a horizontal direction.
  /// </summary>
  public enum Dir {
	left = -1,
	center = 0,
    right = 1,
  }
}
