/*
 * A gate that stays at its start position until its dungeon reaches 99 percent progress, then
 * tweens 5 units upward over 3 seconds. In Start it creates a progress bar under itself on the
 * in-game canvas, and each frame it feeds that bar the dungeon's progress. Nothing happens in
 * Update until SetDungeon has been called, which Dungeon.Awake does.
 */
using DG.Tweening;
using Dravirel.Helpers;
using Dravirel.RPG;
using UnityEngine;

namespace Dravirel.Rooms.Dungeons
{
    public class DungeonGate : MonoBehaviour
    {
        private Dungeon _dungeon;
        public bool unlocked = false;
        Vector3 startPosition;
        Tween tween;
        private GameObject ingameCanvas;
        public DungeonGateBar gateBar;
        public GameObject bar;

        private void Start()
        {
            startPosition = transform.position;
            ingameCanvas = GameObject.FindGameObjectWithTag("IngameCanvas");
            var newBar = Instantiate(bar, ingameCanvas.transform);
            Vector2 visualPosition = transform.position.To2D();
            // The bar is placed 5 units below the gate.
            visualPosition.y -= 5f;
            newBar.transform.position = visualPosition;
            gateBar = newBar.GetComponent<DungeonGateBar>();
        }

        public void SetDungeon(Dungeon dg)
        {
            _dungeon = dg;
        }


        private void Update()
        {
            if (_dungeon != null)
            {
                // Progress in percent is divided by 100, so 50 percent becomes 0.5.
                gateBar.SetProgress(_dungeon.NormalizedProgress / 100);
                if (_dungeon.cluster != null)
                {
                    // An inactive cluster keeps the gate closed whatever the progress.
                    if (!_dungeon.cluster.isActive)
                    {
                        unlocked = false;
                        transform.position = startPosition;
                        return;
                    }
                }

                if (_dungeon.NormalizedProgress < 99f)
                {
                    unlocked = false;
                    transform.position = startPosition;
                }
                else
                {
                    unlocked = true;
                    // A new tween is created only when there is none or the last one has stopped
                    // playing, so the gate isn't restarted every frame while it rises.
                    if (tween == null)
                    {
                        tween = transform.DOMoveY(startPosition.y + 5f, 3f);
                    }
                    else
                    {
                        if (!tween.IsPlaying())
                        {
                            tween.Kill();
                            tween = transform.DOMoveY(startPosition.y + 5f, 3f);
                        }
                    }
                }
            }
        }
    }
}
