// Stand-in for the A* Pathfinding Project: the save-state classes import Pathfinding.Nodes and take no type from it.
namespace Pathfinding.Nodes { internal static class NamespaceMarker { } }
