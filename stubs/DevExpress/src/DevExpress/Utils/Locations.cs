// Stand-in for DevExpress Utils (not served by any registry): only the members the program's files call.
namespace DevExpress.Utils;

public enum Locations { Default, Left, Top, Right, Bottom }
