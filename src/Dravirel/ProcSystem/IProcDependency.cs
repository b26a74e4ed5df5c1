using System.Collections.Generic;
using UnityEngine;

namespace Dravirel.ProcSystem
{
    /// <summary>
    /// A child of a ProcContainer that takes the container's cast points and animation names.
    /// </summary>
    public interface IProcDependency
    {
        Dictionary<ProcUniversals, Transform> Points { get; set; }
        Dictionary<AnimationType, string> Animations { get; set; }
    }
}
