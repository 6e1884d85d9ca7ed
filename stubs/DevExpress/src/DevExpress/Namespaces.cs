// Stand-in for DevExpress namespaces that the program's files import but take no type from
// (not served by any registry): an internal anchor class keeps each namespace in being.
namespace DevExpress.Data { internal static class NamespaceAnchor { } }
namespace DevExpress.Utils.Controls { internal static class NamespaceAnchor { } }
namespace DevExpress.Utils.Menu { internal static class NamespaceAnchor { } }
namespace DevExpress.XtraBars.Docking { internal static class NamespaceAnchor { } }
namespace DevExpress.XtraBars.Ribbon.Internal { internal static class NamespaceAnchor { } }
namespace DevExpress.XtraGrid.Columns { internal static class NamespaceAnchor { } }
namespace DevExpress.XtraGrid.Views.Grid { internal static class NamespaceAnchor { } }
namespace DevExpress.XtraPrinting.Native { internal static class NamespaceAnchor { } }
namespace DevExpress.XtraSplashScreen { internal static class NamespaceAnchor { } }
