using System;

/// <summary>
/// A range of floats; callers draw from it with Random.Range(min, max).
/// </summary>
[Serializable]
public struct MinMaxRangeFloat
{
    public float min;
    public float max;
}
