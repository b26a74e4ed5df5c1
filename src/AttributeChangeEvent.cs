using UnityEngine.Events;

/// <summary>
/// This class allows us to be able to have a UnityEvent that
/// takes 2 parameters, instead of just one.
/// </summary>
[System.Serializable]
public class AttributeChangeEvent : UnityEvent<bool, int>
{ }
