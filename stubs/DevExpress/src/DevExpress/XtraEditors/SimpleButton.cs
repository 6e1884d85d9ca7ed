// Stand-in for DevExpress XtraEditors (not served by any registry): only the members the program's files call.
using System.Windows.Forms;

namespace DevExpress.XtraEditors;

/// <summary>A push button.</summary>
public class SimpleButton : Button { }
