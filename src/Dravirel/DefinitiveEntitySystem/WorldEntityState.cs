/*
 * Tracks when a spawn spot was last gathered and allows a respawn 450 seconds (30 × 15) later.
 */
namespace Dravirel.DefinitiveEntitySystem {
    public class WorldEntityState {
        private float whenItGetsDeactivated;
        private float cooldown = 30 * 15f;

        public bool CanSpawn() {
            // Zero means never gathered. A spot gathered at time 100 becomes spawnable after 550.
            if ((int)whenItGetsDeactivated == 0) return true; 
            return (whenItGetsDeactivated + cooldown < UnityEngine.Time.time);
        }

        public void SetGathered() {
            whenItGetsDeactivated = UnityEngine.Time.time;
        }
    }
}
