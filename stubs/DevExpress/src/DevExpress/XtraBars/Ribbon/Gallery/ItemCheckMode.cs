// Stand-in for DevExpress XtraBars Ribbon Gallery (not served by any registry): only the members the program's files call.
namespace DevExpress.XtraBars.Ribbon.Gallery;

public enum ItemCheckMode { None, SingleCheck, SingleRadio, Multiple }
