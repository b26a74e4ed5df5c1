/*
 * Two values in declared order: Left is 0 and Right is 1.
 */
namespace Dravirel.TALSAREL
{
    public enum FacingDirections
    {
        Left,
        Right
    }
}
