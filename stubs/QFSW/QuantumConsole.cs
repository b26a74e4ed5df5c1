// Stand-in for Quantum Console: the console object in the scene; what the game logs to it is printed.
using UnityEngine;

namespace QFSW.QC
{
    public class QuantumConsole : MonoBehaviour
    {
        public void LogToConsole(string logText) => System.Console.WriteLine(logText);
    }
}

namespace QFSW.QC.Utilities
{
    // The game imports this namespace and takes nothing from it.
    internal static class NamespaceMarker { }
}

namespace QFSW.QC.Actions
{
    // The game imports this namespace and takes nothing from it.
    internal static class NamespaceMarker { }
}
