using System.Diagnostics;
using System.Globalization;

namespace Dravirel.Helpers
{
    /// <summary>
    /// Measures the wall-clock time a piece of a frame takes.
    /// </summary>
    public class PXFrameTime
    {
        private readonly Stopwatch _watch = new Stopwatch();

        public void Start()
        {
            _watch.Restart();
        }

        public string EndAndGetMSAsString()
        {
            _watch.Stop();
            return _watch.Elapsed.TotalMilliseconds.ToString("0.###", CultureInfo.InvariantCulture) + " ms";
        }
    }
}
