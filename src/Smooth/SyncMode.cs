/*
 * Lists axis combinations, from XYZ at 0 through the single axes to NONE at 7.
 */
namespace Smooth
{
    public enum SyncMode
    {
        XYZ,
        XY,
        XZ,
        YZ,
        X,
        Y,
        Z,
        NONE
    }
}
