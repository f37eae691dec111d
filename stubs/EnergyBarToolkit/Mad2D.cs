// Stand-in for the Mad2D namespace that ships with Energy Bar Toolkit: the game imports it but
// uses none of its types. A namespace exists only with a type in it, hence this placeholder.
namespace Mad2D
{
    internal static class Mad2DNamespaceStandIn { }
}
