/*
 * Drives one floating health bar, which either follows a unit or tracks a boss. Each bar holds two
 * PXJuicyProgressBar wrappers, one for health and one for shell, and they are built in
 * Initialized. That call comes from Start for boss bars and from a spawning manager for unit bars.
 * For unit bars, LateUpdate moves the bar to its pivot every frame and keeps the level text up to
 * date. For boss bars, it reads BossMarker instead. OnHPChange shows the bar and starts a hide
 * timer, and OnDeath returns the bar to the Lean pool.
 */
using Lean.Pool;
using Mirror;
using Dravirel.Helpers;
using Dravirel.RPG;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Dravirel.UI.RPG {
    public class FloatingHealthBar : MonoBehaviour {
        public Image mainBar;
        public Image bgBar;
        public Image shellMainBar;
        public Image shellBgBar;
        public Transform pivot;
        
        public Transform _transform;
        private Dravirel.Helpers.PXJuicyProgressBar _progressBar;
        private Dravirel.Helpers.PXJuicyProgressBar _shellBar;
        public TextMeshProUGUI levelingText;
        public bool isBossBar;
        
        public GameObject skull;

        public TextMeshProUGUI bossName;

        public void SetBossName(string name) => bossName.text = name;
        
        public void Start() {
            _transform = GetComponent<Transform>();
            // Boss bars set themselves up with their own transform as pivot; unit bars wait until
            // a spawner calls Initialized.
            if (isBossBar)
                Initialized(transform);

        }
        
        public void Initialized(Transform pivot) {
            this.pivot = pivot;
            _progressBar = new PXJuicyProgressBar(mainBar, bgBar, true);
            _progressBar.SetProgress(120);
            _progressBar.SetProgress(100);
            _shellBar = new PXJuicyProgressBar(shellMainBar, shellBgBar, false);
            _shellBar.SetProgress(120);
            _shellBar.SetProgress(0);
            // Unit bars start hidden and only appear on their first HP change.
            if(!isBossBar)
                Deactivate();
        }
        
        public void Deactivate() => gameObject.SetActive(false);
        public void Activate() => gameObject.SetActive(true);
        
        public float level = 1f;

        void LateUpdate() {
            if (!isBossBar) {
                // Without a pivot, the bar does not move and its text is left as it is.
                if (pivot == null)
                    return;
                if (levelingText != null) {
                    // A level of zero or below hides the number; the hero manager sets 0 on the
                    // local player's own bar.
                    if (level <= 0) {
                        levelingText.enabled = false;
                    } else {
                        levelingText.enabled = true;
                        if (skull != null) {
                            string color = "#A97C55";
                            skull.SetActive(false);
                            // Red text and the skull appear when the unit is at least ten levels
                            // above the player: with the player at 12, level 22 turns red and
                            // level 21 stays brown. The text is only rewritten when a skull object
                            // is assigned.
                            if (level >= Dravirel.RPG.Level.Instance.current + 10) {
                                color = "#BE1934";
                                skull.SetActive(true);
                            }

                            levelingText.text = "<color=" + color + ">" + level + "</color>";
                        }
                    }
                }

                // This runs in LateUpdate, so the bar picks up the pivot's position after it has
                // moved this frame.
                _transform.position = pivot.position;
                return;
            }

            if (BossMarker.Instance != null) {
                // The boss bar reads the marker's normalized HP every frame and keeps the shell
                // bar empty.
                _progressBar.SetProgress(BossMarker.Instance.normalizedBossHp);
                _shellBar.SetProgress(0);
            }
        }

        public void OnHPChange(float normalized, float current, float max, float normalizedShell) {
            Activate();
            _progressBar.SetProgress(normalized);
            _shellBar.SetProgress(normalizedShell);

            // Stopping and then starting by name resets the five-second countdown, so a bar under
            // repeated hits stays visible until five seconds after the last change.
            StopCoroutine("DeactivateRoutine");
            StartCoroutine("DeactivateRoutine");
        }
        
        public void OnLevelChanged(int level) {
            this.level = level;
        }
        
        public void OnDeath(float normalized, float current, float max, float normalizedShell) {
            // The bar goes back to the pool rather than being destroyed, so it can be spawned
            // again.
            if (gameObject != null)
                LeanPool.Despawn(gameObject);

        }

        public System.Collections.IEnumerator DeactivateRoutine() {
            yield return new WaitForSeconds(5);
            Deactivate();
        }
    }
}
