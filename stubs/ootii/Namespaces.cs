// Stand-in for ootii's Motion Controller and Camera Controller namespaces: PXKnockback imports them and takes no type from them.
namespace com.ootii.Actors.AnimationControllers { internal static class NamespaceMarker { } }
namespace com.ootii.Cameras { internal static class NamespaceMarker { } }
