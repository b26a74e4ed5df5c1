/*
 * Inspector settings naming a holder object, a type and a property, plus a flag for TextMeshPro
 * text.
 */
using TMPro;
using UnityEngine;

namespace Dravirel.UI
{
    public class ReflectionTextGetter : MonoBehaviour
    {
        public bool isTextMesh = true;
        public GameObject holder;
        public string type;
        public string property;

        private TextMeshProUGUI _textMesh;

        void Start()
        {
        }

        
    }
}
