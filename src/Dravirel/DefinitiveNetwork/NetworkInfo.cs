/*
 * Process-wide flag that Network.OnStartServer sets to true on the hosting instance.
 */
namespace Dravirel.DefinitiveNetwork
{
    public static class NetworkInfo
    {
        public static bool isServer = false;
    }
}
