// Stand-in for DevExpress Utils Drawing (not served by any registry): only the members the program's files call.
namespace DevExpress.Utils.Drawing;

[System.Flags]
public enum ObjectState { Normal = 0, Hot = 1, Pressed = 2, Disabled = 4, Selected = 8 }
