namespace Dravirel.ProcSystem
{
    /// <summary>
    /// The animation slots a ProcContainer fills with its hero's animation names.
    /// </summary>
    public enum AnimationType
    {
        AnimationA,
        AnimationB,
        AnimationC,
        AnimationD,
        AnimationE,
        AnimationF,
        AnimationG
    }
}
