// Stand-in for DevExpress XtraEditors Controls (not served by any registry): only the members the program's files call.
namespace DevExpress.XtraEditors.Controls;

public enum ButtonPredefines { Ellipsis, Delete, OK, Plus, Minus, Redo, Undo, Down, Up, Left, Right, SpinUp, SpinDown, SpinLeft, SpinRight, Combo, Close, Glyph, Clear, Search, DropDown }
