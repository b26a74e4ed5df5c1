// Stand-in for MPUIKIT: src/ only imports its namespace (World.cs); MPImage, its image component, is a plain UI Image here.
namespace MPUIKIT
{
    public class MPImage : UnityEngine.UI.Image { }
}
