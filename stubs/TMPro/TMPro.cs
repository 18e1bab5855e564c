// Stand-in for TextMesh Pro (namespace TMPro): not that library. Named by a using in src; nothing in it is called.
namespace TMPro { internal static class NamespaceMarker { } }
