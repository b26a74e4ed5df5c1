// Stand-in for TextMesh Pro's text components: they keep their text, colour, font and size; nothing is drawn.
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_FontAsset : ScriptableObject { }

    public struct VertexGradient
    {
        public Color topLeft, topRight, bottomLeft, bottomRight;
        public VertexGradient(Color color) { topLeft = topRight = bottomLeft = bottomRight = color; }
    }

    /// <summary>What the text holds once parsed: here, its pages (split at &lt;page&gt; tags).</summary>
    public class TMP_TextInfo
    {
        public int pageCount;
    }

    public abstract class TMP_Text : MaskableGraphic
    {
        static readonly Regex PageTag = new Regex("<page>", RegexOptions.IgnoreCase);
        string content = "";
        readonly TMP_TextInfo info = new TMP_TextInfo();

        public virtual string text { get => content; set => content = value ?? ""; }
        public float fontSize { get; set; } = 36f;
        public TMP_FontAsset font { get; set; }
        public VertexGradient colorGradient { get; set; } = new VertexGradient(Color.white);
        public int pageToDisplay { get; set; } = 1;

        public TMP_TextInfo textInfo { get { info.pageCount = PageTag.Matches(content).Count + 1; return info; } }
    }

    public class TextMeshProUGUI : TMP_Text { }
}
