// Stand-in for DevExpress XtraBars Ribbon (not served by any registry): only the members the program's files call.
namespace DevExpress.XtraBars.Ribbon;

public enum RibbonVisibility { Auto, Visible, Hidden }
