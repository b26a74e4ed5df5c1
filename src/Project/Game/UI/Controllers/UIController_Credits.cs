/*
 * Plays the credits video for a fixed number of seconds. Start registers Instance and resets the
 * player, and Init launches Loop as a MEC coroutine. Loop disables the scene's AudioListener,
 * plays the video, waits timer seconds, then closes the menus and calls DisableCredits.
 * DisableCredits can also be called early to stop the video, restore the listener and kill the
 * coroutine through its stored handle.
 */
using Dravirel.GameInput;
using Dravirel.UI.Controllers;
using Dravirel.UI.Navigation;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MEC;
using UnityEngine.Video;

namespace Project.Game.UI.Controllers
{
    public class UIController_Credits : MonoBehaviour
    {
        public static UIController_Credits Instance;

        /// <summary>
        /// Seconds Loop waits before closing the credits, 192 by default.
        /// </summary>
        public int timer = 192;
        public AudioListener audioListener;

        public VideoPlayer videoPlayer;

        public CoroutineHandle coroutine;

        void Start()
        {
            Instance = this;
            videoPlayer.Stop();
            // Release frees the render texture's hardware resources.
            videoPlayer.targetTexture.Release();
        }

        public void Init()
        {
            coroutine = Timing.RunCoroutine(Loop());
        }

        public IEnumerator<float> Loop()
        {
            audioListener.enabled = false;

            videoPlayer.Play();
            yield return Timing.WaitForSeconds(timer);

            GameMenusController.Instance.Disable(true);
            DisableCredits();
        }

        public void DisableCredits()
        {
            audioListener.enabled = true;

            videoPlayer.Stop();
            videoPlayer.targetTexture.Release();
            // When reached from Loop, this kills the coroutine that is already finishing. When
            // called early, it stops Loop before Loop closes the menus.
            Timing.KillCoroutines(coroutine);
        }
    }
}
