/*
 * Fires one of three projectile launchers, each with the damage at the same index in Damages,
 * mirrored when the hero is not facing right; both lists need at least three entries.
 */
using Cinemachine.Utility;
using System.Collections.Generic;
using UnityEngine;

namespace Dravirel.Combat
{
    class NinnCombatMix : MonoBehaviour
    {
        public List<ProjectileLauncher> ninnLaunchers = new List<ProjectileLauncher>();
        public List<float> Damages = new List<float>();

        public HeroControllerManager controller;

        public void LauchCombo1()
        {
            ninnLaunchers[0].Launch(Damages[0], !controller.facingRight);
        }

        public void LauchCombo2()
        {
            ninnLaunchers[1].Launch(Damages[1], !controller.facingRight);
        }

        public void LauchCombo3()
        {
            ninnLaunchers[2].Launch(Damages[2], !controller.facingRight);
        }
    }
}
