namespace Dravirel.GameInput
{
    /// <summary>
    /// Art style of the button prompt sprites.
    /// </summary>
    public enum SpriteType
    {
        HighQuality,
        PixelArt
    }
}
