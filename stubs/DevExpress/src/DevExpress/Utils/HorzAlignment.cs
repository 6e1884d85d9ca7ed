// Stand-in for DevExpress Utils (not served by any registry): only the members the program's files call.
namespace DevExpress.Utils;

public enum HorzAlignment { Default, Near, Center, Far }
