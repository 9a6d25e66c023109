// Stand-in for the Osw.Service library (not served): 016 imports its namespace and calls nothing in it.
namespace Osw.Service { internal static class NamespaceMarker { } }
