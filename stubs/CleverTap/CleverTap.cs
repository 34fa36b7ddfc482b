// Stand-in for the CleverTap SDK's utilities: declared only, the game imports the namespace and uses nothing from it.
namespace CleverTap.Utilities
{
    internal static class NamespaceAnchor { }
}
