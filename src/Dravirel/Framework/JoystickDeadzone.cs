/*
 * Static joystick dead-zone thresholds: a general one and a separate horizontal one.
 */
namespace Dravirel.Framework
{
    public static class JoystickDeadzone
    {
        public static float deadZone = 0.8f;
        public static float horizontalDeadZone = 0.15f;
    }

    
}
