/*
 * Swaps this GameObject's Image sprite every frame between the xbox, ps4 and pc icons according to
 * ControllerManager's joystick flags.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Dravirel.GameInput
{
    /// <summary>
    /// Mostra o sprite correto dependendo do estado do ControllerManager
    /// </summary>
    public class DynamicInputIcon : MonoBehaviour
    {
        private ControllerManager _controllerManager;

        public Sprite xbox;
        public Sprite ps4;
        public Sprite pc;

        private Image _image;

        private void Awake()
        {
            _image = GetComponent<Image>();
            // Needs a GameObject tagged ControllerManager that carries that component and exists
            // when this awakes; the lookup happens only once.
            _controllerManager = GameObject.FindGameObjectWithTag("ControllerManager").GetComponent<ControllerManager>();
        }

        private void Update()
        {
            UpdateIcon();
        }

        private void UpdateIcon()
        {
            // With no joystick the pc icon is used, whatever the type flag last held.
            if (_controllerManager.joystickConnected)
            {
                if (_controllerManager.joystickIsXboxType)
                {
                    _image.sprite = xbox;
                }
                else
                {
                    _image.sprite = ps4;
                }
            }
            else
            {
                _image.sprite = pc;
            }
        }
    }
}
