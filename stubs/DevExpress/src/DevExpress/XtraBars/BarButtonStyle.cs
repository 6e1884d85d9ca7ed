// Stand-in for DevExpress XtraBars (not served by any registry): only the members the program's files call.
namespace DevExpress.XtraBars;

public enum BarButtonStyle { Default, Check, DropDown, CheckDropDown }
