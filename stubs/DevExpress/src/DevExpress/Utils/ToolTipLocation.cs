// Stand-in for DevExpress Utils (not served by any registry): only the members the program's files call.
namespace DevExpress.Utils;

public enum ToolTipLocation { Default, BottomLeft, BottomCenter, BottomRight, TopLeft, TopCenter, TopRight, LeftTop, LeftCenter, LeftBottom, RightTop, RightCenter, RightBottom }
