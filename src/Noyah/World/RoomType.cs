namespace Noyah.World
{
    /// <summary>
    /// Shape of one room of a biome pattern. Pattern files hold these values as ints (the tile
    /// numbers of the pattern map), where 0 is an empty cell; the chunk encoder keeps them in
    /// seven bits.
    /// </summary>
    public enum RoomType
    {
        SurfacePassage = 1,
        SurfaceUndergroundPassage,
        Pipe,
        Passage,
        LRightTop,
        LRightBottom,
        LLeftBottom,
        LLeftTop,
        T,
        InverseT,
        BossRoomLeft,
        BossRoomCenter,
        BossRoomRight,
        Cross,
        EndRoomRight,
        EndRoomLeft,
        EndRoomTop,
        EndRoomBottom,
        HalfHLeft,
        HalfHRight,
        City,
        Transition
    }
}
