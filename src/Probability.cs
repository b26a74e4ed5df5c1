using UnityEngine;
using Random = UnityEngine.Random;

/*
	This Class helps to calculate probability of a given parameters
*/

public static class Probability
{
  /*
    Execute action by parameter percentage (0 - 100)
  */
  public static bool GiveMe(float percentage)
  {
	  // 100 or more always succeeds; 0 or less can still rarely pass, because the check uses <=.
	  if (percentage >= 100) return true;
	  else
	  {
		  if (Random.Range(0f, 100f) <= percentage)
		  {
			  return true;
		  }
	  }

	  return false;
  }
}
