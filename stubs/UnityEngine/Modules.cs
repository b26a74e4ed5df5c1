// Stand-in for Unity's smaller modules that src/ imports: Video (VideoPlayer keeps its playing state), and the namespaces AI, Experimental.AI, Pool, Rendering, Rendering.VirtualTexturing, Analytics, Assertions, UIElements.
namespace UnityEngine
{
    public partial class RenderTexture : Texture
    {
        bool created;
        public bool Create() => created = true;
        public void Release() => created = false;
    }
}

namespace UnityEngine.Video
{
    public partial class VideoPlayer : Behaviour
    {
        public RenderTexture targetTexture { get; set; }
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; targetTexture?.Create(); }
        public void Pause() => isPlaying = false;
        public void Stop() => isPlaying = false;
    }
}

// These namespaces are imported by files of src/ that use none of their types; each holds one plain type so the import resolves.
namespace UnityEngine.AI
{
    public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }
}

namespace UnityEngine.Experimental.AI
{
    public enum PathQueryStatus { Failure = -2147483648, Success = 1073741824, InProgress = 536870912 }
}

namespace UnityEngine.Pool
{
    public interface IObjectPool<T> where T : class
    {
        int CountInactive { get; }
        T Get();
        void Release(T element);
        void Clear();
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}

namespace UnityEngine.Rendering.VirtualTexturing
{
    public enum FilterMode { Bilinear, Trilinear }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled, TooManyItems, SizeLimitReached, TooManyRequests, InvalidData, UnsupportedPlatform }
}

namespace UnityEngine.Assertions
{
    public class AssertionException : System.Exception
    {
        public AssertionException(string message, string userMessage) : base(message + (string.IsNullOrEmpty(userMessage) ? "" : "\n" + userMessage)) { }
    }
}

namespace UnityEngine.UIElements
{
    public enum DisplayStyle { Flex, None }
}

