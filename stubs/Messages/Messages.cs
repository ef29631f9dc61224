// Stand-in for ootii Messages: the namespace a src file imports; nothing in it is used.
namespace com.ootii.Messages
{
    // A namespace with no types is not in the compiled assembly; this keeps it there.
    internal static class NamespaceMarker { }
}
