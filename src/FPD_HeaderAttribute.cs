/*
 * Attribute holding header text, upper and bottom padding (defaults 0 and 2), and an extra height
 * taken as an int and stored in the float Height.
 */
using UnityEngine;

public class FPD_HeaderAttribute : PropertyAttribute
{
    public string HeaderText;
    public float UpperPadding;
    public float BottomPadding;
    public float Height;

    public FPD_HeaderAttribute(string headerText, float upperPadding = 0, float bottomPadding = 2, int addHeight = 2)
    {
        HeaderText = headerText;
        UpperPadding = upperPadding;
        BottomPadding = bottomPadding;
        Height = addHeight;
    }
}
