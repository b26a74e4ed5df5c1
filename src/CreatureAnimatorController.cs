/*
 * Declares CreatureStates, which holds enums for movement state and facing direction. It also
 * declares HeroSFXAnim, whose three OnCombo methods each raise the matching UnityEvent and skip an
 * unassigned one.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using Random = UnityEngine.Random;


public class CreatureStates {
	public enum States {
  	idle,
    moving,
    jumping,
    falling
  }

	public enum Dir {
		right, left
	}
}


public class HeroSFXAnim : MonoBehaviour
{
	public UnityEvent _OnCombo1;
	public UnityEvent _OnCombo2;
	public UnityEvent _OnCombo3;

	public void OnCombo1()
	{
		_OnCombo1?.Invoke();
	}

	public void OnCombo2()
	{
		_OnCombo2?.Invoke();
	}

	public void OnCombo3()
	{
		_OnCombo3?.Invoke();
	}
}
