// Stand-in for DevExpress XtraEditors (not served by any registry): only the members the program's files call.
namespace DevExpress.XtraEditors;

public enum ImageLocation { Default, TopLeft, TopCenter, TopRight, MiddleLeft, MiddleCenter, MiddleRight, BottomLeft, BottomCenter, BottomRight }
