// Stand-in for the App namespace of a third-party asset: the game imports it but uses none of its
// types. A namespace exists only with a type in it, hence this placeholder.
namespace App
{
    internal static class AppNamespaceStandIn { }
}
