// Stand-in for the DDebug logging asset: files import DDebug, and GatherCheck aliases Debug to DDebug.Debug, a namespace; none takes a type from them.
namespace DDebug.Debug { internal static class NamespaceMarker { } }
