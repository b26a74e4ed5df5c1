/*
 * Groups two enums of behaviour labels, one set for air and one for ground.
 */
using UnityEngine;

public class BehaviourList
{
    public enum AirBehaviours
    {
        Fly,
        Agro,
        Flee,
    }
    public enum GroundBehaviours
    {
        Walk,
        Run,
        Flee,
    }
}
