// Stand-in for DevExpress XtraBars (not served by any registry): only the members the program's files call.
namespace DevExpress.XtraBars;

/// <summary>Marks the controls a bar button can drop down (a PopupMenu or a PopupControlContainer).</summary>
public interface IPopupControl { }
