// Stand-in for the host platform (DALMELIO.Framework): namespaces of the host that the parts import but take
// nothing from here.
namespace DALMELIO.Framework.Extensions { internal static class NamespaceMarker { } }
namespace DALMELIO.Framework.Message { internal static class NamespaceMarker { } }
namespace DALMELIO.Framework.Expression { internal static class NamespaceMarker { } }
namespace DALMELIO.Framework.Data.Sqlite { internal static class NamespaceMarker { } }
namespace DALMELIO.Framework.GControls.UControl.Winform { internal static class NamespaceMarker { } }
