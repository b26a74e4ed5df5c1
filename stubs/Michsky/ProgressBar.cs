// Stand-in for Michsky's Modern UI Pack: src/ only imports its namespace (World.cs); its progress bar keeps a percent.
using UnityEngine;

namespace Michsky.UI.ModernUIPack
{
    public class ProgressBar : MonoBehaviour
    {
        public float currentPercent;
    }
}
