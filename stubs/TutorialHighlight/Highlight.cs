// Stand-in for the Tutorial Highlight asset: src/ only imports its namespace (FloatingHealthBar.cs and two managers), taking no type; one plain component marks a highlighted object.
using UnityEngine;

namespace TutorialHighlight
{
    public class Highlight : MonoBehaviour
    {
        public bool highlighted;
    }
}
