/*
 * Holds the UI audio sources on one scene object and exposes them through a static Instance set in
 * Awake, so controllers such as the talent and vendor panels can call, for example,
 * Instance.uiError.Play().
 */
using UnityEngine;

namespace Dravirel.UI.Controllers
{
    public class UISoundDatabase : MonoBehaviour
    {
        public static UISoundDatabase Instance;

        public AudioSource getTalent;
        public AudioSource getFarm;
        public AudioSource openAnvil;
        public AudioSource openCooking;
        public AudioSource openAlchemy;
        public AudioSource openFurnace;
        public AudioSource openMill;
        public AudioSource enchantFail;
        public AudioSource enchantSuccess;
        public AudioSource enchanting;
        public AudioSource openEnchant;
        public AudioSource openVendor;
        public AudioSource onDisenchant;
        public AudioSource onPage;
        public AudioSource uiError;


        private void Awake()
        {
            Instance = this;
        }

    }
}
