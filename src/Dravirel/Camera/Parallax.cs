/*
 * Switches background parallax layers by biome. Each Parallax adds itself to a shared static list
 * when it wakes. ShowParallax turns on every entry whose title equals the biome's parallaxTitle
 * and turns off all the others.
 */
using System.Collections.Generic;
using Dravirel.Framework;
using Dravirel.Scriptable;
using UnityEngine;

namespace Dravirel.Camera
{
    public class Parallax : MonoBehaviour
    {
        public string title;
        private void Awake()
        {
            // Awake runs only once an object has been active, so a layer that starts disabled is
            // not registered and ShowParallax never reaches it.
            ParallaxManager.parallaxes.Add(this);
        }

        public void show()
        {
            gameObject.SetActive(true);
            gameObject.GetComponent<UltimateParallax>().FixParallax();
            UnityEngine.Debug.LogWarning(gameObject);
        }

        public void hide()
        {
            gameObject.SetActive(false);
        }
    }


    public static class ParallaxManager
    {
        public static List<Parallax> parallaxes = new List<Parallax>();

        public static void ShowParallax(Biome biome)
        {
            for (int i = 0; i < parallaxes.Count; i++)
            {
                // if is same showme
                if (biome.parallaxTitle.Equals(parallaxes[i].title))
                {
                    parallaxes[i].show();
                }
                else
                {
                    parallaxes[i].hide();
                }
            }
        }
    }

}
