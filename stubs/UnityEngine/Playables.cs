// Stand-in for Unity engine: the UnityEngine.Playables namespace a src file imports; nothing in it is used.
namespace UnityEngine.Playables
{
    // A namespace with no types is not in the compiled assembly; this keeps it there.
    internal static class NamespaceMarker { }
}
