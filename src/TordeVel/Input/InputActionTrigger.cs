/*
 * Invokes OnInput on each frame in which the named Rewired action of player 0 is newly pressed.
 */
using Rewired;
using UnityEngine;
using UnityEngine.Events;

namespace TordeVel.Input {

    public class InputActionTrigger : MonoBehaviour
    {

        public string keyName;

        public UnityEvent OnInput;

        Player _player;

        private void Start()
        {

            _player = ReInput.players.GetPlayer(0);

        }

        private void Update()
        {
            // GetButtonDown is true only on the frame of the press, so holding the button fires
            // once.
            if (_player.GetButtonDown(keyName))
            {
                OnInput.Invoke();
            }

        }

    }

}
