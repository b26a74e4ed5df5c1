// Stand-in for TextMesh Pro's input field: keeps the text that the player typed.
using UnityEngine;

namespace TMPro
{
    public class TMP_InputField : MonoBehaviour
    {
        public string text { get; set; } = "";
    }
}
