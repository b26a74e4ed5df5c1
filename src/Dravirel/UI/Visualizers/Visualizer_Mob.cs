/*
 * Shows one bestiary entry: the mob's localized name, coloured by whether the player's saved
 * bestiary already contains it. Init must run first, since Update reads the Enemy it caches.
 */
using Dravirel;
using Dravirel.RPG.Enemies;
using Dravirel.SpawnSystem;
using TMPro;
using UnityEngine;

namespace Dravirel.UI.Visualizers{
    public class Visualizer_Mob : MonoBehaviour {
        public MobSpawnData data;
        public TextMeshProUGUI mobName;
        public Enemy enemy;
        public SpriteRenderer spriteRenderer;
        public int index;

        public void Init(MobSpawnData mobData){
            data = mobData;
            // Enemy and SpriteRenderer are read from the mob object in the spawn data.
            enemy = mobData.mob.GetComponent<Enemy>();
            spriteRenderer = mobData.mob.GetComponent<SpriteRenderer>();
        }
        
        // Update is called once per frame
        void Update() {
            // Falls back to the enemy's defaultName when no localized string exists.
            mobName.text = TordeVel.Internationalization.InternationalizationManager.GetString(enemy.translationId, 0, enemy.defaultName);
            Color color;
            // The bestiary is keyed by the same translationId used for the name, and each case
            // gets its own colour.
            if(NoyahSave.Instance.achievementStats.bestiary.ContainsKey(enemy.translationId)){
                ColorUtility.TryParseHtmlString("#C4A283", out color);
            }else{
                ColorUtility.TryParseHtmlString("#905748", out color);
            }
            mobName.color = color;
        }
    }
}
