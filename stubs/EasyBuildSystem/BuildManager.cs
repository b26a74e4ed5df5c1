// Stand-in for Easy Build System: src/ only imports its namespace (BuildingContainer.cs); the manager of placed pieces stands for it.
using UnityEngine;

namespace EasyBuildSystem.Scripts.Runtime
{
    public class BuildManager : MonoBehaviour
    {
    }
}
