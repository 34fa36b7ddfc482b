// Stand-in for Rewired's Unity UI integration: declared only, the game imports the namespace and uses nothing from it.
namespace Rewired.Integration.UnityUI
{
    internal static class NamespaceAnchor { }
}
