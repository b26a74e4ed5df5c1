/*
 * Attribute holding a texture path, a width and height, and optional label and field widths that
 * default to zero, read from a serialized field's declaration.
 */
using UnityEngine;

public class FPD_DrawTextureAttribute : PropertyAttribute
{
    public string path;
    public float width, height;
    public float labelWidth, fieldWidth;
    public FPD_DrawTextureAttribute(string path, float width, float height, float labelWidth = 0, float fieldWidth = 0)
    {
        this.path = path;
        this.width = width;
        this.height = height;
        this.labelWidth = labelWidth;
        this.fieldWidth = fieldWidth;
    }
}
