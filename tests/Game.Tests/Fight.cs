using System.Globalization;
using Dravirel.RPG.Enemies;
using Dravirel.Rooms;
using UnityEngine;

namespace Game.Tests
{
    /// <summary>The player's hands in a fight: walk up to the foe (`:axis Horizontal`), then strike with the combo
    /// (`:press Attack`), as long as it lives and the presses last.</summary>
    static class Fight
    {
        /// <summary>The nearest live enemy body the hero can reach (in the room, shown, its collider on).</summary>
        public static Component Nearest<T>() where T : Component
        {
            var hero = Passport.Instance.transform.position;
            Component best = null;
            foreach (var e in Object.FindObjectsOfType<T>())
                if (Mathf.Abs(e.transform.position.y - hero.y) < 8f && e.GetComponent<Collider2D>().enabled && !e.GetComponent<EnemyHealth>().isDead
                    && (best == null || Mathf.Abs(e.transform.position.x - hero.x) < Mathf.Abs(best.transform.position.x - hero.x))) best = e;
            return best;
        }

        /// <summary>Strikes down the foes of that kind one by one, the nearest first.</summary>
        public static void Clear<T>(int most) where T : Component
        {
            for (int i = 0; i < most && Nearest<T>() is Component foe; i++) Strike(() => foe, foe.GetComponent<EnemyHealth>(), 30);
        }

        public static void Strike(System.Func<Component> foe, EnemyHealth health, int presses, float downTo = 0f)
        {
            var hero = Passport.Instance.transform;
            for (int i = 0; i < presses && !health.isDead && health._current > downTo; i++)
            {
                var at = foe();
                float dx = at == null ? 0f : at.transform.position.x - hero.position.x;
                if (Mathf.Abs(dx) > 4f || (dx < 0) == (hero.localScale.x > 0))
                    LineReader.Run(string.Format(CultureInfo.InvariantCulture, ":axis Horizontal {0} {1:0.00}", Mathf.Sign(dx), Mathf.Clamp((Mathf.Abs(dx) - 2f) / 6f, 0.05f, 3f)));
                else
                {
                    LineReader.Run(":press Attack");
                    LineReader.Run(":wait 0.35");
                }
            }
        }
    }
}
